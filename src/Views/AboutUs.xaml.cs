using Telrenex.Configuration;
using Telrenex.Helper;
using Telrenex.Helper.ApplicationConstants;
using Telrenex.Interfaces;
using Telrenex.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex.Views
{
    /// <summary>
    /// AboutUs: About Us Page showing the heading, image and content loaded from the server.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUs : ContentPage
    {
        private bool isClicked;

        //To interchange the page when menu is clicked.
        public MenuInterface menuClick;
        /// <summary>
        /// constructor for AboutUs.
        /// </summary>
        public AboutUs()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception Ex)
            {
            }
        }

        /// <summary>
        /// To pass the menu handler to the app bar and load the about us data.
        /// </summary>
        protected override void OnAppearing()
        {
            // This is set on every appearance, before any back navigation can call
            // menuClick.setEventPage.
            this.appBar.menuClick = this.menuClick;

            // OnAppearing runs each time the page shows, so the data is fetched again each time.
            this.ShowLoading();
            this.getAboutUsData();
        }

        /// <summary>
        /// To get aboutus data and assign it to client side.
        /// </summary>
        private async void getAboutUsData()
        {
            if (!Config.isInternetConnectedCheck())
            {
                // The alert only shows on the first offline attempt. While Constants.isOffline
                // stays true, later attempts go straight back with no alert. It is cleared once a
                // connection is seen.
                if (Constants.isOffline)
                {
                    this.HideLoading();
                    this.OnBackButtonPressed();
                }
                else
                {
                    Constants.isOffline = true;

                    //Alert message.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await this.DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                        this.HideLoading();
                        this.OnBackButtonPressed();
                    });
                }
            }
            else
            {
                Constants.isOffline = false;
                var result = await OtherService.GetAboutUsData();
                // The spinner is hidden before any alert, so the dim layer never stays over the
                // alert or the shown data.
                this.HideLoading();
                if (result == null || !result.status)
                {
                    if (result != null)
                    {
                        // A 401 means the session expired. The login flag is cleared and the whole
                        // app root is replaced, so the page returns here and does not also go
                        // back.
                        if (result.status_code == 401)
                        {
                            await this.DisplayAlert("Telrenex", result.message, "OK");

                            //clear the local value and return to login page.
                            Settings.isLoggedIn = false;
                            Application.Current.MainPage = new LoginPage();
                            return;
                        }
                        else
                        {
                            await this.DisplayAlert("Telrenex", result.message, "OK");
                        }
                    }
                    else
                    {
                        await this.DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                    }
                    this.OnBackButtonPressed();
                }
                else
                {
                    var data = result.data;
                    this.lblHeading.Text = data.heading;
                    this.img.Aspect = Aspect.AspectFill;
                    // DateTime.Now.Second changes the URL each time the page loads, so
                    // FFImageLoading fetches again instead of reusing its cache. The value is only
                    // 0-59, so two loads in the same second of a minute share a URL and reuse the
                    // cached image.
                    this.img.Source= data.image + "?dt=" + DateTime.Now.Second + "";
                    this.lblcontent.Text = data.content;
                }
            }
        }

        /// <summary>
        /// To show the loading screen while getting data.
        /// </summary>
        private void ShowLoading()
        {
            this.loadingPopup.IsVisible = true;
            this.DimBackground.IsVisible = true;
        }
        /// <summary>
        /// To Hide the loading screen
        /// </summary>
        private void HideLoading()
        {
            this.loadingPopup.IsVisible = false;
            this.DimBackground.IsVisible = false;
        }
        /// <summary>
        /// Hard back button click event.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Returning true stops the default pop. Leaving this page always goes through the menu
            // handler, and it needs menuClick to be set.
            this.menuClick.setEventPage();
            return true;
        }
    }
}

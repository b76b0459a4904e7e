/*
 * Shows contact content fetched from OtherService. The constructor starts an unawaited load that
 * waits 300 ms, passes menuClick to appBar and shows a loading overlay. It then either fills the
 * heading, image and text, or leaves the page. Leaving always goes through OnBackButtonPressed,
 * which calls menuClick.setEventPage. The shared Constants.isOffline flag means that in a run of
 * offline attempts only the first shows an alert; the rest leave silently until a connected load
 * resets the flag.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telrenex;
using Telrenex.Configuration;
using Telrenex.Helper.ApplicationConstants;
using Telrenex.Services;
using Telrenex.Interfaces;


namespace Telrenex.Views
{   [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Contacts : ContentPage
    {
        private bool canExit = false;
        private bool isClicked = false;
        public MenuInterface menuClick;

        public Contacts()
        {
            try
            {
                InitializeComponent();
                getContactData();
            }
            catch(Exception ex)
            {
            }
        }
        protected async override void OnAppearing()
        {
        }
    
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            HideLoading();
        }
      
        private async void getContactData()
        {
            await System.Threading.Tasks.Task.Delay(300);
            appBar.menuClick = menuClick;
            ShowLoading();
            if (!Config.isInternetConnectedCheck())
            {
                // The flag was set by an earlier offline attempt, so this one skips the alert and
                // goes straight back.
                if (Constants.isOffline)
                {
                    HideLoading();
                    OnBackButtonPressed();
                    return;
                }
                Constants.isOffline = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                    HideLoading();
                    OnBackButtonPressed();
                });
                return;
            }
            Constants.isOffline = false;
            var result = await OtherService.GetContactData();
            HideLoading();
            if (result != null && result.status)
            {
                var res = result.data;
                lblHeading.Text = res.heading;
                // Appending the current second (0–59), e.g. "?dt=37", changes the URL between
                // loads, so a cached copy of the image is less likely to be reused.
                img.Source = res.image+"?dt="+DateTime.Now.Second;
                lblcontent.Text = res.content;
            }
            else
            {
                if (result!=null)
                {
                    // A 401 clears the logged-in setting and replaces the whole main page with
                    // LoginPage, skipping the back navigation below.
                    if (result.status_code==401)
                    {
                        await DisplayAlert("Telrenex", result.message, "OK");
                        Helper.Settings.isLoggedIn = false;
                        Application.Current.MainPage = new LoginPage();
                        return;
                    }
                    await DisplayAlert("Telrenex", result.message, "OK");
                }
                else
                {
                    await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                }
       
                OnBackButtonPressed();
            }
        }

        private void ShowLoading()
        {
            // Checking visibility first means repeated calls change nothing.
            if (loadingPopup.IsVisible == false)
            {
                loadingPopup.IsVisible = true;
                DimBackground.IsVisible = true;
            }
        }
      private  void HideLoading()
        {
            loadingPopup.IsVisible = false;
            DimBackground.IsVisible = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, and menuClick.setEventPage decides where to
            // go instead.
            menuClick.setEventPage();
            return true;
        }
    }
}

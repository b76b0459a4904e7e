/*
 * Shows a profile page that, after a short delay, fetches profile data from a service and fills
 * the name and email labels, with a loading overlay shown during the fetch. The menuClick field
 * must be set before any failure path runs, since it is handed to the app bar and called to leave
 * the page. A 401 status logs the user out and replaces the main page with the login page, while
 * other failures show an alert and leave through the back-button handler. A shared offline flag
 * makes the no-connection alert appear only once until a connected check resets it.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Telrenex.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telrenex.Helper.ApplicationConstants;
using Telrenex.Helper;
using Telrenex.Services;
using Telrenex.Models;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profile : ContentPage
    {
        private bool isClicked = false;
        public Interfaces.MenuInterface menuClick;

        public Profile()
        {
            try
            {
                InitializeComponent();
                // getAboutData is async void, so the constructor returns before the fetch
                // finishes, and exceptions thrown after its first await are not caught by this try
                // block.
                getAboutData();
            }catch(Exception e)
            {
                
            }
        }

        protected override void OnAppearing()
        {
        }

        async void getAboutData() {
            // The constructor calls this, so the delay lets code that sets menuClick right after
            // construction do so before it is copied to the app bar.
            await Task.Delay(300);
            appBar.menuClick = menuClick;
            ShowLoading();
            if (Config.isInternetConnectedCheck() == true)
            {
                Constants.isOffline = false;
                try
                {
                    ProfileModal objProfileModal = await OtherService.GetProfileData();
                    HideLoading();
                    if (objProfileModal != null && objProfileModal.status)
                    {
                        Data objData = objProfileModal.data;
                        lblName.Text = objData.user_nicename;
                        lblEmail.Text = objData.user_email;
                    }
                    else
                    {
                        if (objProfileModal != null)
                        {
                            if(objProfileModal.status_code == 401) {
                                await DisplayAlert("Telrenex", objProfileModal.message, "OK");
                                Settings.isLoggedIn = false;
                                App.Current.MainPage = new LoginPage();
                                return;
                            } else {
                                await DisplayAlert("Telrenex", objProfileModal.message, "OK");    
                            }
                        }
                        else
                        {
                            await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                        }
                        OnBackButtonPressed();
                    }
                }
                catch (Exception e)
                {
                    await DisplayAlert(null, "Unable to connect to server", "OK");
                    OnBackButtonPressed();
                }

            }
            else
            {
                // An earlier check already reported the lost connection, so the alert is skipped
                // and the page just closes.
                if (Constants.isOffline)
                {
                    HideLoading();
                    OnBackButtonPressed();
                    return;
                }
                else
                {
                    Constants.isOffline = true;
                    // The loading overlay stays visible until the user dismisses the alert.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                        HideLoading();
                        OnBackButtonPressed();
                    });
                }
            }
        }

        void ShowLoading()
        {
            loadingPopup.IsVisible = true;
            DimBackground.IsVisible = true;
        }

        void HideLoading()
        {
            loadingPopup.IsVisible = false;
            DimBackground.IsVisible = false;
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the default navigation is skipped and
        /// menuClick.setEventPage decides where to go.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            menuClick.setEventPage();
            return true;
        }
    }
}

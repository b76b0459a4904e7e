/*
 * Drives the sign-in screen: it validates the typed email and password, calls GetLogin, and on
 * success stores the user's details in Settings and swaps the app's root page to MenuMasterPage. A
 * forgot-password panel on the same page sends a reset request through GetLogin.GetForgotData.
 * Both requests share the isClicked guard, the loading overlay and the static Constants.isOffline
 * flag. The offline flag means only the first failed connectivity check shows an alert. A
 * double-press window on the hardware back button closes the app.
 */
using Telrenex.Configuration;
using Telrenex.Helper;
using Telrenex.Interfaces;
using Telrenex.Models;
using Telrenex.Services;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Constants = Telrenex.Helper.ApplicationConstants.Constants;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage, ClickInterface
    {
        bool isUpdateRequired = true;
        /// <summary>
        /// Holds the most recent response from either the login or the forgot-password request;
        /// each flow overwrites it.
        /// </summary>
        public LoginModel result;

        public LoginPage()
        {
            try
            {
                InitializeComponent();

                // Passes this page, which supplies FogetPwdClick through ClickInterface, to the
                // forgot-password panel.
                PnlForgetPwd.InitCallback(this);


                entUser.Completed += (object sender, EventArgs e) =>
                {
                    entPass.Focus();
                };
                // Pressing Enter in the password box submits exactly like the login button,
                // including showing the overlay first.
                entPass.Completed += (object sender, EventArgs e) =>
                {
                    ShowLoading();
                    OnLoginServiceCall();
                };

            }
            catch (Exception ex)
            {

            }

        }
        private async void BtnLogin_Tapped(object sender, EventArgs e)
        {
            await Config.AnimateControl(sender as Image);
            // The overlay is shown before OnLoginServiceCall so it stays visible while validation
            // and the request run; the call is not awaited.
            ShowLoading();
            OnLoginServiceCall();
        }
        /// <summary>
        /// Every exit of the two request methods after their isClicked guard calls HideLoading to
        /// undo both of these.
        /// </summary>
        private void ShowLoading()
        {
            loadingPopup.IsVisible = true;
            DimBackground.IsVisible = true;
        }

        private void HideLoading()
        {
            loadingPopup.IsVisible = false;
            DimBackground.IsVisible = false;
        }

        private void ShowForgotPopUp()
        {
            PnlForgetPwd.IsVisible = true;
        }
        private async void BtnForgot_Tapped(object sender, EventArgs e)
        {
            await Config.AnimateControl(sender as StackLayout);
            ShowForgotPopUp();
        }
        /// <summary>
        /// Shared by login and forgot password so only one request or validation pass runs at a
        /// time; every exit past the guard resets it.
        /// </summary>
        bool isClicked = false;
        protected async void OnLoginServiceCall()
        {
            if (isClicked)
                return;
            isClicked = true;

            if (!Config.isInternetConnectedCheck())
            {
                // The first offline attempt alerts and sets the flag; later offline attempts only
                // hide the overlay until a connected attempt clears the flag.
                if (Constants.isOffline)
                {
                    HideLoading();
                    isClicked = false;
                    return;
                }
                else
                {
                    Constants.isOffline = true;
                    await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                    HideLoading();
                    isClicked = false;
                    return;
                }

            }
            Constants.isOffline = false;
            if (string.IsNullOrEmpty(entUser.Text) || string.IsNullOrWhiteSpace(entUser.Text))
            {
                await DisplayAlert("Telrenex", "Please enter username", "OK");
                HideLoading();
                entUser.Focus();
                isClicked = false;
                return;
            }
            if (!Regex.IsMatch(entUser.Text, @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,6}|[0-9]{1,3})(\]?)$"))
            {
                await DisplayAlert("Telrenex", "Please enter valid email id", "OK");
                HideLoading();
                entUser.Focus();
                isClicked = false;
                return;
            }
            if (string.IsNullOrEmpty(entPass.Text) || string.IsNullOrWhiteSpace(entPass.Text))
            {
                await DisplayAlert("Telrenex", "Please enter password", "OK");
                HideLoading();
                entPass.Focus();
                isClicked = false;
                return;
            }
            // Length is counted on the raw text, so "abc" is rejected and "abcd" passes.
            if (entPass.Text.Length < 4)
            {
                await DisplayAlert("Telrenex", "Password should be minimum 4 characters long.", "OK");
                HideLoading();
                entPass.Focus();
                isClicked = false;
                return;
            }

            result = await GetLogin.GetLoginData(entUser.Text, entPass.Text);
            // Clears the overlay and guard before any result alert, so a second attempt can start
            // once the alert is dismissed.
            HideLoading();
            isClicked = false;
            // A null result is reported as a connection failure, while a response with a false
            // status is reported as bad credentials.
            if (result == null || !result.status)
            {
                if (result != null)
                {
                    await DisplayAlert("Telrenex", "Sorry! Invalid Email Id or Password", "OK");
                }
                else
                {
                    await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                }
            }
            else
            {
                LoginModel.Data data = result.data;
                Settings.isLoggedIn = true;
                // Null name, email or token values are stored as empty strings so Settings never
                // receives null from this path.
                Settings.userId = $"{data.user_id}";
                Settings.user_nicename = data.user_nicename ?? "";
                Settings.userEmail = data.user_email ?? "";
                Settings.accessToken = result.token ?? "";

                MenuMasterPage objPage = new MenuMasterPage();
                // Replacing MainPage makes the menu the new root, so back navigation cannot return
                // to this login page.
                Xamarin.Forms.Application.Current.MainPage = objPage;

            }

        }
        /// <summary>
        /// Set by the first back press and cleared 2000 ms later by a background task; a second
        /// press within that window closes the app.
        /// </summary>
        bool canExit;
        protected override bool OnBackButtonPressed()
        {
            if (!canExit)
            {
                canExit = true;
                Config.ShowToast("Press again to close the application.", false);

                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(2000);
                    canExit = false;
                });
                // Returning true in both branches stops the default back handling, so the page is
                // never popped.
                return true;
            }
            else
            {
                Config.CloseApp();
                return true;

            }
        }
        /// <summary>
        /// Runs the forgot-password request with the same guard, connectivity and email checks as
        /// login, reading the panel's own entry field. On failure it clears that field and
        /// refocuses it. On success it shows the server's message and hides the panel.
        /// </summary>
        public async void FogetPwdClick()
        {
            try
            {
                if (isClicked)
                    return;
                isClicked = true;
                ShowLoading();
                if (!Config.isInternetConnectedCheck())
                {
                    if (Constants.isOffline)
                    {
                        HideLoading();
                        isClicked = false;
                        return;
                    }
                    else
                    {
                        Constants.isOffline = true;
                        await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                        HideLoading();
                        isClicked = false;
                        return;
                    }

                }
                Constants.isOffline = false;
                if (string.IsNullOrEmpty(PnlForgetPwd.entUser.Text) || string.IsNullOrWhiteSpace(PnlForgetPwd.entUser.Text))
                {
                    await DisplayAlert("Telrenex", "Please enter registered email id", "OK");
                    PnlForgetPwd.entUser.Focus();
                    HideLoading();
                    isClicked = false;
                    return;
                }
                if (!Regex.IsMatch(PnlForgetPwd.entUser.Text, @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,6}|[0-9]{1,3})(\]?)$"))
                {
                    await DisplayAlert("Telrenex", "Please enter valid email id", "OK");
                    PnlForgetPwd.entUser.Focus();
                    HideLoading();
                    isClicked = false;
                    return;
                }
                result = await GetLogin.GetForgotData(PnlForgetPwd.entUser.Text);

                // A null response is reported as an unknown email rather than a connection
                // problem, unlike the login flow.
                if (result == null)
                {
                    await DisplayAlert("Telrenex", "Sorry! Invalid Email Id", "OK");
                    PnlForgetPwd.entUser.Text = string.Empty;
                    PnlForgetPwd.entUser.Focus();
                    HideLoading();
                    isClicked = false;
                    return;
                }
                if (!result.status)
                {
                    // On a false status the server's message is shown as returned.
                    await DisplayAlert("Telrenex", result.message, "OK");
                    PnlForgetPwd.entUser.Text = string.Empty;
                    PnlForgetPwd.entUser.Focus();
                    HideLoading();
                    isClicked = false;
                    return;
                }

                await DisplayAlert("Telrenex", result.message, "OK");
                PnlForgetPwd.IsVisible = false;
                HideLoading();
                isClicked = false;

            }
            catch (Exception ex)
            {
                // Any exception is only logged, and the overlay and guard are reset so the panel
                // can be used again.
                Console.WriteLine(ex.Message);
                HideLoading();
                isClicked = false;
            }
        }
    }
}

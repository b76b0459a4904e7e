/*
 * Runs a check-in page for one event. Each time it appears it shows a loading overlay, fetches the
 * event's attendee list for the logged-in user and binds it to a picker. An attendee is checked in
 * by picking them or by scanning a QR code whose text must be all digits. Both paths ask for
 * confirmation, show the overlay and send the ticket code to the check-in service, whose
 * successful reply replaces the picker's list. A 401 status from either service call logs the user
 * out and makes the login page the main page. A shared offline flag means the no-connection alert
 * appears only once until getUserList next finds a connection.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Telrenex.Configuration;
using Telrenex.Helper;
using Telrenex.Models;
using Telrenex.Services;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;
using ApplicationConstants = Telrenex.Helper.ApplicationConstants;
namespace Telrenex.Views.Event
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckIn : ContentPage
    {
        /// <summary>
        /// Guards the tap handlers against running twice at once; every exit path of a handler
        /// clears it again.
        /// </summary>
        bool isClicked = false;
        /// <summary>
        /// Picker items, replaced whole by each successful fetch or check-in reply.
        /// </summary>
        List<CheckInModal.Data> userList = new List<CheckInModal.Data>();
        string eventId;
        public CheckIn(string eventId)
        {
            try
            {
                InitializeComponent();
                this.eventId = eventId;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This also runs when the scanner page is popped, so the list is fetched again after every
        /// scan.
        /// </summary>
        protected override void OnAppearing()
        {
            ShowLoading();
            getUserList();
        }

        async void getUserList()
        {
            // The first time no connection is found, the user is alerted and the flag is set.
            // Later calls while the flag is still set pop the page without an alert.
            if (!Config.isInternetConnectedCheck())
            {
                //no connection
                if (ApplicationConstants.Constants.isOffline)
                {
                    await Navigation.PopAsync(true);
                }
                else
                {
                    ApplicationConstants.Constants.isOffline = true;
                    await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                    HideLoading();
                    await Navigation.PopAsync(true);
                }

            }
            else
            {
                ApplicationConstants.Constants.isOffline = false;
                var userData = await CheckInService.GetCheckInData(eventId, Settings.userId);
                HideLoading();
                // A null reply means no usable response from the server. In that case, as with a
                // false status, the user is alerted and the page closes.
                if (userData == null || userData.status == false)
                {
                    if (userData != null)
                    {
                        // A 401 replaces MainPage, so the method returns without popping this
                        // page.
                        if (userData.status_code == 401)
                        {
                            await DisplayAlert("Telrenex", userData.message, "OK");
                            Settings.isLoggedIn = false;
                            App.Current.MainPage = new LoginPage();
                            return;
                        }
                        else
                        {
                            await DisplayAlert("Telrenex", userData.message, "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                    }
                    await Navigation.PopAsync(true);
                    return;
                }

                pkrUser.IsEnabled = true;
                userList = userData.data;
                pkrUser.ItemsSource = userList;
                // An empty list leaves the picker disabled with a title that explains why.
                if (userList.Count < 1)
                {
                    pkrUser.Title = "No user found";
                    pkrUser.IsEnabled = false;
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

        async void checkIn_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
                return;
            isClicked = true;
            await Config.AnimateControl(sender as View);

            // SelectedItem is null until an attendee is chosen. The flag is cleared before the
            // alert so the user can pick someone and tap again.
            var itm = pkrUser.SelectedItem as CheckInModal.Data;
            if (itm == null)
            {
                isClicked = false;
                await DisplayAlert("Telrenex", "No user selected,Please select user from the user list", "OK");
                return;
            }
            var value = itm.ticket_code;
            var response = await DisplayAlert("Telrenex", "Do you want to check-in this user?", "Yes", "No");
            if (response)
            {
                ShowLoading();
                // userCheckIn is not awaited, so isClicked is cleared while the request is still
                // running; only the overlay stays visible until it finishes.
                userCheckIn(value);
            }
            isClicked = false;
        }

        async void scanQr_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
                return;
            isClicked = true;
            await Config.AnimateControl(sender as View);
            // Scan is not awaited, so the flag is cleared as soon as Scan first yields. The scan
            // callback clears it again.
            Scan();
            isClicked = false;
        }

        async void Scan()
        {
            //Camera permission check 
            try
            {
                // Checks the camera permission, shows a rationale if the platform asks for one,
                // then requests it. If it is still not granted, the method alerts and returns.
                // Exceptions from the permission plugin are swallowed and scanning goes ahead.
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera))
                    {
                        await DisplayAlert("Need Camera", "Need camera permission", "OK");
                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                    //Best practice to always check that the key exists
                    if (results.ContainsKey(Permission.Camera))
                        status = results[Permission.Camera];
                }

                if (status != PermissionStatus.Granted)
                {
                    await DisplayAlert("Need Camera", "Need camera permission", "OK");
                    return;
                }

            }
            catch (Exception)
            {

            }

            var scanPage = new ZXingScannerPage();
            scanPage.Title = "Scan QR Code";
            scanPage.OnScanResult += (result) =>
            {
                // Stops scanning at the first result so the callback doesn't fire again while the
                // page is being popped. The UI work is posted to the main thread.
                scanPage.IsScanning = false;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Pop the page and show the result
                    await Navigation.PopAsync();
                    if (result == null || string.IsNullOrEmpty(result.Text))
                    {
                        isClicked = false;
                        return;
                    }
                    isClicked = false;
                    // Accepts digits only, and empty text has already returned above. For example,
                    // "12345" goes on to the confirmation prompt, while "AB-12" shows "Invalid QR
                    // code".
                    Regex rgx = new Regex("^[0-9]*$");
                    if (!rgx.IsMatch(result.Text))
                    {
                        await DisplayAlert("Telrenex", "Invalid QR code", "OK");
                        return;
                    }


                    var response = await DisplayAlert("Telrenex", "Do you want to check in this user", "Yes", "No");
                    if (response)
                    {
                        ShowLoading();
                        userCheckIn(result.Text);
                    }
                });
            };
            await Navigation.PushAsync(scanPage);
        }

        /// <summary>
        /// Sends one ticket code to the check-in service. When offline, an alert is shown only on
        /// the first detection, and the overlay is hidden either way. Unlike getUserList, this
        /// method never clears the offline flag.
        /// </summary>
        async void userCheckIn(string ticket_code)
        {
            if (!Config.isInternetConnectedCheck())
            {
                //no connection
                if (ApplicationConstants.Constants.isOffline)
                    HideLoading();
                else
                {
                    ApplicationConstants.Constants.isOffline = true;
                    await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                    HideLoading();
                }
            }
            else
            {
                var checkIn = await CheckInService.CheckInUser(eventId, Settings.userId, ticket_code);
                HideLoading();
                if (checkIn == null || checkIn.status == false)
                {
                    if (checkIn != null)
                    {
                        // A 401 logs the user out and makes the login page the main page.
                        if (checkIn.status_code == 401)
                        {
                            await DisplayAlert("Telrenex", checkIn.message, "OK");
                            Settings.isLoggedIn = false;
                            App.Current.MainPage = new LoginPage();
                        }
                        else
                        {
                            await DisplayAlert("Telrenex", checkIn.message, "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Telrenex", "User checked-In successfully", "OK");
                    // A successful reply carries the refreshed attendee list, which is bound to
                    // the picker again.
                    userList = checkIn.data;
                    pkrUser.ItemsSource = userList;
                }

            }
        }

    }
}

/*
 * Shows one event's attendee list, lets the user filter it by name, toggle each attendee's
 * check-in, or scan a QR code whose digits are matched against ticket codes. The loaded Data
 * object in attendeListData is the shared state: OnAppearing fetches it only while
 * attendee_details is null, getAttendeeList binds it to the list and header grid, and every
 * check-in change goes through updateCheckinStatusOnServer, which edits the row in place and
 * adjusts checkin_count. The isClicked flag guards tap handlers against repeats, and
 * Constants.isOffline is shared with other pages to decide whether the offline alert shows. A 401
 * reply signs the user out and replaces the main page with the login page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telrenex.Models;
using Telrenex.Helper;
using Telrenex.Configuration;
using Telrenex.CustomControls;
using Telrenex.Services;
using System.Text.RegularExpressions;
using ZXing.Net.Mobile.Forms;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Telrenex.Helper.ApplicationConstants;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInList : ContentPage
    {
        /// <summary>
        /// Set only by the three-argument constructor; eventId is sent with every attendee fetch
        /// and check-in update.
        /// </summary>
        string eventId = "", eventName = "", eventDate = "";
        /// <summary>
        /// Shared by the tap handlers, row selection and the scan result handler: while true, a
        /// further tap returns at once.
        /// </summary>
        bool isClicked = false;
        /// <summary>
        /// Starts with attendee_details null, which OnAppearing reads as not loaded yet. Each
        /// successful fetch replaces the whole object.
        /// </summary>
        Models.EventAttendeeList.Data attendeListData = new Models.EventAttendeeList.Data();

        public CheckInList ()
        {
            InitializeComponent ();
        }
        public CheckInList (string eventId,string eventName, string eventDate)
        {
            try
            {
                InitializeComponent();
                this.eventId = eventId;
                this.eventName = eventName;
                this.eventDate = eventDate;
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs each time the page comes into view, including after returning from CheckinDetails
        /// or the scanner. Because the fetch depends on attendee_details being null, a list already
        /// loaded is not fetched again on return.
        /// </summary>
        protected override void OnAppearing()
        {
            lblEvenDate.Text = eventDate;
            lblEvenName.Text = eventName;
            if (attendeListData.attendee_details == null)
            {
                ShowLoading();
                getAttendeeList();
            }
        }

        /// <summary>
        /// Clears the search box first so the new list shows unfiltered. On any failure the page
        /// pops after the alert.
        /// </summary>
        async void getAttendeeList()
        {
            lblNoResult.IsVisible = false;
            entSearch.Text = "";
            // The offline alert shows only when no offline state is recorded yet. The flag is then
            // set, so a later call made while still offline pops without the alert.
            if (!Config.isInternetConnectedCheck())
            {
                if (Constants.isOffline)
                {
                    await Navigation.PopAsync(true);
                }
                else
                {
                    Constants.isOffline = true;
                    await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                    HideLoading();
                    await Navigation.PopAsync(true);
                }
                return;
            }

            // Reaching here means the connection is back, so the shared flag is cleared and the
            // next time the connection drops the alert shows again.
            Constants.isOffline = false;
            Models.EventAttendeeList result = await EventService.GetEventAttendee(eventId,Settings.userId);
            // Hidden before the result is checked, so the overlay and the pull-to-refresh
            // indicator stop on both success and failure.
            HideLoading();
            if (result == null || !result.status)
            {
                if (result != null)
                {
                    // A 401 replaces the whole navigation stack with the login page, which is why
                    // no pop follows.
                    if (result.status_code == 401)
                    {
                        await DisplayAlert("Telrenex", result.message, "OK");
                        Settings.isLoggedIn = false;
                        Application.Current.MainPage = new LoginPage();
                        return;
                    }
                    await DisplayAlert("Telrenex", result.message, "OK");
                }
                else
                {
                    await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                }
                await Navigation.PopAsync(true);
            }
            else
            {
                // This same Data instance is bound to grdUpcomming and passed by ref to
                // CheckinDetails, so later changes to its fields are made on one shared object.
                attendeListData = result.data;
                lstAttendeeName.ItemsSource = attendeListData.attendee_details;
                grdUpcomming.BindingContext = attendeListData;
                // A null list also leaves attendee_details null, so the next OnAppearing tries the
                // fetch again.
                if (attendeListData.attendee_details == null || attendeListData.attendee_details.Count < 1)
                {
                    lblNotFound.IsVisible = true;
                }
                else
                {
                    lblNotFound.IsVisible = false;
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
            // Ending the refresh animation here covers pull-to-refresh, which reuses
            // getAttendeeList and its HideLoading calls.
            lstAttendeeName.IsRefreshing = false;
            loadingPopup.IsVisible = false;
            DimBackground.IsVisible = false;
        }
        /// <summary>
        /// No ShowLoading here; the list's own refresh indicator stands in for the overlay.
        /// </summary>
        void lstAttendeeName_Refreshing(object sender, EventArgs e)
        {
            getAttendeeList();
        }
        async void lstAttendeeName_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            ListView x_lstView = sender as ListView;
            Models.EventAttendeeList.AttendeeDetail item = e.SelectedItem as Models.EventAttendeeList.AttendeeDetail;
            // Clearing the selection lets the same row be tapped again. The reset raises this
            // event again with a null item, which the next check returns on.
            if (x_lstView.SelectedItem != null)
            {
                x_lstView.SelectedItem = null;
            }
            if (isClicked || item == null)
                return;
            isClicked = true;

            // The row and the whole list go by ref so the details page can change them in place.
            // The continuation may run off the UI thread, so clearing isClicked is marshalled back
            // to it.
            await Navigation.PushAsync(new CheckinDetails(eventId, item.attendee_id.ToString(), ref item, ref attendeListData)).ContinueWith(t =>
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    isClicked = false;
                });
            });
        }
        async void Menu_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
                return;
            isClicked = true;
            // The animation is awaited before the pop so the tap feedback shows; isClicked blocks
            // repeats meanwhile.
            await Config.AnimateControl(sender as Image);
            await Navigation.PopAsync(true);
            isClicked = false;
        }

        async void CheckIn_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
                return;
            isClicked = true;
            await Config.AnimateControl(sender as View);
            Scan();
            isClicked = false;
        }

        /// <summary>
        /// Checks camera permission and requests it if needed, then pushes a ZXing scanner page
        /// whose result handler pops the scanner, checks the text, asks for confirmation and checks
        /// in the matching ticket.
        /// </summary>
        async void Scan()
        {
            ZXingScannerPage scanPage;

            // Ask permission for Camera
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                if (status != PermissionStatus.Granted)
                {
                    // Need to ask for permission of Camera
                    bool shouldAsk = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera);
                    if (shouldAsk)
                    {
                        await DisplayAlert("Need Camera", "Need camera permission", "OK");
                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                   
                    // If the request result has no camera entry, status keeps its earlier value,
                    // which is not Granted, and the check below ends the scan.
                    if (results.ContainsKey(Permission.Camera))
                    {
                        status = results[Permission.Camera];
                    }
                }
                if (status != PermissionStatus.Granted)
                {
                    await DisplayAlert("Need Camera", "Need camera permission", "OK");
                    return;
                }
            }
            catch (Exception ex)
            {

            }

            scanPage = new ZXingScannerPage();
            scanPage.Title = "Scan QR Code";
            scanPage.OnScanResult += (result) => {
                // Scanning stops on the first result so further frames raise no more results while
                // the page is popped.
                scanPage.IsScanning = false;

                // The result arrives off the UI thread, so navigation and alerts run through the
                // main thread.
                Device.BeginInvokeOnMainThread(async () =>
				{
                    await Navigation.PopAsync();
					if (result != null && !string.IsNullOrEmpty(result.Text))
					{
                        isClicked = false;
						// The pattern accepts zero or more digits, and empty text was excluded
						// above, so for example "10452" passes and "A-10452" gets the invalid-code
						// alert.
						if (!Regex.IsMatch(result.Text, "^[0-9]*$"))
						{
							await DisplayAlert("Telrenex", "Invalid QR code", "OK");
							return;
						}
						else
						{
                            if (await DisplayAlert("Telrenex", "Do you want to check in this user", "Yes", "No"))
                            {
                                // The scanned text is matched on ticket_code only within the list
                                // already loaded, so a ticket missing from that list, or a list not
                                // loaded, gets the error message without any server call.
                                Models.EventAttendeeList.AttendeeDetail xFound = attendeListData.attendee_details?.FirstOrDefault(x => x.ticket_code == result.Text);
                                if (xFound != null)
                                {
                                    ShowLoading();
                                    // The overlay stays up until updateCheckinStatusOnServer hides
                                    // it after the server replies.
                                    updateCheckinStatusOnServer(eventId, xFound.attendee_id.ToString(), true, xFound);
                                }
                                else
                                {
                                    await DisplayAlert("Telrenex", "Error occurred while processing the ticket, Please try again.", "OK");
                                }
                            }
						}
					}
					else
					{
						
                        isClicked = false;
					}
				});
            };

            await Navigation.PushAsync(scanPage);
        }

        async void search_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
                return;
            isClicked = true;

            await Config.AnimateControl(sender as Image);

            isClicked = false;
        }

        /// <summary>
        /// Filters by a case-insensitive substring of attendee_name; typing "an" keeps names
        /// containing "An", "aN" or "AN".
        /// </summary>
        void entSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                lblNoResult.IsVisible = false;

                // Clearing the box restores the full list only when it has rows; otherwise the
                // current ItemsSource stays.
                if (attendeListData.attendee_details != null && attendeListData.attendee_details.Count > 0)
                {
                    lstAttendeeName.ItemsSource = attendeListData.attendee_details;
                }
            }
            else
            {
                lblNoResult.IsVisible = false;
                if (attendeListData.attendee_details == null)
                    return;
                // Where is deferred, so the filter runs again each time the list or Any enumerates
                // it, using the text captured from this event.
                IEnumerable<Models.EventAttendeeList.AttendeeDetail> filterList = attendeListData.attendee_details.Where(x =>
                {
                    string name = x.attendee_name.ToLower();
                    return name.Contains(e.NewTextValue.ToLower());
                });
                lstAttendeeName.ItemsSource = filterList;
                // Where never returns null, so only the Any check decides; no match shows
                // lblNoResult.
                if (filterList != null && !filterList.Any())
                {
                    lblNoResult.IsVisible = true;
                }
            }
        }

        async void userCheckIn(string ticket_code)
        {
            if (!Config.isInternetConnectedCheck())
            {
                if (Constants.isOffline)
                {
                    HideLoading();
                }
                else
                {
                    Constants.isOffline = true;
                    await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                    HideLoading();
                }
                return;
            }
            CheckInModal result = new CheckInModal();
            HideLoading();
            if (result == null || !result.status)
            {
                if (result != null)
                {
                    if (result.status_code == 401)
                    {
                        await DisplayAlert("Telrenex", result.message, "OK");
                        Settings.isLoggedIn = false;
                        Application.Current.MainPage = new LoginPage();
                        return;
                    }
                    await DisplayAlert("Telrenex", result.message, "OK");
                }
                else
                {
                    await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                }
            }
            else
            {
                await DisplayAlert("Telrenex", "User checked-In successfully", "OK");
            }
        }
        /// <summary>
        /// The row is looked up by attendee_id in the loaded list, and the server is called only
        /// when the switch differs from the stored checkin_status, so a switch that already agrees
        /// with the stored status starts no call.
        /// </summary>
        void switchStatus_Toggled(object sender, ToggledEventArgs e)
        {
            var switchX = sender as CustomSwitch;
            if (switchX == null)
                return;
            if (switchX.BindingContext == null)
                return;
            Models.EventAttendeeList.AttendeeDetail data = switchX.BindingContext as Models.EventAttendeeList.AttendeeDetail;
            Models.EventAttendeeList.AttendeeDetail xFound = attendeListData.attendee_details.FirstOrDefault(x => x.attendee_id == data.attendee_id);
            if (xFound != null && xFound.checkin_status !=  switchX.IsToggled)
            {
                if (switchX.IsToggled)
                {
                    updateServerCheckIn(xFound, true);
                }
                else
                {
                    updateServerCheckIn(xFound, false);
                }
            }
        }
        /// <summary>
        /// Shows the overlay, then starts the update without awaiting it; the update hides the
        /// overlay itself.
        /// </summary>
        void updateServerCheckIn(Models.EventAttendeeList.AttendeeDetail xFound, bool checkedIn)
        {
            ShowLoading();
            updateCheckinStatusOnServer(eventId, xFound.attendee_id.ToString(), checkedIn, xFound); 
        }
        /// <summary>
        /// Moves the shared checkin_count by one in the given direction; the only caller passes the
        /// new status and calls it only when the status changed.
        /// </summary>
        void updateCountLable(bool checkedIn)
        {
            if (checkedIn)
            {
                attendeListData.checkin_count++;
            }
            else
            {
                attendeListData.checkin_count--;
            }
        }
        /// <summary>
        /// Sends one attendee's new status, then copies date_checked and checkin_status from the
        /// first element of result.data into that row object in place, so the list item and
        /// attendeListData both see the change. When offline it pops this page, as getAttendeeList
        /// does.
        /// </summary>
        async void updateCheckinStatusOnServer(string eventId, string attendee_id, bool checkedIn, Models.EventAttendeeList.AttendeeDetail xFound)
        {
            if (!Config.isInternetConnectedCheck())
            {
                if (Constants.isOffline)
                {
                    await Navigation.PopAsync(true);
                }
                else
                {
                    Constants.isOffline = true;
                    await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                    HideLoading();
                    await Navigation.PopAsync(true);
                }
                return;
            }

            Constants.isOffline = false;
            Models.EventAttendeeList.CheckInStatusModal result = await EventService.UpdateCheckinStatus(eventId, attendee_id, checkedIn);
            // Hidden before the result is checked so the overlay clears on success and on every
            // failure path.
            HideLoading();
            if (result == null || !result.status)
            {
                if (result != null)
                {
                    if (result.status_code == 401)
                    {
                        await DisplayAlert("Telrenex", result.message, "OK");
                        Settings.isLoggedIn = false;
                        Application.Current.MainPage = new LoginPage();
                        return;
                    }
                    await DisplayAlert("Telrenex", result.message, "OK");
                }
                else
                {
                    await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                }
            }
            else
            {
                bool wasCheckedIn = xFound.checkin_status;
                xFound.date_checked = result.data[0].date_checked;
                xFound.checkin_status = result.data[0].checkin_status;
                // The count moves by one using the status the server returned, not the one
                // requested, and only when that status differs from the one held before. Example:
                // a count of 12 becomes 13 on a confirmed check-in, 11 on a confirmed undo, and
                // stays 12 when a ticket already checked in is scanned again.
                if (wasCheckedIn != xFound.checkin_status)
                    updateCountLable(result.data[0].checkin_status);
            }
        }
    }
}

/*
 * Shows one attendee's details on a Xamarin.Forms page and lets the user switch that attendee's
 * check-in status on the server. The constructor stores the event and attendee ids, the detail
 * object and the count object. OnAppearing binds the detail object to the details grid. Turning
 * the switch to a value that differs from checkin_status shows a loading overlay and sends the new
 * status to the server. On success, the detail's date and status and the check-in count are
 * updated from the first returned record. No connection, a failed reply or a 401 shows an alert
 * and leaves the page.
 */
using System;
using System.Net.Http;
using Telrenex.Configuration;
using Telrenex.Helper.ApplicationConstants;
using static Telrenex.Models.EventAttendeeList;
using Telrenex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckinDetails : ContentPage
    {
        string event_id;
        /// <summary>
        /// Guards Menu_Tapped so that a second tap during the animation or the pop is ignored until
        /// the pop finishes.
        /// </summary>
        bool isClicked;
        string attendee_id;
        Data dataCount;
        AttendeeDetail attendeeDetail;

        public CheckinDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The ids are used in the server call, and the detail and count objects are the ones a
        /// successful toggle updates.
        /// </summary>
        public CheckinDetails(string event_id, string attendee_id, ref AttendeeDetail attendeeDetail, ref Data dataCount)
        {
            try
            {
                InitializeComponent();
                this.event_id = event_id;
                this.attendee_id = attendee_id;
                this.attendeeDetail = attendeeDetail;
                this.dataCount = dataCount;
            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnAppearing()
        {
            // Only binds when a detail object was given, so the parameterless constructor leaves
            // the grid without a binding context.
            if (attendeeDetail != null)
            {
                grdDetails.BindingContext = attendeeDetail;
            }
        }

        void ShowLoading()
        {
            // Every path of updateCheckinStatusOnServer hides the overlay again, except the
            // repeat-offline case, which pops the page without hiding it.
            loadingPopup.IsVisible = true;
            DimBackground.IsVisible = true;
        }

        void HideLoading()
        {
            loadingPopup.IsVisible = false;
            DimBackground.IsVisible = false;
        }

        async void Menu_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
                return;
            isClicked = true;
            await Config.AnimateControl(sender as Image);
            await Navigation.PopAsync(true);
            isClicked = false;
        }

        void switchStatus_Toggled(object sender, ToggledEventArgs e)
        {
            var cs = sender as CustomControls.CustomSwitch;
            if (cs == null)
                return;

            if (cs.BindingContext == null)
                return;

            // Acts only when the switch differs from the stored status. For example, a stored
            // false with the switch turned on sends true, while a toggle that matches the stored
            // status sends nothing.
            if (attendeeDetail.checkin_status != cs.IsToggled)
            {
                if (cs.IsToggled)
                {
                    updateServerCheckIn(true);
                }
                else
                {
                    updateServerCheckIn(false);
                }
            }
        }

        /// <summary>
        /// With checkin_count at 5, a check-in gives 6 and a check-out gives 4.
        /// </summary>
        void updateCountLable(bool checkedIn)
        {
            if (checkedIn)
            {
                dataCount.checkin_count = dataCount.checkin_count + 1;
            }
            else
            {
                dataCount.checkin_count = dataCount.checkin_count - 1;
            }
        }

        void updateServerCheckIn(bool checkedIn)
        {
            ShowLoading();
            updateCheckinStatusOnServer(checkedIn);
        }

        async void updateCheckinStatusOnServer(bool checkedIn)
        {
            if (!Config.isInternetConnectedCheck())
            {
                if (Constants.isOffline)
                {
                    await Navigation.PopAsync(true);
                }
                else
                {
                    // Setting the flag makes the next offline check pop at once, so the warning is
                    // not repeated.
                    Constants.isOffline = true;
                    await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                    HideLoading();
                    await Navigation.PopAsync(true);
                }
                return;
            }
            // A passed connection check clears the offline flag, so a later loss of connection
            // warns again.
            Constants.isOffline = false;
            var result = await EventService.UpdateCheckinStatus(event_id, attendee_id, checkedIn);
            HideLoading();
            if (result == null || !result.status)
            {
                if (result != null)
                {
                    // A 401 shows the server message, clears the login flag and replaces the whole
                    // navigation stack with the login page.
                    if (result.status_code == 401)
                    {
                        await DisplayAlert("Telrenex", result.message, "OK");
                        Helper.Settings.isLoggedIn = false;
                        Application.Current.MainPage = new LoginPage();
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Telrenex", result.message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                }
                await Navigation.PopAsync(true);
            }
            else
            {
                // The status comes from the first returned record, not from the requested value,
                // so the count moves in the direction the server reports.
                attendeeDetail.date_checked = result.data[0].date_checked;
                attendeeDetail.checkin_status = result.data[0].checkin_status;
                updateCountLable(result.data[0].checkin_status);
            }
        }
    }
}

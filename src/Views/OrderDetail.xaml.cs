/*
 * Shows one order's details for an event and lets the user confirm or cancel it. Each time the
 * page appears it shows a loading overlay, fetches the order from the order service, binds labels
 * and two lists, and sets the confirm and cancel images from isOrderConfirmed. Tapping an image
 * animates it and sends the matching status; on success the flag flips and the images are reset.
 * Failed calls show the server's message, and a 401 status sends the user to the login page. A
 * shared isClicked flag drops taps that arrive while a tap handler is still awaiting.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telrenex.CustomControls;
using ZXing.Common;
using Telrenex.Helper.ApplicationConstants;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDetail : ContentPage
    {
        string event_id;
        string order_id;
        /// <summary>
        /// Shared by the menu, confirm and cancel handlers, so only one of them runs its animation
        /// at a time.
        /// </summary>
        bool isClicked;
        /// <summary>
        /// Decides which of the two images is active, and is flipped after each successful confirm
        /// or cancel.
        /// </summary>
        bool isOrderConfirmed;

        public OrderDetail(string event_id,string order_id, bool isOrderConfirmed)
        {
            // Any exception from InitializeComponent or the assignments is caught and ignored, so
            // the page is still created.
            try
            {
                InitializeComponent();
                this.event_id = event_id;
                this.order_id = order_id;
                this.isOrderConfirmed = isOrderConfirmed;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs on every appearance, so the details are fetched again after returning to this page.
        /// The fetch is not awaited, so the images are set before the data arrives.
        /// </summary>
        protected override void OnAppearing()
        {
            ShowLoading();
            getOrderDetailsData();
            setOrderButtons();
        }

        /// <summary>
        /// Exactly one image is usable: a confirmed order can only be cancelled, and an unconfirmed
        /// one can only be confirmed.
        /// </summary>
        void setOrderButtons()
        {
            if (isOrderConfirmed)
            {
                imgConfrg.Opacity = 0.5;
                imgCancel.Opacity = 1;
                imgConfrg.IsEnabled = false;
                imgCancel.IsEnabled = true;
            }
            else
            {
                imgConfrg.Opacity = 1;
                imgCancel.Opacity = 0.5;
                imgConfrg.IsEnabled = true;
                imgCancel.IsEnabled = false;
            }
        }


        async void getOrderDetailsData()
        {
            //check the internet connection is available or not
            if (Configuration.Config.isInternetConnectedCheck() == false)
            {
                // The first offline visit alerts and sets Constants.isOffline. Later offline
                // visits pop silently until a connected visit clears the flag.
                if (Constants.isOffline)
                {
                    HideLoading();
                    await Navigation.PopAsync(true);
                    return;
                }

                Constants.isOffline = true;
                await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                HideLoading();
                await Navigation.PopAsync(true);
                return;
            }
            Constants.isOffline = false;
            var data = await Services.OrderService.GetOrderDetailsData(order_id, event_id, Helper.Settings.userId);
            HideLoading();
            // A null result means the server could not be reached. A 401 replaces the main page
            // with the login page and returns without popping. Other failures show the message and
            // then pop.
            if (data == null || !data.status)
            {
                if (data != null)
                {
                    if (data.status_code == 401)
                    {
                        await DisplayAlert("Telrenex", data.message, "OK");
                        Helper.Settings.isLoggedIn = false;
                        Application.Current.MainPage = new LoginPage();
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Telrenex", data.message, "OK");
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
                // bind the controls
                var orderData = data.data;
                // For example, order_title "VIP" and order_id "42" give "#VIP - 42".
                lblTitle.Text = "#" + orderData.order_title + " - " + orderData.order_id;
                lblemail.Text = orderData.email;
                lblPaymentBy.Text = orderData.payment_by;
                lblOrderDt.Text = orderData.order_date;
                lblTickets.Text = orderData.no_tickets;
                lstTicket.ItemsSource = orderData.tickets;
                // Each list's height comes from its row count, at 35 per row. Three tickets give
                // 35 * 3 + 50 = 155, and two attendees give 70.
                lstTicket.HeightRequest = 35 * orderData.tickets.Count + 50;
                lblTickTotal.Text = orderData.total;
                lstAttendee.ItemsSource = orderData.attendee_data;
                lstAttendee.HeightRequest = 35 * orderData.attendee_data.Count;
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

        async void Menu_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;
            await Configuration.Config.AnimateControl((sender as Image));
            await Navigation.PopAsync(true);
            isClicked = false;
        }

        /// <summary>
        /// Clears the selection at once so no row stays highlighted. The null check stops the event
        /// raised by this reset from looping.
        /// </summary>
        void lstTicket_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var list = sender as ListView;
            if (list.SelectedItem != null)
            {
                list.SelectedItem = null;
            }
        }

        void lstAttendee_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var list = sender as ListView;
            if (list.SelectedItem != null)
            {
                list.SelectedItem = null;
            }
        }

        async void imgConfrg_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;
            await Configuration.Config.AnimateControl((sender as Image));
            // This call is not awaited, so isClicked is cleared when the animation ends, not when
            // the request returns.
            sendConfrimCancelOrder("confirm");
            isClicked = false;
        }

        async void imgCancel_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;
            await Configuration.Config.AnimateControl((sender as Image));
            sendConfrimCancelOrder("cancelled");
            isClicked = false;
        }

        /// <summary>
        /// The status string is passed straight to the service, either "confirm" or "cancelled".
        /// </summary>
        async void sendConfrimCancelOrder(string status)
        {
            ShowLoading();
            if (Configuration.Config.isInternetConnectedCheck() == false)
            {
                await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                HideLoading();
                return;
            }
            var confirmSts = await Services.OrderService.ConfirmCancelOrder(order_id, event_id, Helper.Settings.userId,status);
            HideLoading();
            if (confirmSts == null || !confirmSts.status)
            {
                if (confirmSts != null)
                {
                    if (confirmSts.status_code == 401)
                    {
                        await DisplayAlert("Telrenex", confirmSts.message, "OK");
                        Helper.Settings.isLoggedIn = false;
                        // Unlike a failed detail load, no pop happens here, because the whole page
                        // stack is replaced.
                        Application.Current.MainPage = new LoginPage();
                    }
                    else
                    {
                        await DisplayAlert("Telrenex", confirmSts.message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                }
            }
            else
            {
                
                // Toggling works because only the image that matches the current state is enabled.
                // Confirm moves false to true, and cancel moves true to false.
                isOrderConfirmed = !isOrderConfirmed;
                if (status == "confirm")
                {
                    await DisplayAlert("Telrenex", "Your order has been confirmed successfully", "OK");
                }
                else
                {
                    // With "cancelled" this reads "Your order has been cancelled successfully".
                    await DisplayAlert("Telrenex", "Your order has been " + status + " successfully", "OK");
                }
               
                setOrderButtons();
            }
        }
    }
}

/*
 * A page that lists the orders for one event. On first appearance it shows a loading overlay,
 * fetches the orders through OrderService and binds them to lstOrder, and pull-to-refresh repeats
 * that fetch. Being offline, a failed call or an error response pops the page, while a 401
 * response logs the user out to LoginPage. The search entry filters the cached orders in memory by
 * buyer name or title, and a shared isClicked flag stops repeated taps from starting overlapping
 * navigations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telrenex.Configuration;
using Telrenex.Helper.ApplicationConstants;
using Telrenex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventOrder : ContentPage
    {
        /// <summary>
        /// Event whose orders are fetched, also passed on to OrderDetail.
        /// </summary>
        string eventId="";
        /// <summary>
        /// Orders from the last successful fetch; search filters this list and OnAppearing reloads
        /// only while it is empty.
        /// </summary>
        List<Models.OrderListModal.Data> orderList = new List<Models.OrderListModal.Data>();
        /// <summary>
        /// Set while a tap-driven animation or navigation is in progress so further taps are
        /// ignored.
        /// </summary>
        bool isClicked;
        public EventOrder(string eventId)
        {
            try
            {
                InitializeComponent();
                this.eventId = eventId;
            
            }
            catch (Exception ex)
            {
            }
        }
        protected override void OnAppearing()
        {
            // Returning from OrderDetail keeps the loaded list, but an event with zero orders is
            // fetched again on every appearance.
            if (orderList.Count == 0)
            {
                ShowLoading();
                getOrderList();

            }


        }
        private async void getOrderList()
        {
            lblNoResult.IsVisible = false;
            // Clearing the text fires entSearch_TextChanged, which rebinds the full orderList.
            entSearch.Text = "";
            if (!Config.isInternetConnectedCheck())
            {
                // The first offline attempt alerts and sets the shared flag; while it stays set,
                // later offline attempts pop without an alert.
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
            else


            Constants.isOffline = false;
            var result = await OrderService.GetOrderList(eventId,Helper.Settings.userId);
            HideLoading();
            if (result == null || !result.status)
            {
                if (result != null)
                {
                    // A 401 clears the login and replaces the main page, so the method returns
                    // without popping this page.
                    if (result.status_code == 401)
                    {
                        await DisplayAlert("Telrenex", result.message, "OK");
                        Helper.Settings.isLoggedIn = false;
                        Xamarin.Forms.Application.Current.MainPage = new LoginPage();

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
                    // Any other failure, including a null result, goes back after its alert.
                    await Navigation.PopAsync(true);
            }
            else
            {
                orderList = result.data;
                lstOrder.ItemsSource = orderList;
                if (orderList.Count < 1)
                {
                    lblNotFound.IsVisible = true;
                    
                }
                else {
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
            // Stops the pull-to-refresh spinner as well as hiding the overlay.
            lstOrder.IsRefreshing = false;
            loadingPopup.IsVisible = false;
            DimBackground.IsVisible = false;

        }
        void lstOrder_Refreshing(object sender, EventArgs e)
        {
            getOrderList();
        }

        async void lstOrder_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView list = sender as ListView;
            var model = list.SelectedItem as Telrenex.Models.OrderListModal.Data;
            // The model is read first because clearing the selection raises ItemSelected again
            // with a null item, which the null check below ignores; clearing also lets the same
            // row be tapped again.
            if(list.SelectedItem !=null)
            {
                list.SelectedItem = null;
            }
            if (model == null || isClicked)
            {
                return;
            }
            isClicked = true;
            // The flag is passed as true only when order_status exactly equals "Order paid"
            // (case-sensitive); the continuation may run off the UI thread, so isClicked is reset
            // on the main thread.
            await Navigation.PushAsync(new OrderDetail(eventId,$"{model.order_id}",(model.order_status.Equals("Order paid") ? true : false))).ContinueWith((t) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    isClicked = false;
                });
            });
        }

           async void Menu_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;
            await Config.AnimateControl(sender as Image);
            await Navigation.PopAsync(true);
            isClicked = false;

        }
        async void search_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;
            // Search has no tap action of its own beyond the animation; filtering happens as text
            // changes.
            await Config.AnimateControl(sender as Image);
            isClicked = false;

        }

        void entSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                lblNoResult.IsVisible = false;
                lstOrder.ItemsSource = orderList;
            }
            else
            {
                lblNoResult.IsVisible = false;
                // Case-insensitive substring match, e.g. "ann" matches buyer "Joanne"; the query
                // is lazy and is evaluated again by Count() and by the ListView.
                var entires = orderList.Where(x => x.buyer_name.ToLower().Contains(e.NewTextValue.ToLower()) || x.title.ToLower().Contains(e.NewTextValue.ToLower()));
                lstOrder.ItemsSource = entires;
                if (entires!=null && entires.Count() <1)
                {
                    // lblNoResult is used for an empty search result, separately from lblNotFound
                    // for an empty fetch.
                    lblNoResult.IsVisible = true;

                }
            }
        }
    }
}

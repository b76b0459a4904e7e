/*
 * Shows the user's events in a list split into an upcoming tab and a past tab. The full reply from
 * EventService is cached in AllEventList, and the rows whose current_status matches the active tab
 * are copied into ShortedEventList, which is bound to lstUpComning. Tab switches re-filter the
 * cache without a network call, while the first appearance and pull-to-refresh fetch it again. The
 * shared isClicked flag keeps taps on the tabs, rows and menu from overlapping, and
 * ShowLoading/HideLoading wrap each load with an overlay.
 */
using Telrenex.Configuration;
using Telrenex.Helper.ApplicationConstants;
using Telrenex.Interfaces;
using Telrenex.Models;
using Telrenex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telrenex.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Events : ContentPage
    {
        /// <summary>
        /// Set by the first back press and cleared on a background thread two seconds later, so
        /// only a second press within that window closes the app.
        /// </summary>
        bool canExit;
        /// <summary>
        /// Shared guard for the tab, row and menu handlers, so a tap is ignored while another one
        /// is still running.
        /// </summary>
        bool isClicked;
        public MenuInterface menuClick;
        /// <summary>
        /// Picks the status text getEventList filters on: "Upcoming" when true and "past" when
        /// false.
        /// </summary>
        bool isUpCommingTab = true;
        /// <summary>
        /// Cached server list; it is replaced by result.data on each successful fetch, so it can
        /// become null.
        /// </summary>
        private List<EventModal.Data> AllEventList = new List<EventModal.Data>();
        private List<EventModal.Data> ShortedEventList = new List<EventModal.Data>();

        public Events()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the overlay, waits 300 ms, then empties the shown list and detaches the ListView's
        /// template and source; it does not hide the overlay itself.
        /// </summary>
        public async void realeaseItems()
        {
            ShowLoading();
            await Task.Delay(300);
            ShortedEventList.Clear();
            lstUpComning.ItemTemplate = null;
            lstUpComning.ItemsSource = null;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
          
            // The list is fetched only while nothing is cached (a reply without a data list leaves
            // it null), so coming back from the details page keeps the current list. Only
            // pull-to-refresh reloads it.
            if (AllEventList == null || AllEventList.Count == 0)
            {
                ShowLoading();
                getEventList();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            HideLoading();
        }

        /// <summary>
        /// Checks connectivity, calls EventService.GetEventList for Settings.userId, and either
        /// reports the failure or caches the data and shows the rows for the active tab.
        /// </summary>
        async void getEventList()
        {
            lblNotFound.IsVisible = false;
            //For checking internet connection
            if (!Config.isInternetConnectedCheck())
            {
                // Constants.isOffline limits the alert to the first failed check of an offline
                // spell; later checks only show lblNotFound2 without a popup.
                if (Constants.isOffline == false)
                {
                    Constants.isOffline = true;
                    lstUpComning.ItemsSource = null;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                        HideLoading();
                        // lblNotFound2 also marks the offline state for setSortedList, which skips
                        // filtering while it is visible.
                        lblNotFound2.IsVisible = true;
                    });
                }
                else
                {
                    lstUpComning.ItemsSource = null;
                    HideLoading();
                    lblNotFound2.IsVisible = true;
                }
                return;
            }

            Constants.isOffline = false;
            EventModal result;
            result = (await EventService.GetEventList(Settings.userId));
            HideLoading();
            lblNotFound2.IsVisible = false;

            if (result == null || result.status == false)
            {
                if (result != null)
                {
                    // A 401 reply logs the user out and replaces the whole page stack with
                    // LoginPage after the alert.
                    if (result.status_code == 401)
                    {
                        await DisplayAlert("Telrenex", result.message, "OK");
                        Telrenex.Helper.Settings.isLoggedIn = false;
                        Application.Current.MainPage = new LoginPage();
                    }
                    else
                    {
                        await DisplayAlert("Telrenex", result.message, "OK");
                        lblNotFound.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert("Telrenex", "Unable to connect to server", "OK");
                }
            }
            else
            {
                AllEventList = result.data;
                //Check if event list is null
                if (AllEventList != null)
                {
                    ShortedEventList.Clear();
                    // Upcoming tab gives "Upcoming" and past tab gives "past"; Equals is an exact,
                    // case-sensitive match.
                    var filterValue = isUpCommingTab == true ? "Upcoming" : "past";
                    var query = from o in AllEventList
                                where o.current_status.Equals(filterValue)
                                select o;
                    ShortedEventList.AddRange(query);
                    if (ShortedEventList.Count < 1)
                    {
                        lblNotFound.IsVisible = true;
                    }
                    else
                    {
                        lblNotFound.IsVisible = false;
                    }
                    // Setting the source to null first forces a rebind, because the same list
                    // instance was refilled in place and a plain List raises no change events.
                    lstUpComning.ItemsSource = null;
                    lstUpComning.ItemsSource = ShortedEventList;
                }
            }
        }

        //Loading Methods to manage activity indicator
        void ShowLoading()
        {
            if (!loadingPopup.IsVisible)
            {
                loadingPopup.IsVisible = true;
                DimBackground.IsVisible = true;
            }
        }

        void HideLoading()
        {
            // Also stops the pull-to-refresh spinner, which is how lstUpComning_Refreshing ends
            // its refresh.
            lstUpComning.IsRefreshing = false;
            loadingPopup.IsVisible = false;
            DimBackground.IsVisible = false;
        }

        protected override bool OnBackButtonPressed()
        {
            if (canExit)
            {
                Config.CloseApp();
            }
            else
            {
                canExit = true;
                Config.ShowToast("Press again to close the application.", false);
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(2000);
                    canExit = false;
                });
            }
            // Returning true consumes the back press, so the page is never popped from here.
            return true;
        }

        #region Click Events
        async void Past_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;
            // RotationY 0 means the upcoming tab is showing; the flip to 180 marks the past tab,
            // and UpComming_Tapped checks 180 for the reverse.
            if (menuImage.RotationY == 0)
            {
                isUpCommingTab = false;
                await menuImage.RotateYTo(180);
                ShowLoading();
                // The 100 ms one-shot timer (it returns false) lets the overlay appear before
                // filtering runs; isClicked is released right after the flip, before this
                // filtering is done.
                Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
                {
                    setSortedList("past");
                    return false;
                });
               
            }
            isClicked = false;
        }

        /// <summary>
        /// Filters the cached list by exact status text and rebinds it; it returns 0 when the
        /// offline label is showing and 1 otherwise, and callers ignore the value.
        /// </summary>
        async Task<int> setSortedList(string filter)
        {
            if (lblNotFound2.IsVisible)
            {
                HideLoading();
                return 0;
            }
            if (AllEventList != null)
            {
                // A new list instance is assigned here, so the ListView gets a new reference,
                // unlike the in-place refill in getEventList.
                ShortedEventList = new List<EventModal.Data>();
                var query = from o in AllEventList where o.current_status == filter select o;
                ShortedEventList.AddRange(query);
                if (ShortedEventList.Count < 1)
                {
                    lblNotFound.IsVisible = true;
                }
                else
                {
                    lblNotFound.IsVisible = false;
                }
                lstUpComning.ItemsSource = null;
                lstUpComning.ItemsSource = ShortedEventList;
            }
            HideLoading();
            return 1;
        }

        private async void UpComming_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;
            if (menuImage.RotationY == 180)
            {
                isUpCommingTab = true;
                await menuImage.RotateYTo(0);
                ShowLoading();
                Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
                {
                    setSortedList("Upcoming");
                    return false;
                });
                
            }
            isClicked = false;
        }
        
        private async void lstUpComning_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            var mi = ((ListView)sender);
            // Clearing the selection lets the same row be tapped again; the event this raises
            // carries a null item, which the null check below turns away.
            if (mi.SelectedItem != null)
            {
                mi.SelectedItem = null;
            }
            isClicked = true;
            var item = e.SelectedItem as EventModal.Data;
            if (item == null)
            {
                isClicked = false;
                return;
            }
            // isClicked stays set until the push finishes, and is then reset on the main thread,
            // so a double tap cannot open two detail pages.
            await Navigation.PushAsync(new EventDetails(item.event_id.ToString())).ContinueWith(
                t =>
                   Device.BeginInvokeOnMainThread(() =>
                      isClicked = false
                   )
            );
        }

        private void lstUpComning_Refreshing(object sender, EventArgs e)
        {
            // Fetches again even when a list is cached, unlike OnAppearing.
            getEventList();
        }

        private async void Menu_Tapped(object sender, EventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;
            await Config.AnimateControl(sender as Image);
            // menuClick is a public field assigned from outside this page; the tap animation
            // finishes before it is called.
            menuClick.onMenuClicked();
            isClicked = false;
        }
    }
    #endregion
}

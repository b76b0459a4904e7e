/*
 * Runs a master-detail shell whose menu list swaps the detail page between event, contact, about
 * and profile screens, or offers logout. The constructor hooks the menu list's selection event and
 * registers itself with the XAML-declared eventPage, so that page's menu button can open the
 * drawer through onMenuClicked. ListView_ItemSelected guards against re-entry with isClicked,
 * checks connectivity, builds the chosen page after a short timer and recolors menu entries.
 * selItem tracks the highlighted entry and eventsPage the current events page. setEventPage
 * returns the detail to a fresh events page and highlights the first menu entry.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telrenex.Configuration;
using Telrenex.Helper;
using Telrenex.Interfaces;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuMasterPage : MasterDetailPage,MenuInterface
    {
        /// <summary>
        /// Null until the first navigation, and null is read as the first list entry being current:
        /// index 0 is recolored and Events taps are ignored.
        /// </summary>
        MenuMasterPageMenuItem selItem;
        /// <summary>
        /// True while a selection is handled; every exit path clears it, some only inside the alert
        /// or timer callback, so taps arriving meanwhile are dropped.
        /// </summary>
        private bool isClicked = false;
        private Events eventsPage;
        public MenuMasterPage()
        {
            try
            {

                InitializeComponent();
                MasterPage.ListView.ItemSelected += ListView_ItemSelected;
                eventPage.menuClick = this;

            }
            catch (Exception)
            {
            }

        }

        protected override async void OnAppearing()
        {
            // Captures the XAML events page so realeaseItems can reach it when the user first
            // navigates away, before any menu-built page replaces it.
            eventsPage = eventPage;
        }


        //for menu click
        public void onMenuClicked()
        {
            IsPresented = true;
        }

   
        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (isClicked)
            {
                return;
            }
            isClicked = true;
            var lstvw = sender as ListView;
            var item = e.SelectedItem as MenuMasterPageMenuItem;
            // Clearing the selection lets the same entry be tapped again later; any nested
            // selection event this raises returns at the isClicked guard.
            lstvw.SelectedItem = null;

            if (item == null)
            {
                isClicked = false;
                return;
            }
            // The EventDetails entry acts as logout, so it skips the connectivity check.
            if (item.TargetType != typeof(EventDetails))
            {
                if (!Config.isInternetConnectedCheck())
                {
                    IsPresented = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert("Telrenex", "No Internet Connection! Please try again", "OK");
                        isClicked = false;
                        return;
                    });
                    return;
                }
            }
            // Tapping the current entry, or Events while the initial events page is still shown,
            // only closes the drawer.
            if ((selItem == null && item.TargetType == typeof(Events)) || (selItem == item))
            {
                IsPresented = false;
                isClicked = false;
                return;
            }
            if (item.TargetType == typeof(EventDetails))
            {
                IsPresented = false;
                if(await DisplayAlert("Telrenex", "Are you sure you want to logout?","Yes","No"))
                {
                    Settings.isLoggedIn = false;
                    var lpg = new LoginPage();
                    Application.Current.MainPage = lpg;
                }
                isClicked = false;
                return;
            }
            // The page is built 800 ms later while the drawer closes; returning false makes the
            // timer fire once, and isClicked stays true until then.
            Device.StartTimer(TimeSpan.FromMilliseconds(800), () =>
            {
                if (item.TargetType == typeof(Events))
                {
                    Events newPage = (Events)Activator.CreateInstance(item.TargetType);
                    newPage.menuClick = this;
                    eventsPage = newPage;
                    Detail = new NavigationPage(newPage);
                }
                else if (item.TargetType == typeof(Contacts))
                {
                    Contacts contctPage = (Contacts)Activator.CreateInstance(item.TargetType);
                    contctPage.menuClick = this;
                    Detail = new NavigationPage(contctPage);

                }
                else if(item.TargetType == typeof(AboutUs))
                {
                    AboutUs aboutus = (AboutUs)Activator.CreateInstance(item.TargetType);
                    aboutus.menuClick = this;
                    Detail = new NavigationPage(aboutus);
                }
                else if(item.TargetType == typeof(Profile))
                {
                    Profile profilePage = (Profile)Activator.CreateInstance(item.TargetType);
                    profilePage.menuClick = this;
                    Detail = new NavigationPage(profilePage);
                }
                isClicked = false;
                return false;
            });
            item.textColor = Color.FromHex("#FFFFFF");
            IsPresented = false;
            // Resets the previously highlighted entry to the unselected color.
            if (selItem != null)
                selItem.textColor = Color.FromHex("#63687B");
            else
            {
                var menuPage = lstvw.ItemsSource as ObservableCollection<MenuMasterPageMenuItem>; selItem = menuPage[0];
                selItem.textColor = Color.FromHex("#63687B");
            }
            // Leaving an events page releases its items.
            if (selItem.TargetType == typeof(Events))
                eventsPage.realeaseItems();
            selItem = item;
            MasterPage.ListView.SelectedItem = null;
        }

        public void setEventPage()
        {
            Events eventPage = new Events();
            eventPage.menuClick = this;
            eventsPage = eventPage;
            Detail = new NavigationPage(eventPage);
            // selItem is dereferenced unguarded here, so it must already be set.
            selItem.textColor = Color.FromHex("#63687B");
            var menu = MasterPage.ListView.ItemsSource as ObservableCollection<MenuMasterPageMenuItem>;
            selItem = menu[0];
            selItem.textColor = Color.FromHex("#FFFFFF");
        }
    }
}

/*
 * Picks the first page from stored login settings. Without a login it shows the login page; with a
 * login but a user id of "0" or empty, it clears the stored user fields and shows the login page;
 * otherwise it opens the menu master page.
 */
using Telrenex.Helper;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex
{
    public partial class App : Application
    {
        public App()
        {
            try
            {
                InitializeComponent();

                if (!Settings.isLoggedIn)
                {
                    MainPage = new NavigationPage(new Telrenex.Views.LoginPage());
                }
				else if (Settings.userId == "0" || string.IsNullOrEmpty(Settings.userId))
                {
                    // A logged-in flag with no usable id is treated as logged out, so the next
                    // launch also takes the first branch.
                    Settings.isLoggedIn = false;
                    Settings.userId = string.Empty;
                    Settings.user_nicename = string.Empty;
                    Settings.userEmail = string.Empty;

                    MainPage = new NavigationPage(new Telrenex.Views.LoginPage());
                }
                else
                {
                    // Only reached with a non-empty id other than "0".
                    MainPage = new Views.MenuMasterPage();
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}

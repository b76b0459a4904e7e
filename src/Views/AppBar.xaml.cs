/*
 * Header bar view that shows a title and one icon; tapping the icon animates it, then either pops
 * the current page or, on a home bar, calls the listener stored in menuClick.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telrenex.Interfaces;

using Telrenex.Configuration;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppBar: ContentView
    {
        string title;
        bool isHome;
        /// <summary>
        /// Set while a tap is being handled so that taps during the animation or navigation are
        /// ignored.
        /// </summary>
        bool isClicked = false;

        /// <summary>
        /// Must be assigned before a home bar is tapped.
        /// </summary>
        public MenuInterface menuClick;

        public AppBar(string title,bool isHome)
        {
            InitializeComponent();

            this.title = title;
            this.isHome = isHome;

            lblTitle.Text = title;
            img.Source = isHome ? "menu" : "back_nav";
        }

        async void Menu_Tapped(System.Object sender, System.EventArgs e)
        {
            if (isClicked)
                return;
                isClicked = true;
            
            await Config.AnimateControl(sender as View);

            if (!isHome){
                await this.Navigation.PopAsync(true);
            } else {
                menuClick.onMenuClicked();
            }
            // Cleared only after the awaits finish, so the icon is tappable again.
            isClicked = false;
        }

    }
}

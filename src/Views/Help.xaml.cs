/*
 * A Xamarin.Forms page that builds its layout from compiled XAML and offers a loading state that
 * shows or hides a popup and a dimming overlay together, so the background is dimmed only while
 * the popup is visible.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Help : ContentPage
    {
        public Telrenex.Interfaces.MenuInterface menuClick = null;
        private bool canExit = false;
        bool isClicked = false;
        public Help()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
            }
        }

        protected override void OnAppearing()
        {
        }

        async void getAboutData()
        {

        }

        private void ShowLoading()
        {
            // These elements are fields filled in by InitializeComponent, so they are only set
            // once the constructor has run it.
            loadingPopup.IsVisible = true;
            DimBackground.IsVisible = true;
        }

        private void HideLoading()
        {
            loadingPopup.IsVisible = false;
            DimBackground.IsVisible = false;
        }
    }
}

/*
 * A popup view that hides itself on close taps and passes forgot-password submission, from the
 * submit image or the entry's Completed event, to a host-supplied callback.
 */
namespace Telrenex.Views {
    using Xamarin.Forms;
    using System;
    using Xamarin.Forms.Xaml;
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ForgotPopup : global::Xamarin.Forms.ContentView {

        public CustomControls.CustomEntry entUser;

        private Telrenex.Interfaces.ClickInterface tapped;

        public Models.LoginModel result;

        public ForgotPopup() {
            this.InitializeComponent();
            entUser = this.entUser2;

            // Pressing return in the entry submits just as tapping the submit image does.
            entUser.Completed += (sender, e) => { tapped.FogetPwdClick(); };
        }

        /// <summary>
        /// Must be called before the user can submit, since both submit paths invoke the stored
        /// callback.
        /// </summary>
        public void InitCallback(Telrenex.Interfaces.ClickInterface tapped)
        {
            this.tapped = tapped;
        }

        void hidePopup_Tapped(object sender, System.EventArgs e)
        {
            hidePanel();
        }

        async void Submit_Tapped(object sender, System.EventArgs e)
        {
            await Configuration.Config.AnimateControl(sender as Image);

            tapped.FogetPwdClick();
        }

        async void lblClose_Tapped(object sender, System.EventArgs e) {
            await Configuration.Config.AnimateControl(sender as Label);
            hidePanel();
        }

        /// <summary>
        /// Clears the entry as well as hiding it, so the field starts empty the next time the popup
        /// is shown.
        /// </summary>
        void hidePanel()
        {
            this.IsVisible = false;
            entUser.Text = "";
        }
    }
}

/*
 * Exposes a loading overlay's label text, font, colors, frame background and spinner color as
 * properties that read and write straight through to the named elements in the view's XAML, so
 * callers can style it without touching the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopUp : ContentView
    {
        public LoadingPopUp()
        {
            // Creates the named elements that the properties below forward to, so those properties
            // only work once this has run.
            InitializeComponent();
        }

        /// <summary>
        /// These are plain properties rather than bindable ones, so XAML bindings cannot target
        /// them, and each value is stored only on the control underneath.
        /// </summary>
        public string LoadingText
        {
            get => LoadingLabel.Text;
            set => LoadingLabel.Text = value;
        }

        public Color LoadingTextColor
        {
            get => LoadingLabel.TextColor;
            set => LoadingLabel.TextColor = value;
        }

        public Color LoadingBackGroundColor
        {
            get => LoadingFrame.BackgroundColor;
            set => LoadingFrame.BackgroundColor = value;
        }

        public double LoadingFontSize
        {
            get => LoadingLabel.FontSize;
            set => LoadingLabel.FontSize = value;
        }

        public string LoadingFontFamily
        {
            get => LoadingLabel.FontFamily;
            set => LoadingLabel.FontFamily = value;
        }

        public Color ActivityIndicatorColor
        {
            get => ActivityIndicator.Color;
            set => ActivityIndicator.Color = value;
        }
    }
}

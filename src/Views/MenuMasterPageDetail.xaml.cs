/*
 * Code-behind for a XAML content page whose constructor only loads its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telrenex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuMasterPageDetail : ContentPage
    {
        public MenuMasterPageDetail()
        {
            // Named XAML elements stay unset until this runs.
            InitializeComponent();
        }
    }
}

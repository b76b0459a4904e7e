using Xamarin.Forms;

namespace Telrenex.CustomControls
{
    public class CustomPicker : Picker
    {
        /// <summary>
        /// The drop-down arrow's image name.
        /// </summary>
        public string Image { get; set; }
    }
}

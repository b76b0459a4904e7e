// Stand-in for FFImageLoading.Forms (Xamarin.FFImageLoading.Forms), which no registry here
// serves: an Image with the two properties the app's XAML sets.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public ImageSource LoadingPlaceholder { get; set; }

        public bool DownsampleToViewSize { get; set; }
    }
}

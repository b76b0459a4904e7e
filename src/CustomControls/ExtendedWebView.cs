/*
 * Declares a distinct WebView type that adds no members of its own.
 */
using Xamarin.Forms;

namespace Telrenex.CustomControls
{
    public class ExtendedWebView : WebView
    {
    }
}

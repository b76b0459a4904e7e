// Stand-in for Plugin.HtmlLabel (Xam.Plugin.HtmlLabel), which no registry here serves: a Label
// that shows its text as HTML, through Xamarin.Forms' own TextType.Html.
using Xamarin.Forms;

namespace Plugin.HtmlLabel
{
    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
            TextType = TextType.Html;
        }
    }
}

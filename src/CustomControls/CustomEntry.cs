/*
 * Declares a distinct Entry type that adds no members of its own.
 */
using Xamarin.Forms;

namespace Telrenex.CustomControls
{
    public class CustomEntry : Entry
    {
    }
}

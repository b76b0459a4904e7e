/*
 * Declares a distinct Switch type that adds no members of its own.
 */
using Xamarin.Forms;

namespace Telrenex.CustomControls
{
    public class CustomSwitch : Switch
    {
    }
}

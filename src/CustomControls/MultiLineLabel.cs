/*
 * Declares a distinct Label type that adds no members of its own.
 */
using Xamarin.Forms;

namespace Telrenex.CustomControls
{
    public class MultiLineLabel : Label
    {
    }
}

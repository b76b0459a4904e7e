/*
 * Gives a view a brief pulse by scaling it to 0.8 about a point near its centre, pausing 50 ms,
 * then scaling back to 1.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Telrenex.Helper
{
    public class Animations
    {
        public static async Task AnimateView(View view)
        {
            // Anchors at 0.48 rather than 0.5, so the shrink pulls slightly toward the top-left of
            // true centre.
            view.AnchorX = 0.48;
            view.AnchorY = 0.48;
            await view.ScaleTo(0.8, 50, Easing.Linear);
            await Task.Delay(50);
            await view.ScaleTo(1, 50, Easing.Linear);
        }
    }
}

using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Telrenex.Helper;
using Telrenex.Interfaces;
using Xamarin.Forms;

namespace Telrenex.Configuration
{
    /// <summary>
    /// Device-level helpers the pages share: tap feedback, the network check, the toast and
    /// closing the app.
    /// </summary>
    public static class Config
    {
        public static Task AnimateControl(View view)
        {
            return Animations.AnimateView(view);
        }

        public static bool isInternetConnectedCheck()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// The platform registers its IToast with the DependencyService and shows the text.
        /// </summary>
        public static void ShowToast(string message, bool isLong)
        {
            DependencyService.Get<IToast>()?.Show(message, isLong);
        }

        public static void CloseApp()
        {
            Application.Current.Quit();
        }
    }
}

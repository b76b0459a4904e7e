namespace Telrenex.Helper.ApplicationConstants
{
    public static class Constants
    {
        /// <summary>
        /// Set once the "No Internet Connection" alert has been shown, cleared when a connection
        /// is seen again.
        /// </summary>
        public static bool isOffline;
    }
}

/*
 * Keeps the signed-in flag and the user's id, display name, access token and email in the
 * platform's persistent key-value store through the Settings plugin. Each public property reads
 * its key on every get and writes it on every set, and this class caches nothing. A key that was
 * never stored reads as false for the flag and as an empty string for the text values.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Telrenex.Helper
{
    public static class Settings
    {
        /// <summary>
        /// Fetched again from CrossSettings on every access instead of being kept in a field.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }
        /// <summary>
        /// Values are saved under this exact key name, so changing it leaves the old value unread
        /// and isLoggedIn falls back to false.
        /// </summary>
        const string isLoggedInKey = "vdrff5";
        static readonly bool isLoggedInDefault = false;

        /// <summary>
        /// Login state is only a stored boolean; nothing here ties it to accessToken or userId, so
        /// callers must set and clear them together.
        /// </summary>
        public static bool isLoggedIn
        {
            get
            {
                return AppSettings.GetValueOrDefault(isLoggedInKey, isLoggedInDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(isLoggedInKey, value);
            }
        }

        const string userIdKey = "user_Id";
        static readonly string userIdDefault = string.Empty;

        /// <summary>
        /// The id is stored as text, while LoginModel.Data.user_id is an int and must be converted
        /// before it is saved here.
        /// </summary>
        public static string userId
        {
            get
            {
                return AppSettings.GetValueOrDefault(userIdKey, userIdDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(userIdKey, value);
            }
        }

        const string user_nicenameKey = "user_nicename";
        static readonly string user_nicenameDefault = "";

        public static string user_nicename
        {
            get
            {
                return AppSettings.GetValueOrDefault(user_nicenameKey, user_nicenameDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(user_nicenameKey, value);
            }
        }

        const string accessTokenKey = "token";
        static readonly string accessTokenDefault = "";

        /// <summary>
        /// Stored under the key "token". It reads as "" until a value is set, and setting "" gives
        /// the same result as never having set it.
        /// </summary>
        public static string accessToken
        {
            get
            {
                return AppSettings.GetValueOrDefault(accessTokenKey, accessTokenDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(accessTokenKey, value);
            }
        }

        const string userEmailKey = "userEmail";
        static readonly string userEmailDefault = string.Empty;

        public static string userEmail
        {
            get
            {
                return AppSettings.GetValueOrDefault(userEmailKey, userEmailDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(userEmailKey, value);
            }
        }


    }
}

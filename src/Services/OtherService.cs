/*
 * Fetches two content pages and the user profile. The two page requests share the action
 * "telrenex_page" and differ only in the fixed post_id they send and the reply type they read. The
 * profile request sends the action alone.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telrenex.Helper;
using Telrenex.Models;

namespace Telrenex.Services
{
    class OtherService
    {
        public static Task<AboutUsModal> GetAboutUsData()
        {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "telrenex_page"));
            // The page is picked only by this fixed id, so a different page needs a different id
            // here.
            postData.Add(new KeyValuePair<string, string>("post_id", "236"));
            return WebUtil.PostAsync<AboutUsModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);
        }

        public static Task<ContactModal> GetContactData()
        {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "telrenex_page"));
            postData.Add(new KeyValuePair<string, string>("post_id", "38"));
            return WebUtil.PostAsync<ContactModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);
        }

        /// <summary>
        /// No user id or token is added, so the post carries only the action pair.
        /// </summary>
        public static Task<ProfileModal> GetProfileData()
        {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "profile_info"));
            return WebUtil.PostAsync<ProfileModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);
        }

    }
}

/*
 * Sends the sign-in and password-reset requests. Both post key-value pairs to the shared endpoint
 * through WebUtil.PostAsync and read the reply as LoginModel. A reset reply is therefore checked
 * through the same status, message and status_code fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telrenex.Helper;
using Telrenex.Models;

namespace Telrenex.Services
{
    public class GetLogin
    {
        public static Task<LoginModel> GetLoginData(string email, string password)
        {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "user_login"));
            // The email argument is sent under the key "username".
            postData.Add(new KeyValuePair<string, string>("username", email));
            postData.Add(new KeyValuePair<string, string>("password", password));
            // The task is returned unawaited. Storing the token and user fields in Settings is
            // left to the caller.
            return WebUtil.PostAsync<LoginModel>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);
        }

        public static Task<LoginModel> GetForgotData(string email)
        {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "forget_password"));
            // Here the email is sent under "user_login" instead.
            postData.Add(new KeyValuePair<string, string>("user_login", email));
            return WebUtil.PostAsync<LoginModel>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);
        }
    }
}

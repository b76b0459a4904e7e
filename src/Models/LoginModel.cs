/*
 * Reply to GetLoginData and GetForgotData: status fields, a token, and the user's account fields
 * and role names under data.
 */
using System.Collections.Generic;

namespace Telrenex.Models
{
    public class LoginModel
    {
        public bool status { get; set; }
        public string message { get; set; }
        /// <summary>
        /// The token sits at the top level beside data, not inside it.
        /// </summary>
        public string token { get; set; }
        public int status_code { get; set; }

        public Data data { get; set; }

        public class Data
        {
            public string user_login { get; set; }
            /// <summary>
            /// An int here, while Settings.userId stores text.
            /// </summary>
            public int user_id { get; set; }
            public string user_nicename { get; set; }
            public string user_email { get; set; }
            public string user_registered { get; set; }
            public List<string> roles { get; set; }
        }

    }
}

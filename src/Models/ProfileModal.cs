/*
 * Reply to GetProfileData. Its account type Data is declared directly in the namespace, not
 * nested, so the plain name Telrenex.Models.Data means this class and not the nested Data types of
 * the other replies.
 */
using System.Collections.Generic;

namespace Telrenex.Models
{
    class ProfileModal
    {
        public bool status { get; set; }
        public int status_code { get; set; }
        public string message { get; set; }
        public Data data { get; set; }
    }
    public class Data
    {
        public string user_login { get; set; }
        public int user_id { get; set; }
        public string user_nicename { get; set; }
        public string user_email { get; set; }
        public string user_registered { get; set; }
        public List<string> roles { get; set; }
    }
}

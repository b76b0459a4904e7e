/*
 * Same layout as AboutUsModal; GetContactData reads its page reply into it, with heading, image
 * and content under data.
 */
namespace Telrenex.Models
{
    class ContactModal
    {
        public bool status { get; set; }
        public string message { get; set; }
        public int status_code { get; set; }
        public Data data { get; set; }

        public class Data
        {
            public string heading { get; set; }
            public string image { get; set; }
            public string content { get; set; }
        }
    }
}

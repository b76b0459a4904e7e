/*
 * Shape of the reply that GetAboutUsData reads: status fields plus a page heading, image reference
 * and content under data.
 */
namespace Telrenex.Models
{
    class AboutUsModal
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

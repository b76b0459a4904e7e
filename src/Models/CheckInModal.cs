/*
 * Shape of the reply from both CheckInService requests: status fields plus a list of attendee
 * rows, each holding name, ticket code, ticket type and order.
 */
using System.Collections.Generic;

namespace Telrenex.Models
{
    class CheckInModal
    {
        public bool status { get; set; }
        public string message { get; set; }
        public int status_code { get; set; }
        public List<Data> data { get; set; }


        public class Data
        {
            public string attendee_name { get; set; }
            public string ticket_code { get; set; }
            public string ticket_type { get; set; }
            public string order { get; set; }
        }


    }
}

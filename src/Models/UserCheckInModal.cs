/*
 * Same layout as CheckInModal, with its own nested Data type: status fields plus a list of
 * attendee rows holding name, ticket code, ticket type and order.
 */
using System.Collections.Generic;

namespace Telrenex.Models
{
    class UserCheckInModal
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

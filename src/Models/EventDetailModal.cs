/*
 * Reply to GetEventDetailsData, with one event's fields under data. Unlike EventModal.Data,
 * event_id here is a string. This type adds description and sales but has none of the computed
 * display properties.
 */
namespace Telrenex.Models
{
    class EventDetailModal
    {
        public bool status { get; set; }
        public string message { get; set; }
        public int status_code { get; set; }
        public Data data { get; set; }
        public class Data
        {
            public string event_id { get; set; }
            public string image { get; set; }
            public string event_type { get; set; }
            public string start_date { get; set; }
            public string end_date { get; set; }
            public string event_name { get; set; }
            public string start_time { get; set; }

            public string end_time { get; set; }
            public string event_location { get; set; }
            public string price { get; set; }
            /// <summary>
            /// Attendee and ticket counts arrive as numbers, while price and sales are kept as the
            /// text received.
            /// </summary>
            public int attendees { get; set; }
            public int total_ticket_qty { get; set; }
            public string current_status { get; set; }
            public string event_status { get; set; }
            public string description { get; set; }
            public string sales { get; set; }
        }

    }
}

/*
 * Reply to GetEventList: a list of events, each with raw fields from the server plus read-only
 * properties that join those fields into display strings.
 */
using System;
using System.Collections.Generic;

namespace Telrenex.Models
{
    class EventModal
    {
        public bool status { get; set; }
        public List<Data> data { get; set; }
        public string message { get; set; }
        public int status_code { get; set; }

        public class Data
        {
            public int event_id { get; set; }
            public string image { get; set; }
            public string event_type { get; set; }
            public string start_date { get; set; }
            public string end_date { get; set; }
            public string event_name { get; set; }
            public string start_time { get; set; }

            public string end_time { get; set; }
            public string event_location { get; set; }
            public string price { get; set; }
            public int attendees { get; set; }
            public int total_ticket_qty { get; set; }
            public string current_status { get; set; }
            public string event_status { get; set; }
            /// <summary>
            /// A start_date S and end_date E give "S - E". A null side becomes empty, leaving a
            /// bare dash on that side.
            /// </summary>
            public string dateRange => start_date + " - " + end_date;
            /// <summary>
            /// Recomputed on every read. An image of "pic.jpg" read at second 7 gives
            /// "pic.jpg?dt=7", so the URL changes as the clock second changes.
            /// </summary>
            public string Img => image + "?dt=" + DateTime.Now.Second.ToString();
            /// <summary>
            /// With total_ticket_qty 50 this gives "/50".
            /// </summary>
            public string ticketRange => "/" + total_ticket_qty;
            public string timeRange => start_time + " - " + end_time;
            /// <summary>
            /// No computed property here sets this value, so it stays 0 unless assigned.
            /// </summary>
            public int imgHeight { get; set; }
        }
    }


}

/*
 * Reply to GetOrderDetailsData, with one order's summary under data plus lists of ticket lines and
 * attendee entries. Ticket lines carry a computed quantity label. Amounts and counts such as total
 * and no_tickets stay as text.
 */
using System.Collections.Generic;

namespace Telrenex.Models
{
    class OrderDetailModal
    {
        public bool status { get; set; }
        public string message { get; set; }
        public int status_code { get; set; }
        public Data data { get; set; }

        public class Ticket
        {
            public string ticket_name { get; set; }
            public int quantity { get; set; }
            /// <summary>
            /// Recomputed on each read; a quantity of 3 gives "x3".
            /// </summary>
            public string quantity2 => "x" + quantity;
            public string sub_total { get; set; }
        }
        public class AttendeeData
        {
            public string attendee_email { get; set; }
            public int qantity { get; set; }
        }

        public class Data
        {
            /// <summary>
            /// A string here, while OrderListModal.Data.order_id is an int, so the same order's id
            /// arrives in two types.
            /// </summary>
            public string order_id { get; set; }
            public string order_title { get; set; }
            public string buyer_name { get; set; }
            public string order_date { get; set; }
            public string payment_by { get; set; }
            public string email { get; set; }
            /// <summary>
            /// Text here, while OrderListModal.Data.tickets is an int.
            /// </summary>
            public string no_tickets { get; set; }
            public string order_status { get; set; }
            public List<Ticket> tickets { get; set; }
            public string total { get; set; }
            public List<AttendeeData> attendee_data { get; set; }
        }

    }
}

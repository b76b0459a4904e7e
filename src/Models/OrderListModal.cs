/*
 * Reply to GetOrderList: a list of orders, each with raw fields plus a heading and a status icon
 * name derived from them.
 */
using System;
using System.Collections.Generic;

namespace Telrenex.Models
{
    class OrderListModal
    {
        public bool status { get; set; }
        public string message { get; set; }
        public int status_code { get; set; }
        public List<Data> data { get; set; }
        public class Data
        {
            public int order_id { get; set; }
            public string order_title { get; set; }
            public string buyer_name { get; set; }
            public string order_date { get; set; }
            public string payment_by { get; set; }
            public string email { get; set; }
            public int tickets { get; set; }
            public string order_status { get; set; }
            /// <summary>
            /// An order_title of "Gala" with order_id 12 gives "#Gala - 12".
            /// </summary>
            public string title => "#" + order_title + " - " + order_id;
            public string status_img {
                get {
                    // Equals is called on order_status, so it must be set before this getter runs.
                    // The match is exact and case-sensitive, so any other text gives the cancel
                    // icon.
                    if (order_status.Equals("Order paid"))
                    {
                        return "order_tick";
                    }
                    else
                    {
                        return "order_cancel";
                    }
                }
            }
        }
    }
}

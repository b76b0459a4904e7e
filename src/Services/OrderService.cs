/*
 * Wraps the order requests: an event's order list, one order's details, and a change to an order's
 * status. Each method posts an action name with the user, event and, where needed, order ids
 * through WebUtil.PostAsync and returns the task unawaited. The list and detail replies use
 * different types, so order_id arrives as an int in the list but as a string in the details.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telrenex.Helper;
using Telrenex.Models;

namespace Telrenex.Services
{
    class OrderService
    {
        /// <summary>
        /// Parameter order here is event_id then userId.
        /// </summary>
        public static Task<OrderListModal> GetOrderList(string event_id, string userId)
        {

            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "order_list"));
            postData.Add(new KeyValuePair<string, string>("user_id", userId));
            postData.Add(new KeyValuePair<string, string>("event_id", event_id));
            return WebUtil.PostAsync<OrderListModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);

        }

        /// <summary>
        /// Parameter order here is order_id, event_id, user_id, which differs from GetOrderList.
        /// Callers must pass the ids in this method's order.
        /// </summary>
        public static Task<OrderDetailModal> GetOrderDetailsData(string order_id, string event_id, string user_id)
        {

            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "order_details"));
            postData.Add(new KeyValuePair<string, string>("order_id", order_id));
            postData.Add(new KeyValuePair<string, string>("user_id", user_id));
            postData.Add(new KeyValuePair<string, string>("event_id", event_id));
            return WebUtil.PostAsync<OrderDetailModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);

        }
        /// <summary>
        /// status is posted as given with the action "order_status". The reply holds only the
        /// success flag, code and message, so the order's new state is not returned, and showing it
        /// needs another call such as GetOrderDetailsData.
        /// </summary>
        public static Task<ConfirmModal> ConfirmCancelOrder(string order_id, string event_id, string user_id, string status)
        {

            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "order_status"));
            postData.Add(new KeyValuePair<string, string>("order_id", order_id));
            postData.Add(new KeyValuePair<string, string>("user_id", user_id));
            postData.Add(new KeyValuePair<string, string>("event_id", event_id));
            postData.Add(new KeyValuePair<string, string>("status", status));

            return WebUtil.PostAsync<ConfirmModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);

        }
    }
}

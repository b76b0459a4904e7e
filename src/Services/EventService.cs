/*
 * Wraps four event requests: the user's event list, one event's details, the event's attendee
 * list, and a check-in or check-out for one attendee. Each method builds its own action and
 * parameter pairs and passes them with the endpoint URL to WebUtil.PostAsync, returning that task
 * for the caller to await. The attendee list and the toggle reply are read into the nested types
 * of EventAttendeeList.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telrenex.Helper;
using Telrenex.Models;

namespace Telrenex.Services
{
    class EventService
    {
        /// <summary>
        /// Sends only the action and the user id. The reply's events carry int ids, which must
        /// become strings for the other methods here.
        /// </summary>
        public static Task<EventModal> GetEventList(string userId)
        {
            
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "events"));
            postData.Add(new KeyValuePair<string, string>("user_id", userId));
            return WebUtil.PostAsync<EventModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt="+DateTime.Now.Second);

        }

        /// <summary>
        /// event_id is sent as a string and comes back as a string in EventDetailModal.Data.
        /// </summary>
        public static Task<EventDetailModal> GetEventDetailsData(string event_id, string user_id)
        {

            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "event_details"));
            postData.Add(new KeyValuePair<string, string>("user_id", user_id));
            postData.Add(new KeyValuePair<string, string>("event_id", event_id));
            return WebUtil.PostAsync<EventDetailModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);

        }

        /// <summary>
        /// Posts the action and event_id. The reply's attendee rows become AttendeeDetail objects
        /// inside an ObservableCollection.
        /// </summary>
        public static Task<EventAttendeeList> GetEventAttendee(string event_id, string user_id)
        {

            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "new_checkin_list"));
            postData.Add(new KeyValuePair<string, string>("event_id", event_id));
            return WebUtil.PostAsync<EventAttendeeList>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);

        }

        /// <summary>
        /// ischeckin picks the action, sending "new_checkin" when true and "new_checkout" when
        /// false. event_id and attendee_id are sent in both cases, with attendee_id as text even
        /// though AttendeeDetail holds it as an int.
        /// </summary>
        public static Task<EventAttendeeList.CheckInStatusModal> UpdateCheckinStatus(string event_id,string attendee_id,bool ischeckin)
        {

            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", ischeckin ? "new_checkin" : "new_checkout"));
            postData.Add(new KeyValuePair<string, string>("event_id", event_id));
            postData.Add(new KeyValuePair<string, string>("attendee_id", attendee_id));
            return WebUtil.PostAsync<EventAttendeeList.CheckInStatusModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);

        }

    }
}

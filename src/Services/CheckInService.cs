/*
 * Builds key-value pairs for the check-in requests and returns the reply task from
 * WebUtil.PostAsync without awaiting it. Both methods post to the same endpoint, tell their
 * requests apart only by the action value, and read the reply as CheckInModal. Each URL ends in
 * ?dt= followed by the current clock second.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telrenex.Helper;
using Telrenex.Models;

namespace Telrenex.Services
{
    class CheckInService
    {
        /// <summary>
        /// Asks for one event's attendee list as seen by one user. event_id and userId are sent as
        /// given, without any checks.
        /// </summary>
        public static Task<CheckInModal> GetCheckInData(string event_id,string userId)
        {

            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "checkin_attendee_list"));
            postData.Add(new KeyValuePair<string, string>("user_id", userId));
            postData.Add(new KeyValuePair<string, string>("event_id", event_id));
            // DateTime.Now.Second runs from 0 to 59, so calls made exactly one minute apart build
            // the same URL, for example both ending in ?dt=5.
            return WebUtil.PostAsync<CheckInModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);

        }
        /// <summary>
        /// Sends the "checkin" action with a ticket code. The reply is read with the same shape as
        /// the attendee list.
        /// </summary>
        public static Task<CheckInModal> CheckInUser(string event_id, string userId,string ticket_code)
        {

            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("action", "checkin"));
            postData.Add(new KeyValuePair<string, string>("user_id", userId));
            postData.Add(new KeyValuePair<string, string>("event_id", event_id));
            postData.Add(new KeyValuePair<string, string>("ticket_code", ticket_code));
            return WebUtil.PostAsync<CheckInModal>(postData, "https://telrenex.example/webservices/telrenex-services.php?dt=" + DateTime.Now.Second);

        }
    }
}

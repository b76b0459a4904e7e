/*
 * Describes an event's attendee list and the reply to a check-in or check-out toggle.
 * GetEventAttendee fills EventAttendeeList, and its Data and AttendeeDetail raise PropertyChanged
 * so bound views refresh when the count or an attendee's state changes on the existing objects.
 * UpdateCheckinStatus returns CheckInStatusModal, whose entries carry the same two values that
 * AttendeeDetail exposes as settable. In AttendeeDetail the icon name, button text and toggle
 * state are all computed from the single checkin_status field.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Telrenex.Models
{
    public class EventAttendeeList
    {
        public bool status { get; set; }
        public int status_code { get; set; }
        public string message { get; set; }
        public Data data { get; set; }

        public class Data:INotifyPropertyChanged
        {
            /// <summary>
            /// Setting the count raises PropertyChanged, so a bound label updates when the count is
            /// changed on this object.
            /// </summary>
            public int checkin_count { get { return checkin_countvar; } set { checkin_countvar = value; OnPropertyChanged("checkin_count"); } }

            /// <summary>
            /// Item additions and removals are reported by the collection itself, but assigning a
            /// new collection raises no event.
            /// </summary>
            public ObservableCollection<AttendeeDetail> attendee_details { get; set; }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// CallerMemberName fills the name only when none is passed. The one caller in this
            /// class passes "checkin_count" explicitly.
            /// </summary>
            private void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            private int checkin_countvar;
        }

        public class AttendeeDetail:INotifyPropertyChanged
        {
            /// <summary>
            /// These are backing fields for date_checked and checkin_status. The derived properties
            /// read strcheckin_status directly.
            /// </summary>
            private string checkin_date;
            private bool strcheckin_status;

            public string attendee_name { get; set; }
            public int attendee_id { get; set; }
            public string ticket_type { get; set; }
            public string ticket_code { get; set; }

            public string order { get; set; }
            public string date_checked { get {
                    return checkin_date;
                } set {
                    checkin_date = value;
                    OnPropertyChanged("date_checked");
                } }

            public bool checkin_status { get {
                    return strcheckin_status;

                } set {
                    // Besides its own name, the setter announces status_img, checkText and
                    // Istoggle. Those have no setters and are computed from this field, so without
                    // these calls a bound view would keep the old icon, text and toggle. All four
                    // events fire on every set, even when the value is unchanged.
                    strcheckin_status = value;
                    OnPropertyChanged("checkin_status");
                    OnPropertyChanged("status_img");
                    OnPropertyChanged("checkText");
                    OnPropertyChanged("Istoggle");
                }
            }
            /// <summary>
            /// false maps to "order_cancel" and true to "order_tick". These are the same icon names
            /// that OrderListModal uses.
            /// </summary>
            public string status_img
            {
                get
                {
                    if (strcheckin_status == false)
                    {
                        return "order_cancel";
                    }
                    else
                    {
                        return "order_tick";
                    }

                }
            }
            /// <summary>
            /// Names the next action: an attendee who is not checked in gets "Check-In", and one
            /// who is checked in gets "Check-Out".
            /// </summary>
            public string checkText
            {
                get
                {
                    if (strcheckin_status == false)
                    {
                        return "Check-In";
                    }
                    else
                    {
                        return "Check-Out";
                    }
                }
            }

            /// <summary>
            /// Always equal to checkin_status, exposed under a separate name.
            /// </summary>
            public bool Istoggle
            {
                get
                {
                    if (strcheckin_status == false)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }

                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Reply to UpdateCheckinStatus.
        /// </summary>
        public class CheckInStatusModal
        {
            public bool status { get; set; }
            public int status_code { get; set; }
            public string message { get; set; }
            public List<CheckInStatusDate> data { get; set; }
        }

        /// <summary>
        /// One entry of that reply, holding the check time as text and the resulting state.
        /// </summary>
        public class CheckInStatusDate
        {
            public string date_checked { get; set; }
            public bool checkin_status { get; set; }
        }


    }
}

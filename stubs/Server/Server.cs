// Stand-in for the web service the app posts to (webservices/telrenex-services.php), which can't be
// had here. It answers the same form posts, picked by the field "action", with JSON in the shape of
// the app's models, working on the data in data.json, held in memory while it runs.
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace Telrenex.Server;

public class StubServer : IDisposable
{
    public class User { public int user_id { get; set; } public string user_login { get; set; } public string user_nicename { get; set; } public string user_email { get; set; } public string password { get; set; } public string user_registered { get; set; } public List<string> roles { get; set; } }
    public class Event { public int event_id { get; set; } public int user_id { get; set; } public string event_name { get; set; } public string event_type { get; set; } public string start_date { get; set; } public string end_date { get; set; } public string start_time { get; set; } public string end_time { get; set; } public string event_location { get; set; } public string price { get; set; } public int total_ticket_qty { get; set; } public string event_status { get; set; } public string image { get; set; } public string description { get; set; } }
    public class TicketLine { public string ticket_name { get; set; } public int quantity { get; set; } public decimal price { get; set; } }
    public class Order { public int order_id { get; set; } public int event_id { get; set; } public string buyer_name { get; set; } public string order_date { get; set; } public string payment_by { get; set; } public string email { get; set; } public string order_status { get; set; } public List<TicketLine> tickets { get; set; } }
    public class Attendee { public int attendee_id { get; set; } public int order_id { get; set; } public string attendee_name { get; set; } public string attendee_email { get; set; } public string ticket_type { get; set; } public string ticket_code { get; set; } public bool checkin_status { get; set; } public string date_checked { get; set; } }
    public class Page { public string post_id { get; set; } public string heading { get; set; } public string image { get; set; } public string content { get; set; } }
    public class Data { public List<User> users { get; set; } public List<Event> events { get; set; } public List<Order> orders { get; set; } public List<Attendee> attendees { get; set; } public List<Page> pages { get; set; } }

    const string Paid = "Order paid";
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, User> sessions = new Dictionary<string, User>();
    readonly object gate = new object();
    public Data Store { get; }

    public StubServer(string dataFile, int port)
    {
        Store = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile));
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
    }

    public void Start()
    {
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        });
    }

    public void Dispose() => listener.Close();

    void Handle(HttpListenerContext context)
    {
        var response = context.Response;
        int httpStatus = 404;
        object reply = new { status = false, status_code = 404, message = "Not found" };
        if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/webservices/telrenex-services.php")
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var auth = context.Request.Headers["Authorization"] ?? "";
            var token = auth.StartsWith("Bearer ") ? auth.Substring(7).Trim() : "";
            (httpStatus, reply) = Answer(HttpUtility.ParseQueryString(body), token);
        }
        var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
        response.StatusCode = httpStatus;
        response.ContentType = "application/json";
        response.KeepAlive = false;
        response.OutputStream.Write(bytes);
        response.Close();
    }

    static object Ok(object data, string message = "Success") => new { status = true, status_code = 200, message, data };
    static object Fail(string message) => new { status = false, status_code = 400, message };

    public (int, object) Answer(NameValueCollection form, string token)
    {
        lock (gate)
        {
            var action = form["action"];
            if (action == "user_login") return (200, Login(form["username"], form["password"]));
            if (action == "forget_password")
            {
                return (200, Store.users.Any(u => u.user_email.Equals(form["user_login"] ?? "", StringComparison.OrdinalIgnoreCase))
                    ? new { status = true, status_code = 200, message = "A link to reset your password has been sent to your email." }
                    : Fail("Sorry! This email is not registered."));
            }
            if (!sessions.TryGetValue(token ?? "", out var user))
                return (401, new { status = false, status_code = 401, message = "Session expired, please login again" });
            return (200, Act(action, form, user));
        }
    }

    object Login(string email, string password)
    {
        var user = Store.users.FirstOrDefault(u => u.user_email.Equals(email ?? "", StringComparison.OrdinalIgnoreCase) && u.password == password);
        if (user == null) return Fail("Invalid email or password");
        var token = Guid.NewGuid().ToString("N");
        sessions[token] = user;
        return new { status = true, status_code = 200, message = "Login successful", token, data = UserData(user) };
    }

    static object UserData(User u) => new { u.user_login, u.user_id, u.user_nicename, u.user_email, u.user_registered, u.roles };

    object Act(string action, NameValueCollection form, User user)
    {
        int.TryParse(form["event_id"], out var eventId);
        var ev = Store.events.FirstOrDefault(e => e.event_id == eventId);
        switch (action)
        {
            case "profile_info":
                return Ok(UserData(user));
            case "telrenex_page":
                var page = Store.pages.FirstOrDefault(p => p.post_id == form["post_id"]);
                return page == null ? Fail("Page not found") : Ok(new { page.heading, page.image, page.content });
            case "events":
                return Ok(Store.events.Where(e => e.user_id.ToString() == form["user_id"]).Select(e => EventData(e, false)).ToList());
        }
        if (ev == null) return Fail("Event not found");
        var orders = Store.orders.Where(o => o.event_id == ev.event_id).ToList();
        var attendees = Store.attendees.Where(a => orders.Any(o => o.order_id == a.order_id)).ToList();
        int.TryParse(form["order_id"], out var orderId);
        var order = orders.FirstOrDefault(o => o.order_id == orderId);
        int.TryParse(form["attendee_id"], out var attendeeId);
        var attendee = attendees.FirstOrDefault(a => a.attendee_id == attendeeId);
        switch (action)
        {
            case "event_details":
                return Ok(EventData(ev, true));
            case "order_list":
                return Ok(orders.Select(o => new { o.order_id, order_title = ev.event_name, o.buyer_name, o.order_date, o.payment_by, o.email, tickets = o.tickets.Sum(t => t.quantity), o.order_status }).ToList());
            case "order_details":
                if (order == null) return Fail("Order not found");
                return Ok(new
                {
                    order_id = order.order_id.ToString(), order_title = ev.event_name, order.buyer_name, order.order_date, order.payment_by, order.email,
                    no_tickets = order.tickets.Sum(t => t.quantity).ToString(), order.order_status,
                    tickets = order.tickets.Select(t => new { t.ticket_name, t.quantity, sub_total = Money(t.price * t.quantity) }).ToList(),
                    total = Money(order.tickets.Sum(t => t.price * t.quantity)),
                    attendee_data = attendees.Where(a => a.order_id == order.order_id).GroupBy(a => a.attendee_email).Select(g => new { attendee_email = g.Key, qantity = g.Count() }).ToList()
                });
            case "order_status":
                if (order == null) return Fail("Order not found");
                var status = form["status"];
                if (status != "confirm" && status != "cancelled") return Fail("Unknown order status");
                order.order_status = status == "confirm" ? Paid : "Order cancelled";
                return new { status = true, status_code = 200, message = "Order status updated" };
            case "new_checkin_list":
                return Ok(new
                {
                    checkin_count = attendees.Count(a => a.checkin_status),
                    attendee_details = attendees.Select(a => new { a.attendee_name, a.attendee_id, a.ticket_type, a.ticket_code, order = a.order_id.ToString(), a.date_checked, a.checkin_status }).ToList()
                });
            case "new_checkin":
            case "new_checkout":
                if (attendee == null) return Fail("Attendee not found");
                SetCheckIn(attendee, action == "new_checkin");
                return Ok(new[] { new { attendee.date_checked, attendee.checkin_status } });
            case "checkin_attendee_list":
                return Ok(NotCheckedIn(attendees));
            case "checkin":
                var holder = attendees.FirstOrDefault(a => a.ticket_code == form["ticket_code"]);
                if (holder == null) return Fail("Invalid ticket code");
                if (holder.checkin_status) return Fail("This ticket has already been used");
                SetCheckIn(holder, true);
                return Ok(NotCheckedIn(attendees), "User checked-In successfully");
        }
        return Fail("Unknown action");
    }

    /// <summary>Checks the attendee in, stamped with the time now, or out, with no date.</summary>
    static void SetCheckIn(Attendee attendee, bool checkedIn)
    {
        attendee.checkin_status = checkedIn;
        attendee.date_checked = checkedIn ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : "";
    }

    static object NotCheckedIn(List<Attendee> attendees)
        => attendees.Where(a => !a.checkin_status).Select(a => new { a.attendee_name, a.ticket_code, a.ticket_type, order = a.order_id.ToString() }).ToList();

    static string Money(decimal amount) => "$" + amount.ToString("0.00", CultureInfo.InvariantCulture);

    object EventData(Event e, bool details)
    {
        var paid = Store.orders.Where(o => o.event_id == e.event_id && o.order_status == Paid).ToList();
        var ended = DateTime.ParseExact(e.end_date, "yyyy-MM-dd", CultureInfo.InvariantCulture) < DateTime.Today;
        var fields = new Dictionary<string, object>
        {
            ["event_id"] = details ? e.event_id.ToString() : e.event_id,
            ["image"] = e.image, ["event_type"] = e.event_type, ["start_date"] = e.start_date, ["end_date"] = e.end_date,
            ["event_name"] = e.event_name, ["start_time"] = e.start_time, ["end_time"] = e.end_time,
            ["event_location"] = e.event_location, ["price"] = e.price,
            ["attendees"] = paid.Sum(o => o.tickets.Sum(t => t.quantity)), ["total_ticket_qty"] = e.total_ticket_qty,
            ["current_status"] = ended ? "past" : "Upcoming", ["event_status"] = e.event_status
        };
        if (details)
        {
            fields["description"] = e.description;
            fields["sales"] = Money(paid.Sum(o => o.tickets.Sum(t => t.price * t.quantity)));
        }
        return fields;
    }
}

/*
 * Runs each user job end to end through the Driver base: a test starts or signs in, acts on the
 * rendered screen by the text of an element, then checks the screen, the server's store or the
 * saved Settings. The helpers build on each other: OpenCheckInList and OpenFromMenu both begin
 * with SignIn, and CheckInCount reads the screen line right after the "Check-Ins:" label. Some
 * tests change server.Store directly and then pull to refresh, so new text on screen shows the app
 * fetched again instead of reusing what it had.
 */
using Telrenex.Helper;
using Telrenex.Views;
using Xamarin.Forms;
using Xunit;

namespace Telrenex.Tests;

/// <summary>One test a job, run as a user runs it.</summary>
public class JobTests : Driver
{
    /// <summary>
    /// Reads the check-in flag from the server's store, so the assertion checks what the app sent,
    /// not what it displays; First throws if no attendee has that id.
    /// </summary>
    bool CheckedIn(int attendeeId) => server.Store.attendees.First(a => a.attendee_id == attendeeId).checkin_status;

    /// <summary>
    /// The count is the line after the one equal to "Check-Ins:"; if no line equals that label,
    /// IndexOf gives -1 and the first screen line is returned instead.
    /// </summary>
    string CheckInCount() { var lines = Screen.Split(Environment.NewLine).ToList(); return lines[lines.IndexOf("Check-Ins:") + 1]; }

    /// <summary>
    /// Signs in, selects the event from the events list, taps its check-in icon and waits for the
    /// count label, so callers start on a loaded check-in list.
    /// </summary>
    void OpenCheckInList()
    {
        SignIn();
        Select("Harbour Jazz Night");
        Tap("image checkIn");
        See("Check-Ins:");
    }

    /// <summary>
    /// The menu icon opens the side menu, and Select taps the first list row holding the item's
    /// text.
    /// </summary>
    void OpenFromMenu(string item)
    {
        SignIn();
        Tap("image menu");
        Select(item);
    }

    [Fact]
    public void Start_shows_login_when_signed_out_events_when_signed_in_and_clears_a_zero_user()
    {
        // A fresh start with no saved session must land on the login page.
        Start();
        See("Sign In to your Account!");
        SignIn();
        Start();
        See("My Events");
        Assert.IsType<MenuMasterPage>(MainPage);
        // isLoggedIn is still true here; a saved user id of "0" must still send the next start to
        // login and blank the saved id and name.
        Settings.userId = "0";
        Start();
        See("Sign In to your Account!");
        Assert.False(Settings.isLoggedIn);
        Assert.Equal("", Settings.userId);
        Assert.Equal("", Settings.user_nicename);
    }

    [Fact]
    public void Sign_in_with_done_on_the_password_saves_the_session_and_opens_the_menu_page()
    {
        Start();
        Type("(Email)", "organiser@telrenex.test");
        Type("(Password)", "secret123");
        // Pressing Return in the masked password entry signs in without the button; the entry is
        // found by its text shown as asterisks.
        Act("enter", "entry: ****");
        See("Harbour Jazz Night");
        Assert.IsType<MenuMasterPage>(MainPage);
        Assert.True(Settings.isLoggedIn);
        Assert.Equal("7", Settings.userId);
        Assert.Equal("Olivia Organiser", Settings.user_nicename);
        Assert.Equal("organiser@telrenex.test", Settings.userEmail);
        Assert.NotEmpty(Settings.accessToken);
    }

    [Fact]
    public void Forgot_password_checks_the_email_shows_the_servers_answer_and_closes()
    {
        Start();
        Tap("Forgot Password?");
        // Each Return here raises exactly one alert, checked in order: empty, malformed, unknown
        // to the server, then registered.
        Act("enter", "(Username)");
        Answer("Please enter registered email id");
        Type("(Username)", "nobody");
        Act("enter", "entry: nobody");
        Answer("Please enter valid email id");
        // Entries are addressed by their current text, so after typing "nobody" the entry is found
        // as "entry: nobody".
        Type("entry: nobody", "nobody@mail.test");
        Act("enter", "entry: nobody");
        Answer("Sorry! This email is not registered.");
        Type("(Username)", "organiser@telrenex.test");
        Act("enter", "entry: organiser");
        Answer("A link to reset your password has been sent to your email.");
        // The popup's "x" control is gone once the reset succeeds, which shows the popup closed.
        Assert.DoesNotContain("tap: x", Screen);

        Tap("Forgot Password?");
        // Closing with "x" and reopening must give an empty entry; the half typed text is not
        // kept.
        Type("entry: organiser", "half typed");
        Tap("tap: x");
        Assert.DoesNotContain("half typed", Screen);
        Tap("Forgot Password?");
        See("(Username)");
    }

    [Fact]
    public void Events_split_into_upcoming_and_past_and_refresh_on_pull()
    {
        SignIn();
        var screen = Screen;
        Assert.Contains("Startup Breakfast", screen);
        Assert.DoesNotContain("Autumn Book Fair", screen);
        // The Past tab swaps the list contents entirely; upcoming events disappear rather than
        // being appended.
        Tap("tap: Past");
        See("Autumn Book Fair");
        Assert.DoesNotContain("Harbour Jazz Night", Screen);
        Tap("tap: Upcoming");
        See("Harbour Jazz Night");

        // Only the server copy changes; the new name appears after pull to refresh, which proves
        // the refresh fetches again.
        server.Store.events[1].event_name = "Startup Lunch";
        Act("refresh", "list (pull to refresh)");
        See("Startup Lunch");
    }

    [Fact]
    public void Event_details_show_the_event_and_the_live_switch_keeps_the_servers_status()
    {
        SignIn();
        Select("Harbour Jazz Night");
        var screen = See("Pier 4, Harbour Road");
        // Date range, time range, capacity after "/", both prices and the description's HTML text
        // must all appear as the server stores them.
        foreach (var text in new[] { "Concert", "2030-06-12 - 2030-06-12", "19:00 - 23:00", "/120", "$25.00", "$50.00", "<p>An evening of <b>live jazz</b> by the water.</p>" })
            Assert.Contains(text, screen);
        // After the toggle the switch still reads "on": the page shows the status the server
        // returns, not the tapped value.
        Toggle("switch on");
        Assert.Contains("switch on", Screen);
        Tap("back_nav");
        See("My Events");
    }

    [Fact]
    public void Event_orders_list_search_and_refresh()
    {
        SignIn();
        Select("Harbour Jazz Night");
        Tap("view_orders");
        var screen = See("#Harbour Jazz Night - 5001");
        foreach (var text in new[] { "Anna Berg", "2030-05-01", "Card", "anna@mail.test", "image order_tick", "Carlos Diaz", "image order_cancel" })
            Assert.Contains(text, screen);
        // The search matches "CARLOS" against "Carlos Diaz", so matching ignores case.
        Type("Search by Keywords", "CARLOS");
        screen = Screen;
        Assert.Contains("Carlos Diaz", screen);
        Assert.DoesNotContain("Anna Berg", screen);
        // The search entry is now found by its text "CARLOS"; searching part of the first order's
        // title hides the second order.
        Type("CARLOS", "- 5001");
        Assert.DoesNotContain("Carlos Diaz", Screen);
        // The search is cleared first so the changed order's row is visible after the refresh.
        Type("- 5001", "");
        server.Store.orders[0].payment_by = "Voucher";
        Act("refresh", "list (pull to refresh)");
        See("Voucher");
    }

    [Fact]
    public void Order_details_confirm_then_cancel_change_the_order_and_flip_the_buttons()
    {
        SignIn();
        Select("Harbour Jazz Night");
        Tap("view_orders");
        Select("Carlos Diaz");
        var screen = See("#Harbour Jazz Night - 5002");
        // The total is the sum of the two ticket lines, 25 + 60 = 85, and cancel starts disabled
        // for this order.
        foreach (var text in new[] { "carlos@mail.test", "PayPal", "2030-05-03", "Standard | x1 | $25.00", "VIP | x1 | $60.00", "$85.00", "carlos@mail.test | 2", "tap (disabled): image cancel_btn" })
            Assert.Contains(text, screen);
        // Each action changes order_status on the server, then disables the button just used and
        // enables the other.
        Tap("confirm_btn");
        Answer("Your order has been confirmed successfully");
        Assert.Equal("Order paid", server.Store.orders[1].order_status);
        Assert.Contains("tap (disabled): image confirm_btn", Screen);
        Tap("cancel_btn");
        Answer("Your order has been cancelled successfully");
        Assert.Equal("Order cancelled", server.Store.orders[1].order_status);
        Assert.Contains("tap (disabled): image cancel_btn", Screen);
    }

    [Fact]
    public void Check_in_list_searches_and_its_switches_check_in_and_out_with_the_count()
    {
        OpenCheckInList();
        // One attendee starts checked in.
        Assert.Equal("1", CheckInCount());
        Type("Search by Attendee", "diaz");
        var screen = Screen;
        Assert.Contains("Lucia Diaz", screen);
        Assert.DoesNotContain("Anna Berg", screen);
        Type("diaz", "");
        // Toggling a row checks its attendee in on the server, raises the count by one and turns
        // the row's label to Check-Out; toggling again reverses all three.
        Toggle("Anna Berg");
        Assert.Equal("2", CheckInCount());
        Assert.True(CheckedIn(9001));
        Assert.Contains("Anna Berg | Standard | Check-Out", Screen);
        Toggle("Anna Berg");
        Assert.Equal("1", CheckInCount());
        Assert.False(CheckedIn(9001));

        // attendees[3] is changed on the server only; the count reaches 2 only if the refresh
        // fetches the list again.
        server.Store.attendees[3].checkin_status = true;
        Act("refresh", "list (pull to refresh)");
        Assert.Equal("2", CheckInCount());
    }

    [Fact]
    public void Scanning_a_ticket_checks_in_its_holder_and_turns_away_other_codes()
    {
        OpenCheckInList();
        Tap("Scan Ticket");
        // This code is refused with no confirmation prompt, unlike the numeric codes below.
        Type("(Ticket code)", "12AB");
        Act("enter", "entry: 12AB");
        Answer("Invalid QR code");
        Tap("Scan Ticket");
        Type("(Ticket code)", "100200302");
        Act("enter", "entry: 100200302");
        Answer("Do you want to check in this user", "Yes");
        See("Carlos Diaz | Standard | Check-Out");
        Assert.True(CheckedIn(9003));
        Assert.Equal("2", CheckInCount());
        // Scanning the same ticket again still asks, but the count stays 2, so a repeat check-in
        // is not counted twice.
        Tap("Scan Ticket");
        Type("(Ticket code)", "100200302");
        Act("enter", "entry: 100200302");
        Answer("Do you want to check in this user", "Yes");
        Assert.Equal("2", CheckInCount());
        Tap("Scan Ticket");
        // This number gets the confirmation prompt, then the server's refusal raises a second
        // alert.
        Type("(Ticket code)", "999");
        Act("enter", "entry: 999");
        Answer("Do you want to check in this user", "Yes");
        Answer("Error occurred while processing the ticket, Please try again.");
    }

    [Fact]
    public void Check_in_details_show_the_attendee_and_its_switch_moves_the_lists_count()
    {
        OpenCheckInList();
        Select("Erik Berg");
        var screen = See("Attendee Details");
        foreach (var text in new[] { "Standard", "2030-06-12 19:05:00", "5001", "100200301", "Check-Out" })
            Assert.Contains(text, screen);
        // The details switch checks the attendee out on the server; Back must show the list with
        // count 0 and the row offering Check-In.
        Toggle("switch on");
        See("Check-In");
        Assert.False(CheckedIn(9002));
        Back();
        Assert.Equal("0", CheckInCount());
        Assert.Contains("Erik Berg | Standard | Check-In", Screen);
    }

    [Fact]
    public void Menu_swaps_the_page_moves_the_highlight_and_back_returns_to_events()
    {
        OpenFromMenu("About");
        See("About Telrenex");
        // Reads the menu items' colours directly: the selected item is white and the others use a
        // second colour; items[2] is the page opened, items[0] the events page.
        var items = phone.Run(() => ((MenuMasterPageMaster)((MasterDetailPage)MainPage).Master).ListView.ItemsSource.Cast<MenuMasterPageMenuItem>().ToList());
        Assert.Equal(Color.FromHex("#FFFFFF"), items[2].textColor);
        Assert.Equal(Color.FromHex("#63687B"), items[0].textColor);
        Back();
        See("My Events");
        // Back from a menu page returns to events and moves the highlight back to the first item.
        Assert.Equal(Color.FromHex("#FFFFFF"), items[0].textColor);
    }

    [Fact]
    public void Contact_page_shows_page_38()
    {
        OpenFromMenu("Contact");
        var screen = See("html: <p>Write to <b>support@telrenex.test</b>");
        Assert.Contains("Contact Us", screen);
        // Only the image URL up to its "dt=" parameter is checked.
        Assert.Contains("image https://telrenex.example/images/contact.jpg?dt=", screen);
    }

    [Fact]
    public void About_page_shows_page_236()
    {
        OpenFromMenu("About");
        var screen = See("html: About Telrenex");
        Assert.Contains("html: <p>Telrenex helps organisers", screen);
        Assert.Contains("image https://telrenex.example/images/about.jpg?dt=", screen);
    }

    [Fact]
    public void Profile_shows_the_signed_in_user()
    {
        // The second account proves the profile shows whoever signed in, not a fixed user.
        SignIn("newcomer@telrenex.test", "welcome1");
        Tap("image menu");
        Select("Profile");
        See("Noah Newcomer");
        Assert.Contains("newcomer@telrenex.test", Screen);
    }

    [Fact]
    public void Logout_asks_then_shows_login_and_the_next_start_too()
    {
        OpenFromMenu("Logout");
        Answer("Are you sure you want to logout?", "Yes");
        See("Sign In to your Account!");
        // The sign-out is saved, so a fresh start still shows login.
        Start();
        See("Sign In to your Account!");
    }

    [Fact]
    public void Back_twice_closes_the_app_from_login_and_events()
    {
        Start();
        Back();
        // The first Back only shows one toast; the second Back quits.
        Assert.Equal("Press again to close the application.", phone.Toasts.Single());
        Assert.False(phone.HasQuit);
        Back();
        Assert.True(phone.HasQuit);

        SignIn();
        // HasQuit is still true from the login half, so it is reset before testing Back on the
        // events page.
        phone.HasQuit = false;
        Back();
        Assert.False(phone.HasQuit);
        Back();
        Assert.True(phone.HasQuit);
    }

    [Fact]
    public void Older_check_in_page_checks_in_the_picked_attendee_or_a_scanned_code()
    {
        SignIn();
        // Pushes the older check-in page for event 101 onto the detail page's navigation stack.
        Push(() => new Views.Event.CheckIn("101"));
        See("items: 0=Anna Berg, 1=Carlos Diaz, 2=Lucia Diaz");
        // Picks the second item; after check-in that attendee is dropped and the remaining items
        // are numbered again from 0.
        Act("pick", "picker", "1");
        Tap("PROCEED");
        Answer("Do you want to check-in this user?", "Yes");
        Answer("User checked-In successfully");
        Assert.True(CheckedIn(9003));
        See("items: 0=Anna Berg, 1=Lucia Diaz");

        Tap("CHECK-IN USING QR");
        Type("(Ticket code)", "100200303");
        Act("enter", "entry: 100200303");
        Answer("Do you want to check in this user", "Yes");
        Answer("User checked-In successfully");
        Assert.True(CheckedIn(9004));

        Push(() => new Views.Event.CheckIn("103"));
        // For event 103 the picker is shown disabled with the text "No user found".
        See("picker (disabled): No user found");
    }

    [Fact]
    public void Help_page_loads_with_its_title_bar()
    {
        SignIn();
        Push(() => new Help());
        See("Help");
        // ShownPage is checked as well as the title, since the text "Help" alone could match
        // another page.
        Assert.IsType<Help>(phone.ShownPage);
    }
}

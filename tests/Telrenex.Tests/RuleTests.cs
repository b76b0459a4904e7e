/*
 * Checks the sign-in checks in their order and how the app answers server trouble: an unreachable
 * address, a rejected token, a refused request and empty lists. Each test causes one condition,
 * checks the exact alert text, then checks the page shown or the saved sign-in state that follows.
 */
using Telrenex.Helper;
using Telrenex.Views;
using Xunit;

namespace Telrenex.Tests;

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RuleTests : Driver
{
    [Fact]
    public void Sign_in_checks_the_email_and_password_before_and_after_asking_the_server()
    {
        Start();
        // Each tap stops at the first failing check, in this order: missing email, malformed
        // email, missing password, password under 4 characters, then the server's refusal.
        Tap("login_button");
        Answer("Please enter username");
        Type("(Email)", "organiser");
        Tap("login_button");
        Answer("Please enter valid email id");
        Type("entry: organiser", "organiser@telrenex.test");
        Tap("login_button");
        Answer("Please enter password");
        Type("(Password)", "abc");
        Tap("login_button");
        Answer("Password should be minimum 4 characters long.");
        // The three-character "abc" is shown masked, so the entry is found as "entry: ***".
        Type("entry: ***", "wrong-password");
        Tap("login_button");
        Answer("Sorry! Invalid Email Id or Password");
        Assert.False(Settings.isLoggedIn);
        Assert.IsType<LoginPage>(phone.ShownPage);
    }

    [Fact]
    public void An_unreachable_server_is_reported()
    {
        // Points the app at a port found free and then released, so nothing is listening; it is
        // set after the Driver constructor and before Start reads it.
        Environment.SetEnvironmentVariable("TELRENEX_SERVER", $"http://127.0.0.1:{FreePort()}");
        Start();
        Type("(Email)", "organiser@telrenex.test");
        Type("(Password)", "secret123");
        Tap("login_button");
        Answer("Unable to connect to server");
        Assert.False(Settings.isLoggedIn);
    }

    [Fact]
    public void An_expired_session_goes_back_to_login()
    {
        SignIn();
        // Only the saved token changes; the next request made with it must end the session and
        // sign out.
        Settings.accessToken = "expired";
        Act("refresh", "list (pull to refresh)");
        Answer("Session expired, please login again");
        See("Sign In to your Account!");
        Assert.False(Settings.isLoggedIn);
    }

    [Fact]
    public void A_refused_request_shows_the_servers_message_and_leaves_the_page()
    {
        SignIn();
        // The server refuses event id 999; its message is shown and the page is left for the
        // events list.
        Push(() => new EventDetails("999"));
        Answer("Event not found");
        See("My Events");
    }

    [Fact]
    public void A_user_without_events_or_an_event_without_orders_says_so()
    {
        SignIn();
        Select("Startup Breakfast");
        Tap("view_orders");
        See("No order Found");
        Type("Search by Keywords", "anyone");
        See("No result found");

        // SignIn clears isLoggedIn and restarts, so a second account can sign in within the same
        // test.
        SignIn("newcomer@telrenex.test", "welcome1");
        See("No Event Found");
    }
}

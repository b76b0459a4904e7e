/*
 * Holds the MenuItems enum, which names five menu entries from Events to Logout.
 */
namespace Telrenex.Enumration
{
    public class Enumration
    {
        public enum MenuItems
        {
            Events,
            Contacts,
            About,
            Profile,
            Logout
        }
    }
}

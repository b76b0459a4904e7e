namespace Telrenex.Interfaces
{
    /// <summary>
    /// The menu page's calls that its child pages make: open the menu, or go back to Events.
    /// </summary>
    public interface MenuInterface
    {
        void onMenuClicked();
        void setEventPage();
    }
}

namespace Telrenex.Interfaces
{
    /// <summary>
    /// A short message shown by the platform; implemented by the platform and found through the
    /// DependencyService.
    /// </summary>
    public interface IToast
    {
        void Show(string message, bool isLong);
    }
}

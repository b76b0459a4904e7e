namespace Telrenex.Interfaces
{
    /// <summary>
    /// ForgotPopup hands its submit to the page that holds it.
    /// </summary>
    public interface ClickInterface
    {
        void FogetPwdClick();
    }
}

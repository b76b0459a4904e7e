// Stand-in for ZXing.Net.Mobile.Forms, which no registry here serves: only the members the app
// calls. The camera is the phone's, so this page takes the code as typed text: Return in its
// entry raises OnScanResult with a ZXing.Result (from the served ZXing.Net) while IsScanning.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        public ZXingScannerPage()
        {
            var code = new Entry { Placeholder = "Ticket code" };
            code.Completed += (sender, e) =>
            {
                if (IsScanning)
                    OnScanResult?.Invoke(new Result(code.Text, null, null, BarcodeFormat.QR_CODE));
            };
            Content = code;
        }
    }
}

// Stands in for ZXing.Net.Mobile.Forms.ZXingScannerView (package not served here): the camera view that
// reads barcodes. Here it is a plain view; the host hands it what the camera would have read by calling
// RaiseScanResult, which reports the result as a real scan does while the view is scanning and analyzing.
using System.Windows.Input;
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : Xamarin.Forms.View
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

        public bool IsScanning
        {
            get { return (bool)GetValue(IsScanningProperty); }
            set { SetValue(IsScanningProperty, value); }
        }

        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);

        public bool IsAnalyzing
        {
            get { return (bool)GetValue(IsAnalyzingProperty); }
            set { SetValue(IsAnalyzingProperty, value); }
        }

        public static readonly BindableProperty ScanResultCommandProperty = BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView), null);

        public ICommand ScanResultCommand
        {
            get { return (ICommand)GetValue(ScanResultCommandProperty); }
            set { SetValue(ScanResultCommandProperty, value); }
        }

        /// <summary>
        /// A code read by the camera: raises OnScanResult and runs ScanResultCommand (when it can execute)
        /// with it. Nothing is read while the view is not scanning or not analyzing.
        /// </summary>
        public void RaiseScanResult(Result result)
        {
            if (!IsScanning || !IsAnalyzing)
                return;

            OnScanResult?.Invoke(result);

            var command = ScanResultCommand;
            if (command != null && command.CanExecute(result))
                command.Execute(result);
        }
    }
}

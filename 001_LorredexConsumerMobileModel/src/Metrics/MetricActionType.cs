/*
 * Action kinds for metrics held in a byte; Unknown is 0, Open 1, and each later member counts up
 * by one.
 */
namespace Lorredex.Consumer.Mobile.Model.Metrics
{
    public enum MetricActionType : byte
    {
        /// <summary>
        /// Position sets the value, so TextScan is 27; adding members at the end keeps the earlier
        /// numbers.
        /// </summary>
        Unknown = 0, Open = 1, Close, Create, Update, Delete, Share, AddTo, PayNow, PayLater, Started, Completed, ARScan, ARRender, Favourite, Refresh, Filter, Search, Sort, UploadDocument, DownloadInvoice, DownloadReceipt, DownloadDocument, Archive, LinkClick, NotificationClick, BarcodeScan, TextScan
    }
}

/*
 * Carries one document to upload for an order: its service type, file name and its content passed
 * as a string.
 */
using Lorredex.Consumer.Mobile.Model.Enum;

namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class CCSUploadInput
    {
        public ServiceType ServiceType { get; set; }
        public string OrderId { get; set; }
        public string FileName { get; set; }
        public string DocumentData { get; set; }
    }
}

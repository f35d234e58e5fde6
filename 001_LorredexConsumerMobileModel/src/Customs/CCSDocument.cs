/*
 * Describes one uploaded document tied to an order and an optional user; its upload time is kept
 * as text, not as a DateTime.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class CCSDocument
    {
        public string OrderId { get; set; }
        public Guid? UserId { get; set; }
        public int DocumentId { get; set; }
        public string Filename { get; set; }
        public string UploadDateTime { get; set; }
    }
}

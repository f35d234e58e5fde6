/*
 * Groups documents to upload for one order and reference code; each UploadDocument holds a file
 * name, company name and file data as a string.
 */
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Order
{
    public class UploadDocuments
    {
        public int ApplicationId { get; set; }
        public string OrderReference { get; set; }
        public string RefCode { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance's DocumentList is not null.
        /// </summary>
        public List<UploadDocument> DocumentList { get; set; } = new List<UploadDocument>();
    }

    public class UploadDocument
    {
        public string Filename { get; set; }
        public string CompanyName { get; set; }
        public string FileData { get; set; }
    }
}

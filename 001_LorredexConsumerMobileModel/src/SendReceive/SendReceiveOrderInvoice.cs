using System;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
	/// <summary>
	/// Invoice file attached to an order; the reference picks the folder for the saved file.
	/// </summary>
	public class SendReceiveOrderInvoice
	{
		/// <summary>
		/// Should always be 1.
		/// </summary>
        public int ApplicationId { get; set; }

		/// <summary>
		/// Unique reference number.
		/// </summary>
		public string OrderReference { get; set; } // is used to get a unique folder on the server when the file is getting saved

        /// <summary>
        /// FileName and FileData travel together; FileData holds the file content as text.
        /// </summary>
        public string FileName { get; set; }

        public string FileData { get; set; }

        /// <summary>
        /// Name of the company the user represents.
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Get the size of the attached file (returns 0 if no file is attached).
        /// </summary>
        /// <returns></returns>
        public int GetSize()
		{
			// Length is in characters of FileData, not in decoded file bytes.
			return FileData?.Length ?? 0;
		}

		/// <summary>
		/// Sets ApplicationId to 1 for every new invoice, including deserialized ones before they
		/// are filled.
		/// </summary>
		public SendReceiveOrderInvoice()
		{
			this.ApplicationId = 1;
		}
	}
}

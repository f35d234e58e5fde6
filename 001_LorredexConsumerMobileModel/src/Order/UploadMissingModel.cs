/*
 * Builds a form submission from an email, a fixed form id and a list of named fields; each field
 * carries a name, technical name, type and value.
 */
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Order
{
    public class UploadMissingModel
    {
        /// <summary>
        /// The constructor fills Tech and Submission, so fields can be added to a new model
        /// straight away without a null check.
        /// </summary>
        public UploadMissingModel()
        {
            this.Tech = new UploadMissingTech();
            this.Submission = new List<UploadMissingSubmissionField>();
        }

        public string Email { get; set; }
        public UploadMissingTech Tech { get; set; }
        public List<UploadMissingSubmissionField> Submission { get; set; }
    }

    

    public class UploadMissingTech
    {
        /// <summary>
        /// Get-only: every instance returns the same constant and it cannot be set.
        /// </summary>
        public string FormID { get { return "00000000-0000-0000-0000-000000000000"; } }
    }

    public class UploadMissingSubmissionField
    {
        public string name { get; set; }
        public string techname { get; set; }
        public string type { get; set; }
        public string value { get; set; }
    }
}

/*
 * Drives a two-stage flow for sending missing documents for an order: an upload stage, whose
 * UploadStep collects the PO number, shipment type, contact details and invoice files, and a
 * confirmation stage shown after a successful submission. CurrentStage holds the active stage as
 * an int and decides what OnResume refreshes. Proceed validates the upload step and sends each
 * invoice file through UploadFileService under a shared time-and-random prefix. It then posts a
 * form listing the contact fields and the uploaded files, and only when that post succeeds does it
 * build ConfirmationStep and switch stage. UploadStep is created asynchronously after a login
 * check, so it is null for a short time after construction.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Order;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using System.Collections.Generic;
using System.Linq;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.UploadMissingDocuments
{
    public class UploadMissingDocumentsViewModel : ScreenViewModel
    {
        /// <summary>
        /// The stage is stored as an int rather than the enum and is cast to UploadMissingStep
        /// wherever it is used.
        /// </summary>
        private int currentStage;
        public override ScreenType ScreenType => ScreenType.UploadMissingDocuments;
        public override MetricAppFeature AppFeature => MetricAppFeature.TrackTrace;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.UploadMissingDocuments;
        public override Model.Enum.ScreenRequirements ScreenRequirements => Model.Enum.ScreenRequirements.NoRequirements;

        public int CurrentStage
        {
            get { return currentStage; }
            set
            {
                if (currentStage == value)
                    return;

                currentStage = value; OnPropertyChanged();
            }
        }

        private Command clearCommand;
        public Command ClearCommand
        {
            get { return clearCommand; }
            set
            {
                if (Equals(clearCommand, value))
                    return;

                clearCommand = value; OnPropertyChanged();
            }
        }

        public UploadMissingDocumentsViewModel()
        {
            // Both constructors start on the upload stage; they differ only in whether an order
            // reference is passed on to pre-fill the PO number.
            CurrentStage = (int)UploadMissingStep.Upload;

            ProceedCommand = new Command(Proceed);

            initialise();
        }

        public UploadMissingDocumentsViewModel(string orderReference)
        {
            CurrentStage = (int)UploadMissingStep.Upload;

            ProceedCommand = new Command(Proceed);

            initialise(orderReference);
        }

        /// <summary>
        /// Runs as async void from the constructor, so the constructor returns before UploadStep
        /// exists. ClearCommand is created first and uses null-conditional calls, so it works while
        /// either step is still null.
        /// </summary>
        async void initialise(string orderReference = null)
        {
            ClearCommand = new Command(() => { UploadStep?.Clear(); ConfirmationStep?.Clear(); });
            var isLoggedIn = await MainViewModel.GetIsLoggedIn();
            UploadStep = new UploadStep(isLoggedIn, orderReference);
        }

        /// <summary>
        /// Refreshes localised text on this screen and then passes each step to the same helper;
        /// ConfirmationStep is null until a submission succeeds.
        /// </summary>
        public override void HandleLocaleChange()
        {
            handleLocaleChange();
            handleLocaleChange(UploadStep);
            handleLocaleChange(ConfirmationStep);
        }

        UploadStep uploadStep;
        public UploadStep UploadStep
        {
            get { return uploadStep; }
            set
            {
                if (Equals(uploadStep, value))
                    return;

                uploadStep = value; OnPropertyChanged();
            }
        }

        ConfirmationStep confirmationStep;
        public ConfirmationStep ConfirmationStep
        {
            get { return confirmationStep; }
            set
            {
                if (Equals(confirmationStep, value))
                    return;

                confirmationStep = value; OnPropertyChanged();
            }
        }

        Command proceedCommand;
        public Command ProceedCommand
        {
            get { return proceedCommand; }
            set
            {
                if (Equals(proceedCommand, value))
                    return;

                proceedCommand = value; OnPropertyChanged();
            }
        }

        public override void OnStart()
        {
            onStart();
        }

        /// <summary>
        /// Only the upload stage reacts to resuming. If the user is logged in at that point, the
        /// step is marked logged in and reloads its fields from the profile; a false check does not
        /// switch the step back to guest.
        /// </summary>
        public async override void OnResume()
        {
            onResume();
            switch ((UploadMissingStep)CurrentStage)
            {
                case UploadMissingStep.Upload:
                    if (await MainViewModel.GetIsLoggedIn())
                    {
                        UploadStep.IsLoggedIn = true;
                        UploadStep.OnResume();
                    }
                    break;
                    case UploadMissingStep.Confirmation:
                    default:
                    break;
            }
        }

        public async void Proceed()
        {

            // Validation also turns on the step's error display, so a false result leaves the user
            // seeing what is missing.
            var canProceed = UploadStep.CanProceedToNextStep();

            if (canProceed)
            {
                // A GUID without dashes has 32 hex characters; the first 9 are kept as a random
                // part that keeps file names from different submissions apart.
                string guidPart = Guid.NewGuid().ToString().Replace("-", "");
                guidPart = guidPart.Substring(0, 9);

                // Worked example: the sortable format yyyy-MM-ddTHH:mm:ss becomes
                // yyyy.MM.dd_HH.mm.ss. Cutting it to 17 characters drops the seconds and leaves
                // yyyy.MM.dd_HH.mm. with its trailing dot, so the full prefix reads
                // yyyy.MM.dd_HH.mm._ followed by the 9 hex characters and an underscore.
                string timePart = DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);
                timePart = timePart.Replace('-', '.').Replace('T', '_').Replace(':', '.').Substring(0, 17);

                string prefix_full = $"{timePart}_{guidPart}_";

                // These four values are passed unchanged with every file to UploadMissingDocument.
                string AWSAccessKeyId = "YOUR_AWS_ACCESS_KEY_ID";
                string acl = "private";
                string policy = "YOUR_UPLOAD_POLICY";
                string signature = "YOUR_UPLOAD_POLICY_SIGNATURE";

                // Holds one entry per uploaded file for the form's attachment field.
                var uploadedFiles = new List<string>();

                foreach (var fileToAdd in UploadStep.FileUploadViewModel.InvoicesToAdd)
                {
                    // The lazy prefix followed by a capture of trailing non-slash characters keeps
                    // only the last path segment. For example, C:\Docs\Invoice 1.PDF lowercased
                    // becomes invoice 1.pdf, and the second pattern then turns every character
                    // outside letters, digits and _-.,()* into an underscore, giving
                    // invoice_1.pdf.
                    Regex re1 = new Regex(@"^.*?([^\\/]*)$");
                    string name = re1.Replace(fileToAdd.FileName.ToLower(), "$1");
                    Regex re2 = new Regex(@"[^a-z0-9_\-\.,\(\)\*]", RegexOptions.IgnoreCase);
                    name = re2.Replace(name, "_");

                    string path = "uploads/";
                    string fileName = prefix_full + name;

                    // Files are uploaded one at a time under uploads/. If any upload returns
                    // false, the method returns at once, so the form is not posted and the stage
                    // stays on upload.
                    var result = await UploadFileService.UploadMissingDocument(path, fileName, AWSAccessKeyId, acl, policy, signature, fileToAdd.FileData);
                    if (!result)
                        return;
                    // Each entry is the Base64 of the original file name, not the sanitised one,
                    // joined by a bar to the file size.
                    uploadedFiles.Add($"{btoa(fileToAdd.FileName)}|{fileToAdd.GetSize()}");
                }
                // Each field pairs a display name, a technical name and a field type with its
                // value. The attachment value is the literal !FILES!, followed by the per-file
                // entries joined with bars. The seller name comes from the first invoice only.
                var submitResult = await UploadFileService.UploadMissingDocumentsForm(new UploadMissingModel()
            {
                Email = UploadStep.Email,
                
                Submission =
                {
                    new UploadMissingSubmissionField()
                    {
                        // This field takes the PO number, which CanProceedToNextStep has already
                        // required to be non-empty.
                        name = "Tracking number/Lorredex PO-no.",
                        techname = "fieldtrackingnumberpostapono1",
                        type = "fieldTextSingleLine",
                        value = UploadStep.PONumber
                    },
                    new UploadMissingSubmissionField()
                    {
                        name = "Type of shipment",
                        techname = "fieldtypeofshipment2",
                        type = "fieldRadiobuttons",
                        value = UploadStep.IsPost ?  "Post" : "Freight"
                    },
                    new UploadMissingSubmissionField()
                    {
                        name = "Attach",
                        techname = "fieldattach3",
                        type = "fieldFileUpload",
                        value = "!FILES!," + string.Join("|", uploadedFiles)
                    },
                    new UploadMissingSubmissionField()
                    {
                        name = "Seller name (as on invoice)",
                        techname = "fieldsellernameasoninvoice4",
                        type = "fieldTextSingleLine",
                        value = UploadStep.FileUploadViewModel.InvoicesToAdd.FirstOrDefault()?.CompanyName
                    },
                    new UploadMissingSubmissionField()
                    {
                        name = "Name",
                        techname = "fieldname5",
                        type = "fieldTextSingleLine",
                        value = UploadStep.FirstName
                    },
                    new UploadMissingSubmissionField()
                    {
                        name = "Last Name",
                        techname = "fieldlastname6",
                        type = "fieldTextSingleLine",
                        value = UploadStep.LastName
                    },
                    new UploadMissingSubmissionField()
                    {
                        name = "Address",
                        techname = "fieldaddress7",
                        type = "fieldTextSingleLine",
                        value = UploadStep.Line1
                    },
                    new UploadMissingSubmissionField()
                    {
                        name = "City",
                        techname = "fieldcity8",
                        type = "fieldDropdownCities",
                        value = UploadStep.TownCity
                    },
                    new UploadMissingSubmissionField()
                    {
                        name = "Email",
                        techname = "fieldemail9",
                        type = "fieldEmail",
                        value = UploadStep.Email
                    },
                    new UploadMissingSubmissionField()
                    {
                        name = "Phone number",
                        techname = "fieldphonenumber10",
                        type = "fieldTextSingleLine",
                        value = UploadStep.MobileNumber
                    },
                }
            });
                // Only a successful form post moves to confirmation; ConfirmationStep is built
                // first, so it exists when the stage changes.
                if (submitResult)
                {
                    ConfirmationStep = new ConfirmationStep(UploadStep);

                    CurrentStage = (int)UploadMissingStep.Confirmation;
                }
            }
        }

        /// <summary>
        /// Returns the Base64 text of the string encoded with code page 28591; it is used for the
        /// file names in the attachment entries.
        /// </summary>
        public string btoa(string toEncode)
        {
            return Convert.ToBase64String(System.Text.Encoding.GetEncoding(28591).GetBytes(toEncode));
        }

    }
}

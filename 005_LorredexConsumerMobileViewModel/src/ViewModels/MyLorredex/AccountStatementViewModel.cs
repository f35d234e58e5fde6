/*
 * Lets a logged-in user pick one of their customer accounts and a date range, then downloads that
 * account's statement as a PDF and opens it in a viewer. The constructor sets the range to the
 * previous calendar month and starts loading accounts without waiting for them. The loaded
 * accounts fill the picker, which is shown only when there is more than one, and a lone account is
 * preselected. The command needs a selected account; it fetches the statement as base64 text,
 * saves it under a name built from the account title, and navigates to the file, with translated
 * alerts for a missing selection or an empty result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.MyLorredex.AccountStatement;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyLorredex
{
    public class AccountStatementViewModel: ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.AccountStatement;

        public override MetricAppFeature AppFeature => MetricAppFeature.UserProfile;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.AccountStatement;

        public override ScreenRequirements ScreenRequirements => ScreenRequirements.UserLoggedIn;

        private Command m_GetStatementCommand;
        public Command GetStatementCommand
        {
            get { return m_GetStatementCommand; }
            set
            {
                // Setters return early on an equal value, so reassigning the same instance raises
                // no property change.
                if (Equals(m_GetStatementCommand, value))
                    return;

                m_GetStatementCommand = value;
                OnPropertyChanged();
            }
        }
     
        private ObservableCollection<PickerItem> m_CustomerAccounts;

        public ObservableCollection<PickerItem> CustomerAccounts
        {
            get { return m_CustomerAccounts; }
            set
            {
                if (Equals(m_CustomerAccounts, value))
                    return;

                m_CustomerAccounts = value;
                OnPropertyChanged();
            }
        }

        private PickerItem m_SelectedAccount;

        public PickerItem SelectedAccount
        {
            get { return m_SelectedAccount; }
            set
            {
                if (Equals(m_SelectedAccount, value))
                    return;

                m_SelectedAccount = value;
                OnPropertyChanged();
            }
        }

        private bool m_ShowAccountSelect;
        public bool ShowAccountSelect
        {
            get { return m_ShowAccountSelect; }
            set
            {
                if(m_ShowAccountSelect == value)
                    return;

                m_ShowAccountSelect = value;
                OnPropertyChanged();
            }
        }

        private DateTime m_FromDate;
        public DateTime FromDate
        {
            get { return m_FromDate; }
            set
            {
                if (DateTime.Equals(m_FromDate, value))
                    return;

                m_FromDate = value;
                OnPropertyChanged();
            }
        }

        private DateTime m_ToDate;
        public DateTime ToDate
        {
            get { return m_ToDate; }
            set
            {
                if (DateTime.Equals(m_ToDate, value))
                    return;

                m_ToDate = value;
                OnPropertyChanged();
            }
        }

        public override void HandleLocaleChange()
        {
           handleLocaleChange();
        }

        public override void OnResume()
        {
            onResume();
        }

        public override void OnStart()
        {
            onStart();
        }

        public AccountStatementViewModel()
        {
            // downloadStatement is async void, so the command finishes as soon as the download
            // starts, while the alert branch is awaited.
            GetStatementCommand = new Command(async () =>
            {
                if (SelectedAccount != null)
                {
                    downloadStatement();
                }
                else
                {
                   await MainViewModel.Navigation.ShowAlertTranslated("account_statement.select_account_to_proceed", "account_statement.select_account_to_proceed_body", "alert.ok");
                }
            });

            // With today on day 15, AddDays(-14) gives day 1 of this month. One day back from that
            // is the last day of last month, used as ToDate, and one month back is day 1 of last
            // month, used as FromDate.
            var today = DateTime.Today; 
            var first = today.AddDays(1 - today.Day);
            var toDate = first.AddDays(-1);
            var fromDate = first.AddMonths(-1);
            FromDate = fromDate;
            ToDate = toDate;
            // initialise is async void, so the constructor returns before accounts arrive and
            // CustomerAccounts stays null until then.
            initialise();
        }

        private async void initialise()
        {
            var appRequestHeader = await MainViewModel.GetAppRequestHeader();
            var authToken = await MainViewModel.GetAuthToken();

            var result = await Service.Service.MyLorredexService.GetCustomerAccounts(appRequestHeader, authToken);

            // A null result leaves CustomerAccounts null and the picker hidden.
            if (result != null)
            {
                CustomerAccounts = new ObservableCollection<PickerItem>(result.Select(a =>
                {
                    return new PickerItem(a.Name, a.AccountNo);
                }));


                // With zero accounts the picker stays hidden and nothing is selected, so the
                // command falls through to the select-account alert.
                ShowAccountSelect = CustomerAccounts.Count > 1;

                if (CustomerAccounts.Count == 1)
                {
                    SelectedAccount = CustomerAccounts[0];
                }
            }
        }

        private async void downloadStatement()
        {
            // An account whose ID is null is rejected here without any alert, although the command
            // has already passed its own null check.
            if (SelectedAccount == null || SelectedAccount?.ID == null)
                return;

            // The statement query (account number and both dates) travels inside the request
            // header rather than as separate arguments.
            var appRequestHeader = await MainViewModel.GetAppRequestHeader<AccountStatementInput>(new AccountStatementInput
            {
                CustomerAccountNo = SelectedAccount.ID.ToString(),
                FromDate = FromDate,
                ToDate = ToDate,
            });
            var authToken = await MainViewModel.GetAuthToken();

            var result = await Service.Service.MyLorredexService.GetAccountStatement(appRequestHeader, authToken);

            if (!string.IsNullOrEmpty(result))
            {
                // The file name comes from the account title, less what can't stand in a file name
                // (the "/" of "P/F").
                var filename = string.Join("_", SelectedAccount.Title.Split(System.IO.Path.GetInvalidFileNameChars())) + ".pdf";
                // The service returns the PDF as base64 text; Convert.FromBase64String throws a
                // FormatException on text that is not valid base64.
                var uri = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(result), filename);
                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(SelectedAccount.Title, uri, true));
            }
            else
            {
                // A null or empty result is the only failure case handled here; it shows the
                // download error.
                await MainViewModel.Navigation.ShowAlertTranslated("account_statement.download_error", "account_statement.download_error_body", "alert.ok");
            }
        }
    }
}

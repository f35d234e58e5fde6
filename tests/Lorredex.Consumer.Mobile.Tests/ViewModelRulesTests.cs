using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.PriceMatrix;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyLorredex;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.Pay_Invoice;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.Waybills;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.PaymentsReceipts;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.Registration;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// Rules of the view models that navigation, pricing and the registration and buy postage steps rest on.
    /// </summary>
    public class ViewModelRulesTests
    {
        // MainPage.NavigateTo asks a logged-out user to log in for UserLoggedIn and refuses a
        // logged-in user for UserLoggedOut. The screen's flags are read without running its
        // constructor, which would start loading.
        [Theory]
        [InlineData(typeof(MyAddressesViewModel))]
        [InlineData(typeof(MyOrdersViewModel))]
        [InlineData(typeof(WaybillListViewModel))]
        [InlineData(typeof(WaybillDetailViewModel))]
        [InlineData(typeof(PaymentsReceiptsViewModel))]
        [InlineData(typeof(AccountStatementViewModel))]
        [InlineData(typeof(SendReceiveViewModel))]
        public void AccountScreensAskALoggedOutUserToLogInAndOpenForALoggedInOne(Type screen)
        {
            var requirements = ((ScreenViewModel)RuntimeHelpers.GetUninitializedObject(screen)).ScreenRequirements;

            Assert.True(requirements.HasFlag(ScreenRequirements.UserLoggedIn));
            Assert.False(requirements.HasFlag(ScreenRequirements.UserLoggedOut));
        }

        [Theory]
        [InlineData("+298", true)]
        [InlineData("+45", true)]
        [InlineData("298", false)]
        [InlineData("+2", false)]
        [InlineData("+2981", false)]
        [InlineData("+2a", false)]
        public void PhoneCountryCodeIsAPlusAndTwoOrThreeDigits(string code, bool valid)
        {
            Assert.Equal(valid, ValidationHelper.ValidatePhoneCountryCode(code));
        }

        [Fact]
        public void PhoneNumberIsDigitGroupsAndEmptyIsNotJudged()
        {
            Assert.True(ValidationHelper.ValidatePhoneNumber(" 12 34 56 "));
            Assert.False(ValidationHelper.ValidatePhoneNumber("12  34"));
            Assert.False(ValidationHelper.ValidatePhoneNumber("12-34"));
            Assert.Null(ValidationHelper.ValidatePhoneNumber(""));
        }

        [Fact]
        public void EmailMustBeABareAddress()
        {
            Assert.True(ValidationHelper.ValidateEmail("anna@example.com"));
            Assert.False(ValidationHelper.ValidateEmail("anna@example.com."));
            Assert.False(ValidationHelper.ValidateEmail("Anna <anna@example.com>"));
            Assert.False(ValidationHelper.ValidateEmail("anna"));
        }

        // Only the receipt's polling completes a payment: Proceed on the payment step leaves it there.
        [Fact]
        public void ProceedOnThePaymentStepDoesNotCompleteAnInvoicePayment()
        {
            var payInvoice = new PayInvoiceViewModel { CurrentStep = 2 };

            payInvoice.ProceedCommand.Execute(null);

            Assert.Equal(2, payInvoice.CurrentStep);
        }

        [Fact]
        public void GuestWithAValidEmailMayContinueBuyingPostage()
        {
            var step = new LoginPromptStepViewModel { State = LoginPromptOption.Guest, GuestEmail = "anna@example.com" };

            Assert.True(step.CanProceedToNextStep());
        }

        // A malformed mobile country code or e-mail, or a mobile number the server reported taken, stops the step.
        [Theory]
        [InlineData("+298", "anna@example.com", false, true)]
        [InlineData("298", "anna@example.com", false, false)]
        [InlineData("", "anna@example.com", false, false)]
        [InlineData("+298", "anna@", false, false)]
        [InlineData("+298", "anna@example.com", true, false)]
        public void RegistrationStopsOnAMalformedMobileCountryCodeOrEmailOrATakenMobileNumber(string code, string email, bool mobileTaken, bool proceeds)
        {
            var details = new PersonalDetailsViewModel(true)
            {
                FirstName = "Anna",
                LastName = "Hansen",
                Email = email,
                MobileCountryCode = code,
                MobileNumber = "123456",
                Password = "secret",
                PasswordConfirm = "secret",
            };
            if (mobileTaken)
                details.IsMobileValid = false;

            Assert.Equal(proceeds, details.CanProceedToNextStep());
        }

        // The codes of a list are checked one by one, as a single code is: a 17-digit code passes, a short one doesn't.
        [Fact]
        public void EachCodeOfAListToTrackIsCheckedAsASingleCodeIs()
        {
            static bool Valid(params string[] codes)
            {
                var input = new TrackTraceRegisterMultipleInput { TrackTraceCodeList = new List<string>(codes) };
                return Validator.TryValidateObject(input, new ValidationContext(input), null, true);
            }

            Assert.True(Valid("RR123456785FO", "12345678901234567"));
            Assert.False(Valid("RR123456785FO", "RR12"));
        }

        // A price by the country group's range is 100 + 2 kg at 10 = 120; VAT of 25 % is added once.
        [Fact]
        public void VatIsAddedOnceToAPriceFromTheCountryGroup()
        {
            var parcel = new FindServiceOptionDetails { Weight = 2 };
            var ranged = new PricedCountryGroup { BasePriceWeight = 100, ParcelRanges = new List<ParcelRange> { new ParcelRange { MaxWeight = 5, CostPerUnitWeight = 10 } } };
            var typeWithVat = new TransportType { IncludeVAT = true, VATPercentage = 0.25m, CountryGroups = new List<PricedCountryGroup> { ranged } };
            Assert.Equal((150m, 30m), typeWithVat.GetCost(null, parcel));

            // A group with VAT and no ranges has its base price taxed.
            var unranged = new PricedCountryGroup { IncludeVAT = true, BasePriceWeight = 100 };
            var type = new TransportType { VATPercentage = 0.25m, CountryGroups = new List<PricedCountryGroup> { unranged } };
            Assert.Equal((125m, 25m), type.GetCost(null, parcel));
        }
    }
}

/*
 * Collects the route, letter or parcel, a weight band and a letter size for a price lookup, and
 * lists the service options returned for them. The page fills its pickers through the three Async
 * properties; picking a country maps the picker item back to a Country through the cached
 * countries list, so CountriesAsync must have completed before a selection can resolve.
 * GetPricesCommand checks the form, builds a FindServiceOptionDetails for a single item, fetches
 * the options and wraps each in a ServiceOptionViewModel that shares SelectOptionCommand and
 * TermsCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Specification;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.FindPrices
{
    /// <summary>
    /// Find prices: the user picks the countries, letter or parcel, a weight band and, for a
    /// letter, its size, and is shown the service options with their prices. Ordering an option
    /// online starts a send and receive order with the countries and the weight filled in.
    /// </summary>
    public class FindPricesViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.FindPrices;
        public override MetricAppFeature AppFeature => MetricAppFeature.FindPrices;
        public override MetricAppFeatureSection? AppFeatureSection => null;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        public override void HandleLocaleChange() => handleLocaleChange();
        public override void OnResume() => onResume();
        public override void OnStart() => onStart();

        /// <summary>
        /// Cached by getCountryItems and read by both country setters to turn a picker id back into
        /// a Country; null until the first fetch returns.
        /// </summary>
        private IEnumerable<Country> countries;

        /// <summary>
        /// IsLetter starts false, so no letter size is required until the user switches to Letter.
        /// </summary>
        public FindPricesViewModel()
        {
            SizeOption = FindPricesSizeOption.Parcel;
            GetPricesCommand = new Command(findPrices);
            // Every option shares this command; the send and receive screen is given this view
            // model itself.
            SelectOptionCommand = new Command<ServiceOptionViewModel>(async option =>
                await MainViewModel.Navigation.NavigateTo(new SendReceiveViewModel(this)));

            // The terms link is the Item1Link entry of the Find prices links module; either lookup
            // may yield null.
            var termsLink = MainViewModel.GetLinksForPage(StaticContentLinkType.FindPrices)?.GetLink(StaticContentExtensions.Item1Link);
            // Without a terms link the options get no terms command.
            if (termsLink != null)
                TermsCommand = new Command(() => MainViewModel.Instance.OpenExternalLink(termsLink.Content.Link.Url));
        }

        /// <summary>
        /// Countries for both pickers: id is the country code, title the name in the current
        /// language. The list is fetched once.
        /// </summary>
        public Task<ObservableCollection<PickerItem>> CountriesAsync => getCountryItems();

        /// <summary>
        /// Countries are fetched on the first call and reused afterwards; if the fetch returns
        /// null, an empty list is shown and the next call fetches again.
        /// </summary>
        private async Task<ObservableCollection<PickerItem>> getCountryItems()
        {
            if (countries == null)
                countries = await SendReceiveService.GetCountries(await MainViewModel.GetAppRequestHeader());

            return new ObservableCollection<PickerItem>((countries ?? Enumerable.Empty<Country>())
                .Select(c => new PickerItem(c.GetTranslation(), c.CountryCode)));
        }

        /// <summary>
        /// Weight bands in grams, shown in kg above 1000 g.
        /// </summary>
        public Task<ObservableCollection<PickerItem>> WeightBoundariesAsync => getWeightBoundaryItems();

        /// <summary>
        /// Fetched again on every read of WeightBoundariesAsync. Only bands above 1000 g switch to
        /// kg: 250 shows as 250 g, 1000 as 1000 g, 1500 as 1.5 kg. Each item's id keeps the gram
        /// value, which findPrices converts back.
        /// </summary>
        private async Task<ObservableCollection<PickerItem>> getWeightBoundaryItems()
        {
            var boundaries = await SendReceiveService.GetFindPricesWeightBoundaries() ?? new List<decimal>();
            return new ObservableCollection<PickerItem>(boundaries.Select(grams =>
                new PickerItem(grams > 1000 ? $"{grams / 1000} kg" : $"{grams} g", grams)));
        }

        /// <summary>
        /// Letter sizes: id is the size's transport type key.
        /// </summary>
        public Task<ObservableCollection<PickerItem>> LetterSizesAsync => getLetterSizeItems();

        /// <summary>
        /// A null result becomes an empty list, and a size with no name gets a null title.
        /// </summary>
        private async Task<ObservableCollection<PickerItem>> getLetterSizeItems()
        {
            var sizes = await SendReceiveService.GetFindPricesLetterSizes();
            return new ObservableCollection<PickerItem>((sizes ?? Enumerable.Empty<Model.PriceMatrix.TransportType>())
                .Select(s => new PickerItem(s.Name?.GetTranslation(), s.Key)));
        }

        private PickerItem selectedFromCountry;
        public PickerItem SelectedFromCountry
        {
            get => selectedFromCountry;
            set
            {
                if (Equals(selectedFromCountry, value)) return;
                selectedFromCountry = value;
                OnPropertyChanged(nameof(SelectedFromCountry));
                // Resolves the picked code against the cached countries; clearing the picker, or a
                // code not in the cache, sets FromCountry to null, which CanFindPrices treats as
                // missing.
                FromCountry = countries?.FirstOrDefault(c => Equals(c.CountryCode, value?.ID));
            }
        }

        private PickerItem selectedToCountry;
        public PickerItem SelectedToCountry
        {
            get => selectedToCountry;
            set
            {
                if (Equals(selectedToCountry, value)) return;
                selectedToCountry = value;
                OnPropertyChanged(nameof(SelectedToCountry));
                // Same lookup as the from country.
                ToCountry = countries?.FirstOrDefault(c => Equals(c.CountryCode, value?.ID));
            }
        }

        private Country fromCountry;
        public Country FromCountry
        {
            get => fromCountry;
            set
            {
                if (Equals(fromCountry, value)) return;
                fromCountry = value;
                OnPropertyChanged(nameof(FromCountry));
            }
        }

        private Country toCountry;
        public Country ToCountry
        {
            get => toCountry;
            set
            {
                if (Equals(toCountry, value)) return;
                toCountry = value;
                OnPropertyChanged(nameof(ToCountry));
            }
        }

        private FindPricesSizeOption sizeOption;
        public FindPricesSizeOption SizeOption
        {
            get => sizeOption;
            set
            {
                if (sizeOption == value) return;
                sizeOption = value;
                OnPropertyChanged(nameof(SizeOption));
                // IsLetter is derived from SizeOption, so its change is raised here too; otherwise
                // bindings on IsLetter would keep the old value.
                OnPropertyChanged(nameof(IsLetter));
            }
        }

        public bool IsLetter => SizeOption == FindPricesSizeOption.Letter;

        /// <summary>
        /// Id is the band's upper weight in grams.
        /// </summary>
        private PickerItem selectedWeightBoundary;
        public PickerItem SelectedWeightBoundary
        {
            get => selectedWeightBoundary;
            set
            {
                if (Equals(selectedWeightBoundary, value)) return;
                selectedWeightBoundary = value;
                OnPropertyChanged(nameof(SelectedWeightBoundary));
            }
        }

        private PickerItem selectedLetterSize;
        public PickerItem SelectedLetterSize
        {
            get => selectedLetterSize;
            set
            {
                if (Equals(selectedLetterSize, value)) return;
                selectedLetterSize = value;
                OnPropertyChanged(nameof(SelectedLetterSize));
            }
        }

        private ObservableCollection<ServiceOptionViewModel> serviceOptions;
        public ObservableCollection<ServiceOptionViewModel> ServiceOptions
        {
            get => serviceOptions;
            set
            {
                if (Equals(serviceOptions, value)) return;
                serviceOptions = value;
                OnPropertyChanged(nameof(ServiceOptions));
            }
        }

        public Command GetPricesCommand { get; }

        public Command<ServiceOptionViewModel> SelectOptionCommand { get; }

        public Command TermsCommand { get; }

        /// <summary>
        /// Set by the page: scrolls to the service options once they are shown.
        /// </summary>
        public ICommand ShowServiceOptionsCommand { get; set; }

        /// <summary>
        /// Both countries and a weight band are needed, and a letter needs its size too.
        /// </summary>
        public bool CanFindPrices()
        {
            // Set on every call, pass or fail, so the page shows validation errors from then on.
            ForceShowValidationErrors = true;

            if (FromCountry == null || ToCountry == null) return false;
            if (SelectedWeightBoundary == null) return false;
            // A letter size is checked only for letters; a size picked before switching to Parcel
            // is ignored here and left out of the request.
            if (IsLetter && SelectedLetterSize == null) return false;

            return true;
        }

        private async void findPrices()
        {
            if (!CanFindPrices())
            {
                await MainViewModel.Navigation.ShowAlertTranslated("alert.invalid_form", "alert.invalid_form_body", "alert.ok");
                return;
            }

            IsBusy = true;
            try
            {
                // IsOneParcel and Quantity are fixed, so prices are for a single item. Weight goes
                // in kg: a band id of 500 becomes 0.5, and 2000 becomes 2.
                var details = new FindServiceOptionDetails
                {
                    FromCountry = FromCountry.CountryCode,
                    ToCountry = ToCountry.CountryCode,
                    Weight = Convert.ToDecimal(SelectedWeightBoundary.ID) / 1000,
                    LetterSizeTransportTypeId = IsLetter ? SelectedLetterSize.ID : null,
                    IsOneParcel = true,
                    Quantity = 1,
                    Role = await MainViewModel.GetRole()
                };
                // The details travel inside the app request header, together with the auth token.
                var options = await SendReceiveService.GetServiceOptions(await MainViewModel.GetAppRequestHeader(details), await MainViewModel.GetAuthToken());
                // Each returned type becomes a service option built with the same request details,
                // and a new collection replaces the old one, so earlier results disappear.
                ServiceOptions = new ObservableCollection<ServiceOptionViewModel>(options
                    .Select(type => new ServiceOptionViewModel(type.ToServiceOption(details), SelectOptionCommand, TermsCommand)));
                IsBusy = false;
                // Runs after busy is cleared; a page that set no command gets no scroll.
                ShowServiceOptionsCommand?.Execute(null);
            }
            catch (Exception e)
            {
                // A failed lookup is only logged: the previous options stay shown and no alert
                // appears.
                LoggingHelper.LogError(e, "FindPrices.GetServiceOptions");
                IsBusy = false;
            }
        }
    }
}

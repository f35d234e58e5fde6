/*
 * Shows a paged list of brochures that can be filtered by category, and hands keyword searches to
 * the product list screen. The constructor loads the first page and wires the commands. Load-more
 * and category changes both go through initialise, which asks the Velverel service for one page
 * and then either appends it to Brochures or replaces Brochures; it rebuilds Categories from the
 * same result. The current Brochures count and hasLoadedAllData are shared between calls: the
 * count sets the skip offset, and the flag stops further load-more requests. Selecting a brochure
 * opens its URL externally or opens an in-app viewer.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel
{
    public class BrochuresListViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.BrochureList;

        public override MetricAppFeature AppFeature => MetricAppFeature.Velverel;

        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.Brochures;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        /// <summary>
        /// Starts as an empty collection, so the first load computes a skip of 0 and Count can be
        /// read before any data arrives.
        /// </summary>
        ObservableCollection<BrochureSummary> brochures = new ObservableCollection<BrochureSummary>();

        public ObservableCollection<BrochureSummary> Brochures
        {
            get => brochures;
            set
            {
                // Assigning the same instance raises no notification, while a new collection
                // always does; initialise relies on this when it replaces the list.
                if (Equals(brochures, value))
                {
                    return;
                }

                brochures = value;
                OnPropertyChanged("Brochures");
            }
        }

        ObservableCollection<PickerItem> categories = new ObservableCollection<PickerItem>();

        public ObservableCollection<PickerItem> Categories
        {
            get => categories;
            set
            {
                if (Equals(categories, value))
                {
                    return;
                }

                categories = value;
                OnPropertyChanged("Categories");
            }
        }

        string searchText;

        public string SearchText
        {
            get => searchText;
            set
            {
                if (string.Equals(searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        Command searchCommand;

        public Command SearchCommand
        {
            get => searchCommand;
            set
            {
                if (Equals(searchCommand, value))
                {
                    return;
                }

                searchCommand = value;
                OnPropertyChanged("SearchCommand");
            }
        }

        /// <summary>
        /// Backing field for the picker selection; null means no category filter.
        /// </summary>
        PickerItem categoryFilter;


        public PickerItem CategoryFilter
        {
            get => categoryFilter;
            set
            {
                if (Equals(categoryFilter, value))
                {
                    return;
                }

                // A different PickerItem instance with the same ID counts as unchanged, so it does
                // not start a reload.
                if (categoryFilter?.ID == value?.ID)
                {
                    return;
                }

                categoryFilter = value;
                OnPropertyChanged("CategoryFilter");
                // A real filter change reloads from the start: initialise(false) clears the end
                // flag and replaces the list using skip 0.
                initialise(false);
            }
        }

        private Command loadMoreCommand;

        public Command LoadMoreCommand
        {
            get => loadMoreCommand;
            set
            {
                if (Equals(loadMoreCommand, value))
                {
                    return;
                }

                loadMoreCommand = value;
                OnPropertyChanged("LoadMoreCommand");
            }
        }

        private Command<BrochureSummary> viewBrochureCommand;

        public Command<BrochureSummary> ViewBrochureCommand
        {
            get => viewBrochureCommand;
            set
            {
                if (Equals(viewBrochureCommand, value))
                {
                    return;
                }

                viewBrochureCommand = value;
                OnPropertyChanged("ViewBrochureCommand");
            }
        }

        private Command viewProductsCommand;

        public Command ViewProductsCommand
        {
            get => viewProductsCommand;
            set
            {
                if (Equals(viewProductsCommand, value))
                {
                    return;
                }

                viewProductsCommand = value;
                OnPropertyChanged("ViewProductsCommand");
            }
        }

        private Command clearFilterCommand;

        public Command ClearFilterCommand
        {
            get => clearFilterCommand;
            set
            {
                if (Equals(clearFilterCommand, value))
                {
                    return;
                }

                clearFilterCommand = value;
                OnPropertyChanged("ClearFilterCommand");
            }
        }

        /// <summary>
        /// Set when a load-more adds no new brochure; while it is true, load-more calls return at
        /// once until a replacing load clears it. takeCount is the page size, 10 per request.
        /// </summary>
        bool hasLoadedAllData = false;
        private int takeCount = 10;

        public BrochuresListViewModel()
        {
            // The first load passes loadMore as true, but Brochures is empty, so the skip is 0 and
            // the page is appended to an empty list. If that page is empty, the count stays 0 and
            // hasLoadedAllData is set straight away.
            initialise(true);
            LoadMoreCommand = new Command(() =>
            {
                initialise(true);
            });

            ViewBrochureCommand = new Command<BrochureSummary>((brochure) =>
            {
                viewBrochure(brochure);
            });

            ViewProductsCommand = new Command(async () => { await MainViewModel.Navigation.NavigateTo(ScreenType.ProductList); });

            // Goes through the CategoryFilter setter, which reloads only if a filter was set; if
            // it was already null, nothing happens.
            ClearFilterCommand = new Command(() => { CategoryFilter = null; });

            // Does not filter this list; it opens a new product list screen seeded with
            // SearchText, which initialise also sends as the keyword.
            SearchCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(new ProductsListViewModel(SearchText)));
        }

        async void viewBrochure(BrochureSummary brochure)
        {
            // A brochure without a URL opens in the in-app viewer; one with a URL opens as an
            // external link.
            if (string.IsNullOrEmpty(brochure.BrochureUrl))
            {
                await MainViewModel.Navigation.NavigateTo(new ViewBrochureViewModel(brochure));
            }
            else
            {
                MainViewModel.Instance.OpenExternalLink(brochure.BrochureUrl);
            }
        }

        async void initialise(bool loadMore)
        {
            // Once the end has been reached, load-more is a no-op; a replacing load always goes
            // ahead.
            if (hasLoadedAllData && loadMore)
            {
                return;
            }

            // A replacing load restarts paging, so the end flag must be cleared first.
            if (!loadMore)
            {
                hasLoadedAllData = false;
            }

            try
            {
                IsBusy = true;

                // Example: with 20 brochures shown, load-more asks for skip 20 and take 10, while
                // a replacing load asks for skip 0. A category ID of -1 and a null filter are both
                // sent as an empty string.
                var getInputs = new BrochureSearchByFilterParamsInput
                {
                    LanguageCode = Locale,
                    SkipCount = loadMore ? Brochures?.Count ?? 0 : 0,
                    TakeCount = takeCount,
                    FilterParameters = new FilterParameters
                    {
                        Categories = Equals(categoryFilter?.ID, -1) ? "" : categoryFilter?.ID?.ToString() ?? "",
                        Keyword = SearchText ?? ""
                    }
                };

                // The request header wraps the search inputs and is sent to the service along with
                // the auth token fetched next.
                var request = await MainViewModel.GetAppRequestHeader(getInputs);

                var subscriptionKey = await MainViewModel.GetAuthToken();
                var result = await Service.Service.VelverelService.GetBrochureListFilterable(request, subscriptionKey);

                // A null result or a null list leaves Brochures and the end flag as they were;
                // Categories is still rebuilt below.
                var brochureList = result?.BrochureList;

                if (brochureList != null)
                {
                    // This count is taken before the merge so the check below can tell whether the
                    // page added anything.
                    var currentBrochures = Brochures?.Count ?? 0;

                    if (Brochures == null || loadMore == false)
                    {
                        Brochures = new ObservableCollection<BrochureSummary>(result.BrochureList);
                    }
                    else
                    {
                        foreach (var brochure in result.BrochureList)
                        {
                            // Since we can update by loading more items, just be careful to only add ones not already in the list
                            if (Brochures.Any(b => b.BrochureId == brochure.BrochureId) == false)
                            {
                                Brochures.Add(brochure);
                            }
                        }
                    }

                    // Reaching the end also covers a page made only of already-shown brochures. A
                    // replacing load never sets the flag.
                    if (loadMore && currentBrochures == Brochures.Count)
                    {
                        // Nothing more added, so it's the end of the list
                        hasLoadedAllData = true;
                    }
                }

                if (result?.ApplicableCategories != null)
                {
                    // Rebuilt from every result, with fresh PickerItem instances made from each
                    // category's name and id. CategoryFilter keeps its old instance, which the
                    // setter matches by ID.
                    Categories = new ObservableCollection<PickerItem>(result.ApplicableCategories.Select(c=>new PickerItem(c.CategoryName, c.CategoryId)));
                }
                else
                {
                    Categories = new ObservableCollection<PickerItem>();
                }

                // Reached only on success; an exception clears IsBusy in the catch below.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// This override and the two below hand off to the base class helpers.
        /// </summary>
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
    }
}

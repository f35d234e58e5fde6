/*
 * Drives a paged, filterable product list screen: each request sends the current language, keyword
 * and selected category to the product service, then either replaces the list (new search or
 * category) or appends the next page (load more). initialise is the single loading path; the
 * constructors, LoadMoreCommand, SearchCommand and the CategoryFilter setter all reach it, and its
 * loadMore flag chooses between skipping past loaded items and starting from zero. The shared
 * hasLoadedAllData flag stops further load-more requests once a page adds nothing new, and any
 * fresh search clears it. Each product's AddedToList mark follows the main view model's active
 * list, both when pages are built and through a callback the constructors register there.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel
{
    public class ProductsListViewModel : ScreenViewModel
    {
        #region Private Members

        ObservableCollection<ViewModels.Velverel.Models.ProductViewModel> products;

        ObservableCollection<PickerItem> categories;

        private Base.Command loadMoreCommand;

        public override ScreenType ScreenType { get => ScreenType.ProductList; }

        public override MetricAppFeature AppFeature { get => MetricAppFeature.Velverel; }

        public override MetricAppFeatureSection? AppFeatureSection { get => MetricAppFeatureSection.Products; }

        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        /// <summary>
        /// Set when a load leaves the product count unchanged; while true, load-more calls return
        /// at once, until a non-load-more call clears it.
        /// </summary>
        private bool hasLoadedAllData;

        #endregion

        #region Public Properties

        public ObservableCollection<ViewModels.Velverel.Models.ProductViewModel> Products
        {
            get
            {
                return products;
            }
            set
            {
                if (Equals(products, value)) return;

                products = value;
                OnPropertyChanged(nameof(Products));
            }
        }

        public ObservableCollection<PickerItem> Categories
        {
            get
            {
                return categories;
            }
            set
            {
                if (Equals(categories, value)) return;

                categories = value;
                OnPropertyChanged(nameof(Categories));
            }
        }

        public Base.Command LoadMoreCommand
        {
            get
            {
                return loadMoreCommand;
            }
            set
            {
                if (Equals(loadMoreCommand, value)) return;

                loadMoreCommand = value;

                OnPropertyChanged(nameof(LoadMoreCommand));
            }
        }

        PickerItem categoryFilter;

        public PickerItem CategoryFilter
        {
            get
            {
                return categoryFilter;
            }
            set
            {
                // The reference check is followed by an ID check, so a different PickerItem
                // instance with the same ID (for example a rebuilt category list) neither replaces
                // the field nor triggers a reload.
                if (Equals(categoryFilter, value)) return;

                if (categoryFilter?.ID == value?.ID) return;

                categoryFilter = value;

                OnPropertyChanged(nameof(CategoryFilter));

                // Changing the category resets paging and reloads from the first page. Clearing
                // the filter (null, or the dropdown's blank item -1) searches across all categories.
                initialise(false);
            }
        }

        Base.Command<ViewModels.Velverel.Models.ProductViewModel> addProductCommand;

        public Base.Command<ViewModels.Velverel.Models.ProductViewModel> AddProductCommand
        {
            get
            {
                return addProductCommand;
            }
            set
            {
                if (Equals(addProductCommand, value)) return;

                addProductCommand = value;

                OnPropertyChanged(nameof(AddProductCommand));
            }
        }

        Base.Command<ViewModels.Velverel.Models.ProductViewModel> viewBrochureCommand;

        public Base.Command<ViewModels.Velverel.Models.ProductViewModel> ViewBrochureCommand
        {
            get
            {
                return viewBrochureCommand;
            }
            set
            {
                if (Equals(viewBrochureCommand, value)) return;

                viewBrochureCommand = value;

                OnPropertyChanged(nameof(ViewBrochureCommand));
            }
        }

        Base.Command clearFilterCommand;

        public Base.Command ClearFilterCommand
        {
            get
            {
                return clearFilterCommand;
            }
            set
            {
                if (Equals(clearFilterCommand, value)) return;

                clearFilterCommand = value;

                OnPropertyChanged(nameof(ClearFilterCommand));
            }
        }

        string searchText;

        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                // Setting the text alone does not search; SearchCommand has to run for the keyword
                // to reach a request.
                if (string.Equals(searchText, value, StringComparison.Ordinal)) return;

                searchText = value;

                OnPropertyChanged(nameof(SearchText));
            }
        }

        Base.Command searchCommand;

        public Base.Command SearchCommand
        {
            get
            {
                return searchCommand;
            }
            set
            {
                if (Equals(searchCommand, value)) return;

                searchCommand = value;

                OnPropertyChanged(nameof(SearchCommand));
            }
        }

        /// <summary>
        /// Page size for every request, and the step by which SkipCount grows as pages append.
        /// </summary>
        int takeCount = 10;
        #endregion
        #region Constructor

        public ProductsListViewModel()
        {
            // initialise is async void, so the constructor does not wait for the first page;
            // Products stays null until the response is handled.
            initialise(true);

            LoadMoreCommand = new Base.Command(() => initialise(true));

            AddProductCommand = new Base.Command<ViewModels.Velverel.Models.ProductViewModel>(addProduct);

            ViewBrochureCommand = new Base.Command<ViewModels.Velverel.Models.ProductViewModel>(viewBrochure);

            // Setting CategoryFilter to null goes through its setter, which reloads from the first
            // page unless the filter was already null.
            ClearFilterCommand = new Base.Command(() =>
            {
                CategoryFilter = null;
            });

            SearchCommand = new Base.Command(() => initialise(false));

            // Plain assignment, so this replaces whatever callback the shared VelverelViewModel
            // held before, and the most recently constructed list screen receives the updates.
            MainViewModel.Instance.VelverelViewModel.RetrievedActiveListProducts = delegate
            {
                if (Products != null)
                {
                    foreach (var p in Products)
                    {
                        // Recomputed for every loaded product by ProductId match; a null active
                        // list marks each product as not added.
                        p.AddedToList = MainViewModel.Instance.VelverelViewModel?.ActiveListProducts?.Any(prod => p?.ProductId == prod?.ProductId) ?? false;
                    }
                }
            };
        }

        public ProductsListViewModel(string searchText)
        {
            // Set before initialise so the very first page is already filtered by this keyword.
            SearchText = searchText;

            initialise(true);

            LoadMoreCommand = new Base.Command(() => initialise(true));

            AddProductCommand = new Base.Command<ViewModels.Velverel.Models.ProductViewModel>(addProduct);

            ViewBrochureCommand = new Base.Command<ViewModels.Velverel.Models.ProductViewModel>(viewBrochure);

            ClearFilterCommand = new Base.Command(() =>
            {
                CategoryFilter = null;
            });

            SearchCommand = new Base.Command(() => initialise(false));

            MainViewModel.Instance.VelverelViewModel.RetrievedActiveListProducts = delegate
            {
                if (Products != null)
                {
                    foreach (var p in Products)
                    {
                        p.AddedToList = MainViewModel.Instance.VelverelViewModel?.ActiveListProducts?.Any(prod => p?.ProductId == prod?.ProductId) ?? false;
                    }
                }
            };
        }

        private async void addProduct(ViewModels.Velverel.Models.ProductViewModel product)
        {
            // Products already marked as added are ignored, so a repeated tap sends no second
            // request.
            if (product.AddedToList) return;

            bool? result = await MainViewModel.Instance.VelverelViewModel.AddProductToList(product);

            // A null result leaves the product untouched; a true or false value is passed on to
            // AddToList.
            if (result.HasValue)
            {
                product.AddToList(result.Value);
            }
        }

        private async void viewBrochure(ViewModels.Velverel.Models.ProductViewModel product)
        {
            await MainViewModel.Navigation.NavigateTo(new ViewBrochureViewModel(product));
        }

        async void initialise(bool loadMore)
        {
            // Load-more is refused once all data is in, but a fresh search always proceeds because
            // it resets the flag first.
            if (hasLoadedAllData && loadMore) return;

            if (!loadMore) hasLoadedAllData = false;

            IsBusy = true;

            // SkipCount example: with 20 products shown and loadMore true, SkipCount is 20 and
            // TakeCount 10; with loadMore false, or Products still null, SkipCount is 0.
            var input = new ProductSearchByFilterParamsInput
            {
                LanguageCode = Locale,
                SkipCount = loadMore ? (Products?.Count ?? 0) : 0,
                TakeCount = takeCount,
                FilterParameters = new FilterParameters
                {
                    Categories = Equals(categoryFilter?.ID, -1) ? "" : categoryFilter?.ID.ToString() ?? "",
                    Keyword = SearchText ?? ""
                }
            };

            ProductsFilterable result;
            try
            {
                var request = await MainViewModel.GetAppRequestHeader(input);

                string token = await MainViewModel.GetAuthToken();

                result = await Lorredex.Consumer.Mobile.Service.Service.VelverelService.GetProductListFilterable(request, token);
            }
            catch (Exception ex)
            {
                // Failures in the header, token or service call are logged and treated like an
                // empty response below.
                LoggingHelper.LogError(ex, "ProductsList.Initialise");
                result = null;
            }

            // A null response, or a failed call, clears IsBusy and keeps the current products and
            // categories as they are.
            if (result == null)
            {
                IsBusy = false;
                return;
            }

            if (result.ProductList != null)
            {
                // A fresh search counts from 0, so an empty first page also sets hasLoadedAllData
                // and blocks load-more until the next search or category change.
                int previousCount = loadMore ? (Products?.Count ?? 0) : 0;

                // Products is replaced with a new collection instead of being cleared, which
                // raises the Products change notification through the setter.
                if (Products == null || !loadMore)
                {
                    Products = new ObservableCollection<ViewModels.Velverel.Models.ProductViewModel>(result.ProductList.Select(p =>
                    {
                        var productViewModel = new ViewModels.Velverel.Models.ProductViewModel(p);

                        if (MainViewModel.Instance.VelverelViewModel.ActiveListProducts?.Any(l => l.ProductId == p.ProductId) ?? false)
                        {
                            productViewModel.AddedToList = true;
                        }

                        return productViewModel;
                    }));
                }
                else
                {
                    foreach (var product in result.ProductList)
                    {
                        var productViewModel = new ViewModels.Velverel.Models.ProductViewModel(product);

                        if (MainViewModel.Instance.VelverelViewModel.ActiveListProducts?.Any(l => l.ProductId == product.ProductId) ?? false)
                        {
                            productViewModel.AddedToList = true;
                        }

                        // Items already in the list by ProductId are skipped, so an overlapping
                        // page does not create duplicates and may add fewer than it returned.
                        if (!Products.Any(p => p.ProductId == product.ProductId))
                        {
                            Products.Add(productViewModel);
                        }
                    }
                }

                // Example: 20 products shown, the next page returns 10 that are all already
                // present, the count stays 20 and the flag is set; a page that adds even one
                // product leaves it clear.
                if (previousCount == Products.Count)
                {
                    hasLoadedAllData = true;
                }
            }

            // Categories are rebuilt from every successful response, load-more included, and a
            // missing category list yields an empty picker rather than keeping the old one.
            if (result.ApplicableCategories != null)
            {
                Categories = new ObservableCollection<PickerItem>(result.ApplicableCategories.Select(c => new PickerItem(c.CategoryName, c.CategoryId, null, null)));
            }
            else
            {
                Categories = new ObservableCollection<PickerItem>();
            }

            // IsBusy is cleared here on success and earlier on a null result, so both paths end
            // with the screen no longer busy.
            IsBusy = false;
        }

        /// <summary>
        /// These three lifecycle overrides only forward to their lower-case counterparts; this
        /// class adds no logic of its own at these points.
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

        #endregion
    }
}

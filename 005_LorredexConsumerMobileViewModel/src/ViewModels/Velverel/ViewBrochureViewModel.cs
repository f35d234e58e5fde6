/*
 * Shows one brochure. The constructor records the brochure id and starting page. initialise then
 * downloads the PDF through VelverelService, decodes its base64 content, saves it through
 * StorageHelper and exposes the path in PDFPath. Only after a successful download is the first
 * batch of products loaded. LoadMoreProductsCommand appends further batches, skipping as many
 * products as are already shown. IsBusy guards the download and each product load, so a load
 * requested while another is running is dropped. Each product is marked as added when the active
 * shopping list already holds its id.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel.Models;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel
{
    /// <summary>
    /// Shows one brochure's PDF in the app, opened at its first page or at the page of a chosen
    /// product, with the brochure's products in a strip that loads more as it scrolls. The PDF is
    /// saved to a file that the page deletes when it is left.
    /// </summary>
    public class ViewBrochureViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.ViewBrochure;
        public override MetricAppFeature AppFeature => MetricAppFeature.Velverel;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.ViewBrochure;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        public override void HandleLocaleChange() => handleLocaleChange();
        public override void OnResume() => onResume();
        public override void OnStart() => onStart();

        /// <summary>
        /// Batch size for each product request.
        /// </summary>
        private const int takeCount = 10;

        private readonly int brochureId;
        /// <summary>
        /// Set by a load-more that adds no new product; after that load-more returns at once. A
        /// first load does not reset it.
        /// </summary>
        private bool hasLoadedAllProducts;

        private string pdfPath;
        public string PDFPath
        {
            get => pdfPath;
            set
            {
                if (string.Equals(pdfPath, value, StringComparison.Ordinal)) return;
                pdfPath = value;
                OnPropertyChanged(nameof(PDFPath));
            }
        }

        private int pageIndex;
        public int PageIndex
        {
            get => pageIndex;
            set
            {
                if (pageIndex == value) return;
                pageIndex = value;
                OnPropertyChanged(nameof(PageIndex));
            }
        }

        private ObservableCollection<ProductViewModel> products;
        public ObservableCollection<ProductViewModel> Products
        {
            get => products;
            set
            {
                if (Equals(products, value)) return;
                products = value;
                OnPropertyChanged(nameof(Products));
                OnPropertyChanged(nameof(HasProducts));
            }
        }

        /// <summary>
        /// Computed from the collection, so it is raised by the Products setter and again after
        /// appending, since adding to the collection does not raise it.
        /// </summary>
        public bool HasProducts => Products?.Any() ?? false;

        private bool showProductsView;
        public bool ShowProductsView
        {
            get => showProductsView;
            set
            {
                if (showProductsView == value) return;
                showProductsView = value;
                OnPropertyChanged(nameof(ShowProductsView));
            }
        }

        public Command ShowProductsCommand { get; }

        public Command LoadMoreProductsCommand { get; }

        /// <summary>
        /// Page 0 opens the brochure at its first page.
        /// </summary>
        public ViewBrochureViewModel(BrochureSummary brochure) : this(brochure.BrochureId, 0)
        {
        }

        /// <summary>
        /// Opens the product's brochure at the page the product is on.
        /// </summary>
        public ViewBrochureViewModel(ProductViewModel product) : this(product.BrochureId, product.PageIndex)
        {
        }

        private ViewBrochureViewModel(int brochureId, int pageIndex)
        {
            this.brochureId = brochureId;
            PageIndex = pageIndex;
            ShowProductsCommand = new Command(() => ShowProductsView = true);
            // true makes each load append after the products already shown.
            LoadMoreProductsCommand = new Command(() => loadProducts(true));
            // async void, so the constructor returns before the download has finished.
            initialise();
        }

        /// <summary>
        /// Downloads the PDF first, then the first page of products. A failed download is reported
        /// and leaves the viewer empty.
        /// </summary>
        private async void initialise()
        {
            IsBusy = true;
            try
            {
                var request = await MainViewModel.GetAppRequestHeader(brochureId);
                var pdf = await VelverelService.DownloadBrochurePDF(request, await MainViewModel.GetAuthToken());
                // A null result is handled the same way as an exception: alert, no PDF and no
                // products.
                if (pdf == null)
                {
                    // IsBusy is cleared before the alert on this path, and no products are loaded.
                    IsBusy = false;
                    await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body", "alert.ok");
                    return;
                }
                // Invalid base64 makes Convert.FromBase64String throw, which the catch below
                // reports as a failed download.
                PDFPath = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(pdf.Content), pdf.FileName);
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "ViewBrochure.DownloadBrochurePDF");
                IsBusy = false;
                await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body", "alert.ok");
                return;
            }
            // Must be cleared first: loadProducts returns at once while IsBusy is true.
            IsBusy = false;
            loadProducts(false);
        }

        /// <summary>
        /// Loads the brochure's products in page order, ten at a time. loadMore appends after those
        /// shown; once a page adds nothing, further load-more requests are ignored.
        /// </summary>
        private async void loadProducts(bool loadMore)
        {
            // A first load (loadMore false) still runs after hasLoadedAllProducts is set.
            if (IsBusy || (loadMore && hasLoadedAllProducts)) return;

            IsBusy = true;
            try
            {
                var input = new ProductSearchByFilterParamsInput
                {
                    LanguageCode = Locale,
                    SkipCount = loadMore ? (Products?.Count ?? 0) : 0,
                    TakeCount = takeCount,
                    IsInPageIndexOrder = true,
                    FilterParameters = new FilterParameters
                    {
                        BrochureId = brochureId.ToString()
                    }
                };
                var result = await VelverelService.GetProductListFilterable(await MainViewModel.GetAppRequestHeader(input), await MainViewModel.GetAuthToken());
                if (result?.ProductList != null)
                {
                    // The active list is read once per batch, so each product's AddedToList
                    // reflects the list at load time.
                    var activeListProducts = MainViewModel.Instance.VelverelViewModel.ActiveListProducts;
                    // Select is lazy, so the product view models are created when the collection
                    // or the filter below enumerates it.
                    var loaded = result.ProductList.Select(p => new ProductViewModel(p)
                    {
                        AddedToList = activeListProducts?.Any(l => l.ProductId == p.ProductId) ?? false
                    });

                    // A first load, or one with no collection yet, replaces the collection instead
                    // of appending.
                    if (Products == null || !loadMore)
                    {
                        Products = new ObservableCollection<ProductViewModel>(loaded);
                    }
                    else
                    {
                        int previousCount = Products.Count;
                        // Products already shown, matched by ProductId, are skipped. Example: with
                        // 20 shown, a batch of 10 known products leaves the count at 20, which
                        // marks everything as loaded.
                        foreach (var product in loaded.Where(p => Products.All(shown => shown.ProductId != p.ProductId)))
                        {
                            Products.Add(product);
                        }
                        hasLoadedAllProducts = Products.Count == previousCount;
                        OnPropertyChanged(nameof(HasProducts));
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is only logged; products and hasLoadedAllProducts stay as they were,
                // so a later load-more can try again.
                LoggingHelper.LogError(e, "ViewBrochure.GetProductListFilterable");
            }
            IsBusy = false;
        }
    }
}

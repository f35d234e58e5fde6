/*
 * Drives the specification step of buying postage. The user picks a destination country group,
 * answers whether an international parcel is goods, picks a weight boundary, and then chooses a
 * size option fetched for that destination and weight. Construction starts an unawaited load of
 * country groups and weight boundaries. The selection setters cascade: a new destination resets
 * IsGoods and refetches sizes when a weight is chosen, and every weight change refetches sizes. A
 * local XL option with key 999 is appended to each fetched list. Selecting it raises an error flag
 * through the constructor's callback and blocks CanProceedToNextStep. PopulateOrder copies the
 * goods flag and barcode prefix into the order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.BuyPostage;
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.PriceMatrix;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using System.Collections.Generic;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage.Model;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage
{
    public class BuyPostageSpecificationViewModel : StepViewModel
    {
        /// <summary>
        /// Key given to the locally added XL option. Selecting that key sets ShowTransportTypeError
        /// and makes CanProceedToNextStep fail.
        /// </summary>
        const int XLProductTypeId = 999;

        /// <summary>
        /// Owner callback that receives the XL error state each time SelectedTransportType actually
        /// changes. Clearing the selection passes false.
        /// </summary>
        Action<bool> updateXLError;

        Command showServiceOptionsCommand;
        /// <summary>
        /// Assigned from outside. When present, it is executed after each successful size-option
        /// fetch.
        /// </summary>
        public Command ShowServiceOptionsCommand
        {
            get
            {
                return showServiceOptionsCommand;
            }
            set 
            {
                if (object.Equals(showServiceOptionsCommand, value))
                    return;
                showServiceOptionsCommand = value;
                OnPropertyChanged(nameof(ShowServiceOptionsCommand));
            }
        }

        public BuyPostageSpecificationViewModel(Action<bool> handleXLErrorState)
        {
            updateXLError = handleXLErrorState;
            initialise();

            // The busy flag goes on the screen that is current at the moment of the tap. It is
            // cleared on that same instance after navigation, even though SendReceive is current
            // by then.
            SendReceiveCommand = new Command(async () =>
            {
                var currentVM = MainViewModel.Navigation.CurrentScreenViewModel;

                currentVM.IsBusy = true;
                await MainViewModel.Navigation.NavigateTo(ScreenType.SendReceive);
                currentVM.IsBusy = false;
            });
        }

        /// <summary>
        /// Country groups load first, and a failure there is logged and skipped. Weight boundaries
        /// load after that either way, and a failure in that load is logged as well.
        /// </summary>
        private async void initialise()
        {
            try
            {
                var countryGroups = await Lorredex.Consumer.Mobile.Service.Service.BuyPostageService.GetCountryGroups();

                // A null result still produces an empty collection, but an exception leaves
                // CountryGroups null.
                if (countryGroups != null)
                {
                    CountryGroups = new ObservableCollection<CountryGroup>(countryGroups);
                }
                else
                {
                    CountryGroups = new ObservableCollection<CountryGroup>();
                }
            }

            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "BuyPostageSpecification.Initialise");
            }

            // Load weight boundaries.
            try
            {
                // The returned collection is discarded. The call is made so that WeightBoundaries
                // is cached before the user opens the picker.
                await getWeightBoundaries();
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "BuyPostageSpecification.Initialise");
            }
        }

        ObservableCollection<CountryGroup> countryGroups;
        public ObservableCollection<CountryGroup> CountryGroups
        {
            get
            {
                return countryGroups;
            }

            // Private setter, so only initialise replaces the list.
            private set
            {
                if (object.Equals(countryGroups, value)) return;
                countryGroups = value;
                OnPropertyChanged(nameof(CountryGroups));
            }
        }

        CountryGroup selectedCountryGroup;
        public CountryGroup SelectedCountryGroup
        {
            get
            {
                return selectedCountryGroup;
            }

            set
            {
                if (object.Equals(selectedCountryGroup, value)) return;
                selectedCountryGroup = value;
                OnPropertyChanged(nameof(SelectedCountryGroup));

                // Trigger dependent logic.
            
                OnPropertyChanged(nameof(IsDomestic));
                OnPropertyChanged(nameof(ShowGoodsInternational));
                OnPropertyChanged(nameof(ShowWeight));
                
                // IsDomestic can only be true when a group is selected, so IsGoods is reset
                // whenever the new group is non-null. Clearing the group to null leaves IsGoods
                // unchanged.
                if ((selectedCountryGroup != null || IsDomestic))
                    IsGoods = null;
                    
                // Sizes depend on both destination and weight, so they are refetched only once a
                // weight exists.
                if (HasSelectedWeightBoundary)
                    getSizeOptions();

            }
        }

        public bool IsDomestic
        {
            get
            {
                // Key 0 marks the domestic group. With no group selected, the null key compares
                // unequal to 0, so the result is false.
                return SelectedCountryGroup?.Key == 0;
            }

        }

        public bool ShowGoodsInternational
        {
            get
            {
                return SelectedCountryGroup != null && !IsDomestic;
            }
        }

        bool? isGoods;
        public bool? IsGoods
        {
            get
            {
                return isGoods;
            }
            set
            {
                    if (isGoods == value)
                        return;
                isGoods = value;
                OnPropertyChanged(nameof(ShowWeight));
                // ShowWeight is raised as well because weight visibility depends on whether goods
                // has been answered.
                OnPropertyChanged(nameof(IsGoods));
            }
        }
        
        public bool ShowWeight
        {
            get
            {
                // Example: an international group with key 3 and IsGoods still null hides the
                // weight. Answering either true or false shows it.
                return IsGoods.HasValue || IsDomestic;
            }
        }

        PickerItem selectedWeightBoundary;

        public PickerItem SelectedWeightBoundary
        {
            get
            {
                return selectedWeightBoundary;
            }
            set
            {
                if (object.Equals(selectedWeightBoundary, value)) return;
                selectedWeightBoundary = value;
                OnPropertyChanged(nameof(SelectedWeightBoundary));
                OnPropertyChanged(nameof(HasSelectedWeightBoundary));


                // Every weight change refetches size options. Clearing the weight to null empties
                // the size list in getSizeOptions.
                getSizeOptions();
            }
        }

        public bool HasSelectedWeightBoundary
        {
            get
            {
                return SelectedWeightBoundary != null;
            }
        }

        IEnumerable<PickerItem> weightBoundaries;

        /// <summary>
        /// Cached after the first load. Both WeightBoundariesAsync and getWeightBoundaries read
        /// this cache.
        /// </summary>
        IEnumerable<PickerItem> WeightBoundaries
        {
            get
            {
                return weightBoundaries;
            }
            
            set
            {
                if (object.Equals(weightBoundaries, value)) return;
                weightBoundaries = value;
                OnPropertyChanged(nameof(WeightBoundariesAsync));
                OnPropertyChanged(nameof(WeightBoundaries));
            }
        }

        /// <summary>
        /// Each read returns a new collection. If it is read while the initial load is still
        /// running, a second request starts, because the cache is filled only when a request
        /// completes.
        /// </summary>
        public Task<ObservableCollection<PickerItem>> WeightBoundariesAsync
        {
            get
            {
                if (this.weightBoundaries == null)
                {
                    return getWeightBoundaries();
                }

                return Task.FromResult(new ObservableCollection<PickerItem>(this.weightBoundaries));
            }
        }

        private async Task<ObservableCollection<PickerItem>> getWeightBoundaries()
        {
            if (WeightBoundaries == null)
            {
                var boundaryWeights = await Lorredex.Consumer.Mobile.Service.Service.BuyPostageService.GetWeightBoundaries();
            
                // Each boundary's Maximum becomes the picker item's ID, and getSizeOptions later
                // reads that ID as the weight. Select is deferred, so every enumeration creates
                // new PickerItem instances from the stored result.
                WeightBoundaries = boundaryWeights.GetBuyPostageWeightBoundaries().Select(w => new PickerItem(w.Text, w.Maximum));
            }

            return new ObservableCollection<PickerItem>(WeightBoundaries);
        }
        
        ObservableCollection<TransportType> transportTypes;
        public ObservableCollection<TransportType> TransportTypes
        {
            get 
            {
                return transportTypes;
            }
            set
            {
                if (object.Equals(transportTypes, value))
                    return;
                transportTypes = value;
                OnPropertyChanged(nameof(TransportTypes));
            }
        }

        TransportType selectedTransportType;
        public TransportType SelectedTransportType
        {
            get
            {
                return selectedTransportType;
            }
            set
            {
                if (object.Equals(selectedTransportType, value)) return;
                selectedTransportType = value;
                OnPropertyChanged(nameof(SelectedTransportType));

                // Selecting the XL entry (key 999) sets the flag, any other key or null clears it,
                // and the owner is notified either way.
                ShowTransportTypeError = value?.Key == XLProductTypeId;
                updateXLError?.Invoke(ShowTransportTypeError);
            }
        }
    
        bool showTransportTypeError;
        public bool ShowTransportTypeError
        {
            get { return showTransportTypeError; }
            set
            {
                if (showTransportTypeError == value) return;
                showTransportTypeError = value;
                OnPropertyChanged(nameof(ShowTransportTypeError));
            }
        }
       /// <summary>
       /// Runs unawaited from the destination and weight setters, so overlapping calls can finish
       /// in any order. Whichever finishes last sets TransportTypes.
       /// </summary>
       private async void getSizeOptions()
        {
            // With no weight or no destination chosen the list is simply emptied.
            if (selectedWeightBoundary == null || selectedCountryGroup == null)
            {
                TransportTypes = new ObservableCollection<TransportType>();
                return;
            }

            // Options are fetched only when the weight ID is a decimal other than -1. Every
            // other case shows the weight-too-high alert and empties the list.
            if (selectedWeightBoundary.ID is decimal weightBoundaryMax
                && weightBoundaryMax != -1)
                {
                    // Busy is set on MainViewModel rather than this step, and the finally block
                    // clears it on both success and failure.
                    MainViewModel.IsBusy = true;
                    try
                    {
                        // The request uses the destination group key and the weight boundary's
                        // maximum as the weight limit.
                        var transportTypes =  await Lorredex.Consumer.Mobile.Service.Service.BuyPostageService.GetSizeOptions(selectedCountryGroup.Key, weightBoundaryMax);
                    
                        // The translated XL description fills all four slots of the
                        // TranslationString, and the name is the literal "XL" in each slot.
                        string extraLargeDescription =  MainViewModel.TranslationManager.GetTranslation("buy_postage.extra_large_description");
                        transportTypes.Add(
                            new TransportType{
                                Name = new TranslationString("XL", "XL", "XL", "XL"),
                                Description = new TranslationString(extraLargeDescription, extraLargeDescription, extraLargeDescription, extraLargeDescription),
                                Key = XLProductTypeId,
                                DefaultExtras = new List<Extra>(),
                                IncoTermsGroups = new List<IncoTermsGroup>(),
                                CountryGroups = new List<PricedCountryGroup>(),
                                Tag = "",
                                BuyPostageIconPath = "/assets/icons/buy-postage/extraLarge@3x.png",
                                Properties =  new List<Lorredex.Consumer.Mobile.Model.SendReceive.Property>(),
                                MinimumDeliveryDays = 0,
                                MaximumDeliveryDays = 0,
                                SpecialExtras = new List<Pricing>(),
                                IsAvailableForBulk = false,
                                ProductTypeId = ProductType.Standard,
                                BarcodePrefix = null,
                            });

                        TransportTypes = new ObservableCollection<TransportType>(transportTypes);

                        // Because XL is always appended, a count of 1 means the service returned
                        // no options. In that case XL is auto-selected, which raises the XL error.
                        if (TransportTypes.Count == 1)
                            SelectedTransportType = TransportTypes[0];
                    }
                    catch (Exception ex)
                    {
                        LoggingHelper.LogError(ex, "BuyPostageSpecification.GetSizeOptions");
                        TransportTypes = new ObservableCollection<TransportType>();
                        // After a failure the method returns without running
                        // ShowServiceOptionsCommand, while the finally block still clears busy.
                        return;
                    }
                    finally
                    {
                        MainViewModel.IsBusy = false;
                    }

                    if (ShowServiceOptionsCommand != null)
                        ShowServiceOptionsCommand.Execute(null);
                    
                    return;
                }
            
            // Reached when the weight ID is not a decimal or equals -1. The alert is awaited
            // before the list is emptied.
            await MainViewModel.Navigation.ShowAlertTranslated("buy_postage.weight_range_too_high", "buy_postage.weight_range_too_high_body", "alert.ok");
            
            TransportTypes = new ObservableCollection<TransportType>();
        }


        Command sendReceiveCommand;
        public Command SendReceiveCommand
        {
            get
            {
                return sendReceiveCommand;
            }

            set
            {
                if (object.Equals(sendReceiveCommand, value))
                    return;
                sendReceiveCommand = value;
                OnPropertyChanged(nameof(SendReceiveCommand));
            }
        }

        public override bool CanProceedToNextStep()
        {
            // Setting this flag makes validation errors visible even when the check passes.
            // Example: an international group, IsGoods false, a weight, and a non-XL size returns
            // true. A domestic group skips the goods condition.
            ForceShowValidationErrors = true;
            return SelectedCountryGroup != null 
                && ((IsDomestic || IsGoods.HasValue))
                && SelectedWeightBoundary != null
                && (SelectedTransportType != null && SelectedTransportType.Key != XLProductTypeId);
        }

        internal BuyPostageOrder PopulateOrder(BuyPostageOrder order)
        {
            // Domestic always gives false. International gives false when the goods answer is
            // false or still unanswered.
            order.IsGoodsInternational = !IsDomestic && (IsGoods ?? false);
            // SelectedTransportType must be non-null here, so call this only after
            // CanProceedToNextStep has returned true.
            order.BarcodePrefix =  SelectedTransportType.BarcodePrefix;
            
            return order;
        }

        /// <summary>
        /// Clearing the destination already resets IsGoods. Clearing the weight triggers
        /// getSizeOptions, which empties the size list.
        /// </summary>
        internal override void Clear()
        {
            SelectedCountryGroup = null;
            IsGoods = null;
            SelectedWeightBoundary = null;
            // Clearing the weight empties TransportTypes but leaves the selection in place, so it
            // is cleared here. If XL was selected, this sends false to the owner callback.
            SelectedTransportType = null;
        }

        /// <summary>
        /// This step has no work to do on resume.
        /// </summary>
        internal override void OnResume()
        {
            
        }
    }
}

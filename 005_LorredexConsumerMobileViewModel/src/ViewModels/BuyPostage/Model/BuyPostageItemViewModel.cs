/*
 * Holds display data for buying postage: a postage item whose properties raise change
 * notifications for data binding, and a weight band that formats its bounds as a gram label. Each
 * item setter returns early when the new value equals the stored one, so listeners only hear about
 * real changes. The weight band treats a maximum of -1 as having no upper limit.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage.Model
{
    public class BuyPostageItemViewModel : BaseViewModel
    {
        private int _index;
        private string _destinationName;
        private string _destinationDesc;
        private string _contentsName;
        private string _weightRange;
        private string _sizeName;
        private string _sizeDesc;
        private decimal _price;
        private string _userReference;

        public int Index
        {
            get => _index;
            set
            {
                if (_index == value) return;
                _index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        public string DestinationName
        {
            get => _destinationName;
            set
            {
                // The static string.Equals compares ordinally and accepts nulls, so assigning null
                // over null, or the same text again, raises no notification.
                if (string.Equals(_destinationName, value)) return;
                _destinationName = value;
                OnPropertyChanged(nameof(DestinationName));
            }
        }

        public string DestinationDesc
        {
            get => _destinationDesc;
            set
            {
                if (string.Equals(_destinationDesc, value)) return;
                _destinationDesc = value;
                OnPropertyChanged(nameof(DestinationDesc));
            }
        }

        public string ContentsName
        {
            get => _contentsName;
            set
            {
                if (string.Equals(_contentsName, value)) return;
                _contentsName = value;
                OnPropertyChanged(nameof(ContentsName));
            }
        }

        public string WeightRange
        {
            get => _weightRange;
            set
            {
                if (string.Equals(_weightRange, value)) return;
                _weightRange = value;
                OnPropertyChanged(nameof(WeightRange));
            }
        }

        public string SizeName
        {
            get => _sizeName;
            set
            {
                if (string.Equals(_sizeName, value)) return;
                _sizeName = value;
                OnPropertyChanged(nameof(SizeName));
            }
        }

        public string SizeDesc
        {
            get => _sizeDesc;
            set
            {
                if (string.Equals(_sizeDesc, value)) return;
                _sizeDesc = value;
                OnPropertyChanged(nameof(SizeDesc));
            }
        }

        public decimal Price
        {
            get => _price;
            set
            {
                // Decimal equality compares value, not scale, so replacing 1.0 with 1.00 keeps the
                // old value and raises nothing.
                if (Equals(_price, value)) return;
                _price = value;
                OnPropertyChanged(nameof(Price));
            }
        }

        public string UserReference
        {
            get => _userReference;
            set
            {
                if (string.Equals(_userReference, value)) return;
                _userReference = value;
                OnPropertyChanged(nameof(UserReference));
            }
        }
    }

    public class BuyPostageWeightBoundary
    {
        public BuyPostageWeightBoundary(decimal minimum, decimal maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public decimal Minimum { get; set; }

        /// <summary>
        /// The constructor only accepts a non-null decimal, so Maximum starts with a value; -1
        /// marks the open-ended top band.
        /// </summary>
        public decimal? Maximum { get; set; }


        /// <summary>
        /// decimal.ToInt32 truncates toward zero, so (250.9, 500) gives "250-500g" and (2000, -1)
        /// gives "2000g +". It throws OverflowException for values outside the int range.
        /// </summary>
        public string Text => Maximum != -1
                ? $"{decimal.ToInt32(Minimum)}-{decimal.ToInt32(Maximum.Value)}g"
                : $"{decimal.ToInt32(Minimum)}g +";

    }

}

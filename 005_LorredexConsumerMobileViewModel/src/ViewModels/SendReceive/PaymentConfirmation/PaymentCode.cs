/*
 * Holds one payment code with the parcel limits it allows, the text describing them, and its
 * completion, expiry and expiry-date state, all exposed through change notifications. Every setter
 * returns early when the new value equals the stored one, so a no-op assignment raises nothing.
 * Three flags are computed on read rather than stored: HasDimensions from the three size limits,
 * HasMaxWeight from the weight limit and IsAvailable from the two status flags. Each setter that
 * feeds a flag raises the flag's notification before its own, so listeners re-read the flag
 * whenever one of its inputs changes.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation
{
    public class PaymentCode : BaseViewModel
    {
        private string code;

        private int index;

        private decimal? maxLength;

        private decimal? maxWidth;

        private decimal? maxHeight;

        private decimal? maxWeight;

        private string weightUnit;

        private string weightDescription;

        private bool isCompleted;

        private bool isExpired;

        private DateTime? expiryDate;

        private string sizeDescription;

        public string Code
        {
            get => code;
            set
            {
                // Ordinal comparison is case-sensitive, so changing "ab12" to "AB12" counts as a
                // change and notifies.
                if (string.Equals(code, value, StringComparison.Ordinal))
                    return;
                code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        public int Index
        {
            get => index;
            set
            {
                if (index == value)
                    return;
                index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        public decimal? MaxLength
        {
            get => maxLength;
            set
            {
                // Decimal equality ignores trailing zeros, so replacing 5.0 with 5.00 returns here
                // without notifying; null equals null, while null against 0 counts as a change.
                if (maxLength == value)
                    return;
                maxLength = value;
                // HasDimensions has no setter of its own, so it is re-announced here, and the same
                // is done in the width and height setters.
                OnPropertyChanged(nameof(HasDimensions));
                OnPropertyChanged(nameof(MaxLength));
            }
        }


        
        public decimal? MaxWidth
        {
            get => maxWidth;
            set
            {
                if (maxWidth == value)
                    return;
                maxWidth = value;
                OnPropertyChanged(nameof(HasDimensions));
                OnPropertyChanged(nameof(MaxWidth));
            }
        }


        
        public decimal? MaxHeight
        {
            get => maxHeight;
            set
            {
                if (maxHeight == value)
                    return;
                maxHeight = value;
                OnPropertyChanged(nameof(HasDimensions));
                OnPropertyChanged(nameof(MaxHeight));
            }
        }

        /// <summary>
        /// True only when all three limits are set; a limit of 0 still counts as set, since only
        /// null is tested.
        /// </summary>
        public bool HasDimensions => MaxLength != null && MaxWidth != null && MaxHeight != null;

        public decimal? MaxWeight
        {
            get => maxWeight;
            set
            {
                if (maxWeight == value)
                    return;
                maxWeight = value;
                OnPropertyChanged(nameof(HasMaxWeight));
                OnPropertyChanged(nameof(MaxWeight));
            }
        }


        
        public string WeightUnit
        {
            get => weightUnit;
            set
            {
                if (string.Equals(weightUnit, value, StringComparison.Ordinal))
                    return;
                weightUnit = value;
                OnPropertyChanged(nameof(WeightUnit));
            }
        }

        public string WeightDescription
        {
            get => weightDescription;
            set
            {
                if (string.Equals(weightDescription, value, StringComparison.Ordinal))
                    return;
                weightDescription = value;
                OnPropertyChanged(nameof(WeightDescription));
            }
        }

        /// <summary>
        /// A weight limit of 0 still makes this true; only null makes it false.
        /// </summary>
        public bool HasMaxWeight => MaxWeight != null;


        public bool IsCompleted
        {
            get => isCompleted;
            set
            {
                if (isCompleted == value)
                    return;

                isCompleted = value;
                OnPropertyChanged(nameof(IsAvailable));
                OnPropertyChanged(nameof(IsCompleted));
            }
        }


        public bool IsExpired
        {
            get => isExpired;
            set
            {
                if (isExpired == value)
                    return;

                isExpired = value;
                OnPropertyChanged(nameof(IsAvailable));
                OnPropertyChanged(nameof(IsExpired));
            }
        }

        /// <summary>
        /// For example, IsCompleted false and IsExpired true gives false; the code is available
        /// only when both are false, and ExpiryDate is not consulted.
        /// </summary>
        public bool IsAvailable => !IsCompleted && !IsExpired;


        
        public DateTime? ExpiryDate
        {
            get => expiryDate;
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in its Kind
                // returns here without notifying.
                if (expiryDate == value)
                    return;
                expiryDate = value;
                OnPropertyChanged(nameof(ExpiryDate));
            }
        }

        public string SizeDescription
        {
            get => sizeDescription;
            set
            {
                if (string.Equals(sizeDescription, value, StringComparison.Ordinal))
                    return;
                sizeDescription = value;
                OnPropertyChanged(nameof(SizeDescription));
            }
        }

    }
}

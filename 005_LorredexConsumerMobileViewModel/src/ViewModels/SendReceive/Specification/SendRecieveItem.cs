/*
 * Represents one parcel being specified, either by three whole-number dimensions or, when
 * dimensions are unknown, by a single volume. The owner passes a callback that every dimension and
 * volume setter calls after a real change, so the owner learns of each edit. Values come from a
 * stored parcel, from the user, or from an AR measurement command that fills all three dimensions
 * at once. CanProceedToNextStep validates the active mode, GetVolumeInM derives a volume from the
 * dimensions or returns Volume as is, and Clear resets the item to zeros.
 */
using System;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Specification
{

    public class SendRecieveItem : StepViewModel
    {

        private System.Action valueChanged;

        private int index;

        private bool isUnknownDimensions;

        private int? width;

        private int? length;

        private int? height;

        private decimal? volume;

        private Command arMeasurementCommand;

        public SendRecieveItem(int index, Action valueChanged)
        {
            ValueChanged = valueChanged;
            Index = index;
            ARMeasurementCommand = new Command(async () =>
            {
                // A null result leaves all three dimensions as they were; otherwise each
                // assignment below calls ValueChanged on its own when it changes the value, so one
                // reading can call the callback up to three times.
                var measure = await MainViewModel.Navigation.GetARMeasurement();
                if (measure != null)
                {
                    // The reading is in metres, scaled to whole centimetres, so 0.42 becomes 42. Z maps
                    // to length, X to width and Y to height.
                    Length = Convert.ToInt32(measure.Value.Z * 100);
                    // Convert.ToInt32 rounds to nearest rather than truncating: 42.6 becomes 43,
                    // and an exact half goes to the even neighbour.
                    Width = Convert.ToInt32(measure.Value.X * 100);
                    Height = Convert.ToInt32(measure.Value.Y * 100);
                }
            });
        }

        /// <summary>
        /// A null ParcelNo becomes index 0. The chained constructor has already stored the
        /// callback, so copying the parcel's dimensions below calls ValueChanged for each one that
        /// is not null.
        /// </summary>
        public SendRecieveItem(Parcel parcel, Action valueChanged) : this(parcel.ParcelNo.GetValueOrDefault(), valueChanged)
        {
            Length = parcel.Length;
            Width = parcel.Width;
            Height = parcel.Height;
        }

        public System.Action ValueChanged
        {
            get => valueChanged;
            set
            {
                if (Equals(valueChanged, value))
                    return;
                valueChanged = value;
                OnPropertyChanged(nameof(ValueChanged));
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

        public int? Length
        {
            get => length;
            set
            {
                if (length == value)
                    return;

                length = value;
                OnPropertyChanged(nameof(Length));
                // The callback runs only after a real change, and after the property notification.
                ValueChanged?.Invoke();

            }
        }

        public int? Width
        {
            get => width;
            set
            {
                if (width == value)
                    return;

                width = value;
                OnPropertyChanged(nameof(Width));
                ValueChanged?.Invoke();

            }
        }

        public int? Height
        {
            get => height;
            set
            {
                if (height == value)
                    return;
                height = value;
                OnPropertyChanged(nameof(Height));
                ValueChanged?.Invoke();
            }
        }


        public bool IsUnknownDimensions
        {
            get => isUnknownDimensions;
            set
            {
                if (isUnknownDimensions == value)
                    return;

                // Switching mode does not call ValueChanged, even though it changes which fields
                // GetVolumeInM uses.
                isUnknownDimensions = value;
                OnPropertyChanged(nameof(IsUnknownDimensions));
            }
        }



        public decimal? Volume
        {
            get => volume;
            set
            {
                if (volume == value)
                    return;
                volume = value;
                OnPropertyChanged(nameof(Volume));
                ValueChanged?.Invoke();
            }
        }

        public override bool CanProceedToNextStep()
        {
            ForceShowValidationErrors = true;

            // Only the fields of the active mode are checked, and only 0 and null are rejected.
            if (IsUnknownDimensions)
            {
                OnPropertyChanged(nameof(Volume));
                if (Volume == 0 || Volume == null)
                    return false;
            }
            else
            {
                // Each field is re-announced just before it is tested and the method returns at
                // the first failure, so with Length 50 and Width 0 only Length and Width are
                // re-announced and Height is left untouched.
                OnPropertyChanged(nameof(Length));
                if (Length == 0 || Length == null)
                    return false;
                OnPropertyChanged(nameof(Width));
                if (Width == 0 || Width == null)
                    return false;
                OnPropertyChanged(nameof(Height));
                if (Height == 0 || Height == null)
                    return false;

            }

            return true;
        }

        public decimal? GetVolumeInM()
        {
            // In unknown-dimension mode Volume is returned as entered, with no unit scaling.
            if (IsUnknownDimensions)
                return Volume;

            // Dimensions are centimetres, divided by 100 per axis, so 50 × 40 × 30 gives
            // 0.5 × 0.4 × 0.3 = 0.06. Any null dimension makes the result null.
            var lengthInM = (decimal?)Length / 100;
            var widthInM = (decimal?)Width / 100;
            var volumeInM = lengthInM * widthInM;
            var heightInM = (decimal?)Height / 100;

            return volumeInM * heightInM;
        }

        public Command ARMeasurementCommand
        {
            get => arMeasurementCommand;
            set
            {
                if (Equals(arMeasurementCommand, value))
                    return;
                arMeasurementCommand = value;
                OnPropertyChanged(nameof(ARMeasurementCommand));
            }
        }

        internal override void OnResume()
        {

        }

        internal override void Clear()
        {
            // Fields go to 0 rather than null; each setter calls ValueChanged only if its value
            // changed, and the final call below makes sure the owner is told at least once even
            // when everything was already zero.
            Length = 0;
            Width = 0;
            Height = 0;
            IsUnknownDimensions = false;
            Volume = 0;
            ValueChanged?.Invoke();
        }

    }
}

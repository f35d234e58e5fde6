namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    /// <summary>
    /// Class wraps RDD matrix extras selected by service Key.
    /// </summary>
    public class Extra
    {
        /// <summary>
        /// Extra base cost.
        /// </summary>
        public decimal BaseCost { get; set; } = -1;

        /// <summary>
        /// Start value of extra.
        /// </summary>
        public decimal StartValue { get; set; } = -1;

        /// <summary>
        /// Start weight of extra.
        /// </summary>
        public decimal StartWeight { get; set; } = -1;

        /// <summary>
        /// Start volume of extra.
        /// </summary>
        public decimal StartVolume { get; set; } = -1;

        /// <summary>
        /// Extra price per weight interval.
        /// </summary>
        public decimal PricePerWeightInterval { get; set; } = -1;

        /// <summary>
        /// Extra weight interval.
        /// </summary>
        public decimal WeightInterval { get; set; } = -1;

        /// <summary>
        /// Extra price per value interval.
        /// </summary>
        public decimal PricePerValueInterval { get; set; } = -1;

        /// <summary>
        /// Extra value interval.
        /// </summary>
        public decimal ValueInterval { get; set; } = -1;

        /// <summary>
        /// Extra price per volume interval.
        /// </summary>
        public decimal PricePerVolumeInterval { get; set; } = -1;

        /// <summary>
        /// Extra volume interval.
        /// </summary>
        public decimal VolumeInterval { get; set; } = -1;

        /// <summary>
        /// Extra description.
        /// </summary>
        /// <example>Insurance</example>
        /// <example>Return Receipt</example>
        /// <example>Dangerous goods</example>
        /// <example>Dangerous goods handling fee</example>
        public string Key { get; set; }

        /// <summary>
        /// Extra name.
        /// </summary>
        /// <example>Insurance</example>
        /// <example>Return Receipt</example>
        /// <example>Dangerous goods</example>
        /// <example>Dangerous goods handling fee</example>
        public Platform.TranslationString Name { get; set; }

        /// <summary>
        /// Flag whether calculated extra cost should include VAT.
        /// </summary>
        public bool IncludeVAT { get; set; }

        /// <summary>
        /// Flag whether current extra is required if desired service option is selected.
        /// </summary>
        public bool IsRequired { get; set; }
    }
}

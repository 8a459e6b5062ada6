using System;

namespace GARNOTRO.Soundings.InfraFileReader
{
    public class MissingDataOptions
    {
        /// <summary>
        /// The default prefix used for Points is "A"
        /// </summary>
        public string IdPrefix { get; set; } = "A";


        public int IdCounterStart { get; set; }

        /// <summary>
        /// Uses this date instead of year detection from filenames
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Create H01, H02, ..., H83 etc. point id's automatically to differentiate points following the primary point
        /// </summary>
        public bool AutogenerateSecondaryPointId { get; set; }
    }
}

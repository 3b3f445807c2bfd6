using System.Collections.Generic;

namespace XmlConverter1001.Utilities
{
    /// <summary>
    /// Turns the three-digit code of a Greek bank into its BIC.
    /// </summary>
    public class BIC_codes
    {
        private static readonly Dictionary<string, string> _codes = new Dictionary<string, string>()
        {
            { "010", "BNGRGRAA" },
            { "011", "ETHNGRAA" },
            { "012", "EMPOGRAA" },
            { "014", "CRBAGRAA" },
            { "016", "ATTIGRAA" },
            { "017", "PIRBGRAA" },
            { "026", "ERBKGRAA" },
            { "084", "CITIGRAA" },
        };

        /// <summary>
        /// A code that is not known comes back as it was given.
        /// </summary>
        public string Convert(string code)
        {
            string bic;
            return _codes.TryGetValue(code, out bic) ? bic : code;
        }
    }
}

using System;
using System.Globalization;

namespace Cyvovo.Beldalio.SolteVel.Common
{
    internal class NpConverter
    {
        public static Double StringToDouble(String n)
        {
            return StringToDouble(n, false);
        }

        /// <summary>
        /// Always use the same provider when parsing doubles in NP.
        /// </summary>
        public static NumberFormatInfo FmtInfo
        {
            get { return NumberFormatInfo.InvariantInfo; }
        }

        /// <param name="n">String to be turned to double value.</param>
        /// <param name="quiet">Not used.</param>
        public static Double StringToDouble(String n, bool quiet)
        {
            // Commas become dots so that "1,5" and "1.5" both parse with the invariant format. A
            // null string throws here, before the try block.
            n = n.Replace(",", ".");
            try
            {

                return Double.Parse(n, FmtInfo);
            }
            catch (FormatException)
            {
                // Only FormatException is rewrapped, and the original exception is not kept as
                // inner.
                throw new FormatException("Virhe: merkkijonoa ei voitu muuttaa numeroksi.");
            }
        }

        /// <summary>
        /// Yritt‰‰ vertailla kahta mahdollisesti ty๖ll‰ bin‰‰risiss‰ prosessoinneissa pyˆristynytt‰ desimaaliluku.
        /// </summary>
        /// <param name="val1">Ensimm‰inen luku</param>
        /// <param name="val2">Toinen luku</param>
        /// <returns>Palauttaa 'TRUE' mik‰li luvut ovat yht‰ suuret.</returns>
        public static bool Eq(double val1, double val2)
        {
            // The tolerance is 1E-12 of the larger magnitude. For 1000000 it is 1E-6, so 1000000
            // and 1000000.0000001 are equal. Double.Epsilon keeps the bound above zero when both
            // values are zero.
            if (Math.Abs(val1 - val2) <= Math.Max(Double.Epsilon, Math.Max(Math.Abs(val1), Math.Abs(val2)) * 1E-12))
            {
                return true;
            }
            return false;
        }
    }
}

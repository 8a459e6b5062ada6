using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using LanvoVioNet;

namespace GARNOTRO.Base
{
    public class License
    {
        #region Enums

        public enum LicensingSystems
        {
            LS_VM = 1,
            LS_NP = 2,
            LS_NP16 = 4,
            LS_ALL = 0x7fffffff
        }

        #endregion

        #region Variables

        private static string company = "Dalremex Oy";
        public static LicenseInfo info;

        #endregion

        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        static extern bool StrongNameSignatureVerificationEx(string wszFilePath, bool fForceVerification, ref bool pfWasVerified);
        
        /// <summary>
        /// Checks that the token of the assembly with the given filepath matches the expected one.
        /// </summary>
        /// <remarks>
        /// Reference: http://msdn.microsoft.com/en-us/library/ms233997(v=vs.85).aspx
        /// </remarks>
        /// <param name="assembly">Assembly filepath.</param>
        /// <param name="expectedToken">Expected token as an array.</param>
        /// <returns>Returns true if token matches, false if not or if error occurs when retrieving the token.</returns>
        public static bool CheckToken(String assembly, byte[] expectedToken)
        {
            try
            {
                // Get public key token
                byte[] token = Assembly.LoadFrom(assembly).GetName().GetPublicKeyToken();

                // Check sizes
                if (token.Length != expectedToken.Length)
                    return false;

                // Compare token and expected token
                for (int i = 0; i < token.Length; i++)
                {
                    if (token[i] != expectedToken[i])
                        return false;
                }
            }
            catch (FileNotFoundException)
            {
                // File not found
                return false;
            }
            catch (BadImageFormatException)
            {
                // File not an assembly
                return false;
            }

            // Tokens match
            return true;
        }

        private bool CheckLicensingSystemState()
        {
            bool wasVerified = false;

            string file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LicenseLib.dll");
            bool result1 = StrongNameSignatureVerificationEx(file, false, ref wasVerified);
            byte[] knownLicenseToken = { 95, 113, 122, 129, 14, 209, 142, 125 };
            bool result2 = CheckToken(file, knownLicenseToken);

            if (result1 && wasVerified && result2)
                return true;

            if (result1 && !wasVerified && result2)
                return true;

            return false;
        }

        public bool CheckLicense(string app, string ver)
        {
            if (CheckLicensingSystemState() == false)
                return false;

            int code = LicenseLib.CheckLicense(company, app, ver, false, false, null, "1.0", "", 1);

            info = LicenseLib.GetLicenseInfo();

            return code != 0; //0 = verification failed
        }
    }
}

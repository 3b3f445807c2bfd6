using System;

namespace XmlConverter1001
{
    /// <summary>
    /// Builds the same GR IBAN as DepositAccountToIban, using arithmetic instead of chunked string
    /// division.
    /// </summary>
    public class GR_depositAccount_IBAN
    {
        /// <summary>
        /// Converts an ETE bank account to IBAN
        /// Returns an IBAN formatted response. The input 'depositAccount' is a numeric account number
        /// </summary>
        /// <param name="depositAccount"></param>
        /// <returns></returns>
        public string Convert(string depositAccount)
        {
            // Everything before the last 8 characters is the branch, which is then padded to 4
            // digits. An input of 8 characters or fewer makes Substring or ToInt32 throw.
            string paddedBranch = "0000" + System.Convert.ToInt32(depositAccount.Substring(0, depositAccount.Length - 8).Trim());
            string branch = paddedBranch.Substring(paddedBranch.Length - 4);
            // The account goes through a double, so values above 2^53 can lose precision before
            // they are padded to 16 digits.
            string paddedAccount = new string('0', 16) + System.Convert.ToInt64(Math.Floor(System.Convert.ToDouble(depositAccount))).ToString();
            string account = paddedAccount.Substring(paddedAccount.Length - 16);
            // A decimal holds the 29-digit number "011" + branch + account + "162700" exactly,
            // because it can represent up to 28 to 29 significant digits.
            decimal checkDigits = System.Convert.ToDecimal(string.Format("011{0}{1}162700", branch, account));
            // This is 98 minus (number mod 97), so a remainder of 95 gives 3, and the next line
            // pads it to "03".
            checkDigits = 98 - (checkDigits - Math.Floor(checkDigits / 97) * 97);
            string paddedCheckDigits = "00" + checkDigits.ToString().Trim();
            return string.Format("GR{0}011{1}{2}", paddedCheckDigits.Substring(paddedCheckDigits.Length - 2), branch, account);
        }
    }
}

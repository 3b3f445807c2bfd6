using System;

namespace XmlConverter1001
{
    /// <summary>
    /// Builds a Greek IBAN from an 11-character account whose first three characters are the branch
    /// code.
    /// </summary>
    public class DepositAccountToIban
    {
        /// <summary>
        /// Creates a Greek IBAN Number based on an ETE account
        /// It is part of the Algorithm for BIC Swift (IBAN) International Standards and Banking Regulations, with Official Magazine of Greece
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string CreateNBGIBAN(string value)
        {
            string sOrigNumber = string.Empty;
            string MyRemainder = string.Empty;
            int iCipherNum = 9;
            long value1 = 0;
            long value2 = 0;
            string result = string.Empty;

            // error handling
            MyRemainder = "test";
            // Input that is null, blank or not exactly 11 characters long gives "" and not an
            // exception.
            if (value == null || value.Trim() == string.Empty || value.Length != 11)
                return "";

            // remove Bank Code from account number
            string vCode = "0" + value.Substring(0, 3);
            // The whole 11-character account, branch included, is padded to 16 digits, so that
            // vCode + vValue makes the 20-digit BBAN after bank code 011.
            string vValue = value.PadLeft(16, '0');

            // Prepare temp varriable
            sOrigNumber = "011" + vCode + vValue + "162700";

            // calculate Remainder of Cipher int97767 -> 767 = 97; 67= remain
            while (MyRemainder.Length > 0)
            {
                // The last chunk can be shorter than 9 digits.
                if (sOrigNumber.Length < iCipherNum)
                    iCipherNum = sOrigNumber.Length;

                // Gets a 9 cipher number
                string OrigNumber = sOrigNumber.Substring(0, iCipherNum);
                // remember the rest of number
                MyRemainder = Extensions.Right(sOrigNumber, sOrigNumber.Length - iCipherNum);

                value1 = (Convert.ToInt64(OrigNumber) % 97);
                // put back rest number for calculate >> Needs LOOP       
                sOrigNumber = value1.ToString() + MyRemainder;
            }

            // calculate number for IBAN
            value2 = 98 - value1;
            return "GR" + value2.ToString().PadLeft(2, '0') + "011" + vCode + vValue;
        }
    }
}

/*
 * Holds one domestic transfer read from a semicolon-separated line of seven fields, trimmed in
 * this order: BIC, IBAN, amount, currency, charges code, creditor name and reason.
 */
using System;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class Domestic_Detail : Raw_RecordDetail
    {
        public virtual string BIC { get; set; }
        public virtual string IBAN { get; set; }
        public virtual string Amount { get; set; }
        public virtual string CUR { get; set; }
        public virtual PainV3.ChargeBearerType1Code ProvisionExpenses { get; set; }
        public virtual string CreditorName { get; set; }
        public virtual string Reason { get; set; }

        public Domestic_Detail(string rawText)
        {
            // Empty fields are kept, so every value stays at its position; a line with fewer than
            // seven fields throws IndexOutOfRangeException, and extra fields are ignored.
            string[] arr = rawText.Split(new string[] { ";" }, StringSplitOptions.None);

            BIC = arr[0].Trim();
            IBAN = arr[1].Trim();
            Amount = arr[2].Trim();
            CUR = arr[3].Trim();
            ProvisionExpenses = DetermineChargesBearer(arr[4].Trim());
            CreditorName = arr[5].Trim();
            Reason = arr[6].Trim();
        }

        /// <summary>
        /// The match ignores case: OUR gives DEBT, SHA gives SHAR and BEN gives CRED, while
        /// anything else, including an empty field, falls back to SHAR.
        /// </summary>
        private PainV3.ChargeBearerType1Code DetermineChargesBearer(string chrg)
        {
            switch (chrg.Trim().ToUpper())
            {
                case ("OUR"):
                    return PainV3.ChargeBearerType1Code.DEBT;
                case ("SHA"):
                    return PainV3.ChargeBearerType1Code.SHAR;
                case ("BEN"):
                    return PainV3.ChargeBearerType1Code.CRED;
                default:
                    return PainV3.ChargeBearerType1Code.SHAR;
            }
        }
    }
}

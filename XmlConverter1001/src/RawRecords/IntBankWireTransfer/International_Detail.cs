/*
 * Holds one international transfer read from a semicolon-separated line of six trimmed fields.
 */
using System;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class International_Detail : Raw_RecordDetail
    {
        public virtual string BIC { get; set; }
        public virtual string IBAN { get; set; }
        public virtual string Amount { get; set; }
        public virtual string CUR { get; set; }

        public virtual string CreditorName { get; set; }
        public virtual string Reason { get; set; }

        public International_Detail(string rawText)
        {
            // Empty fields are kept, so positions stay fixed; fewer than six fields throws
            // IndexOutOfRangeException. This layout has no charges field, so creditor name and
            // reason sit at positions four and five.
            string[] arr = rawText.Split(new string[] { ";" }, StringSplitOptions.None);

            BIC = arr[0].Trim();
            IBAN = arr[1].Trim();
            Amount = arr[2].Trim();
            CUR = arr[3].Trim();
            CreditorName = arr[4].Trim();
            Reason = arr[5].Trim();
        }


    }
}

/*
 * Splits one mass-debit input line on semicolons into four trimmed text fields by position;
 * amounts stay strings until MassDebits_RecordCollection parses them.
 */
using System;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class MassDebits_Detail : Raw_RecordDetail
    {

        public virtual string IBAN { get; set; }
        public virtual string Amount { get; set; }
        public virtual string CUR { get; set; }
        public virtual string Reason { get; set; }

        public MassDebits_Detail(string rawText)
        {
            // Empty fields are kept, so positions stay fixed; a line with fewer than four fields
            // throws IndexOutOfRangeException, and extra fields are ignored.
            string[] rawFields = rawText.Split(new string[] { ";" }, StringSplitOptions.None);

            IBAN = rawFields[0].Trim();
            Amount = rawFields[1].Trim();
            CUR = rawFields[2].Trim();
            Reason = rawFields[3].Trim();
        }
    }
}

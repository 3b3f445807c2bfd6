/*
 * Holds one semicolon-separated credit line, split into IBAN, amount, currency and reason, with
 * each part trimmed.
 */
using System;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class MassCredits_Detail : Raw_RecordDetail
    {
        public virtual string IBAN { get; set; }
        public virtual string Amount { get; set; }
        public virtual string CUR { get; set; }
        public virtual string Reason { get; set; }


        public MassCredits_Detail(string rawText)
        {
            // StringSplitOptions.None keeps empty fields, so every field keeps its position; a
            // line with fewer than four fields throws.
            var strings = rawText.Split(new string[] { ";" }, StringSplitOptions.None);
            IBAN = strings[0].Trim();
            Amount = strings[1].Trim();
            CUR = strings[2].Trim();
            Reason = strings[3].Trim();
        }
    }
}

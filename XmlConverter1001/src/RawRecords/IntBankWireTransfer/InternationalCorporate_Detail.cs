/*
 * Turns one semicolon-separated input line into an international corporate transfer record of nine
 * trimmed text fields, and joins four of them into the remittance text. Nothing is parsed or
 * checked here; InternationalCorporate_RecordCollection validates the fields later and may
 * overwrite BIC and IBAN in place.
 */
using System;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class InternationalCorporate_Detail : Raw_RecordDetail
    {

        public virtual string BIC { get; set; }
        public virtual string IBAN { get; set; }
        public virtual string Amount { get; set; }
        public virtual string CUR { get; set; }
        public virtual string CreditorName { get; set; }
        public virtual string Type { get; set; }
        public virtual string Purpose { get; set; }
        public virtual string Product { get; set; }
        public virtual string Reason { get; set; }

        /// <summary>
        /// The remittance text written to Ustrd and checked against its 140-character limit.
        /// </summary>
        public string RemittanceText => string.Format("{0};{1};{2};{3}", Type, Purpose, Product, Reason);

        public InternationalCorporate_Detail(string rawText)
        {
            // StringSplitOptions.None keeps empty fields, so positions never shift: in
            // "B;I;10,00;EUR;N;;;;R" the Reason is still R at index 8. Fewer than nine fields
            // throw IndexOutOfRangeException, and any fields after the ninth are dropped.
            string[] rawFields = rawText.Split(new string[] { ";" }, StringSplitOptions.None);

            BIC = rawFields[0].Trim();
            IBAN = rawFields[1].Trim();
            Amount = rawFields[2].Trim();
            CUR = rawFields[3].Trim();
            CreditorName = rawFields[4].Trim();
            Type = rawFields[5].Trim();
            Purpose = rawFields[6].Trim();
            Product = rawFields[7].Trim();
            Reason = rawFields[8].Trim();
        }
    }
}

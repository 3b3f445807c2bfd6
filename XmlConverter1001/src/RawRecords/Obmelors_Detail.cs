/*
 * Parses one fixed-width detail line of another layout into creditor, debitor, amount and
 * remittance fields. It also turns the charges flag and the two-digit purpose code into PainV3
 * values. The line must be at least 292 characters long, since the last field read starts at index
 * 290; shorter lines make Substring throw.
 */
using System;

namespace XmlConverter1001.RawRecords
{
    public class Obmelors_Detail : Raw_RecordDetail
    {
        public virtual string RecordCode { get; set; }
        public virtual string OrganizationCode { get; set; }
        public virtual string BIC_CreditorBank { get; set; }
        public virtual string IBAN_CreditorAccount { get; set; }
        public virtual string CreditorFullName { get; set; }
        public virtual string PayrollAmount { get; set; }
        public virtual string IBAN_DebitorAccount { get; set; }
        public virtual string DebitorName { get; set; }
        public virtual string BIC_DebtorBank { get; set; }
        public virtual string Unstr { get; set; }
        public PainV3.ChargeBearerType1Code ChargesBearer { get; set; }
        public PainV3.Purpose2Choice CategoryPurposeCd { get; set; }

        /// <summary>
        /// Fields are read by zero-based offset and trimmed, so a text field can end up as an empty
        /// string. The gaps at index 41, at 124 and from 265 to 267 are not stored. The charges
        /// flag is read without trimming and handed to DetermineChargesBearer, which trims it
        /// itself.
        /// </summary>
        public Obmelors_Detail(string rawText)
        {
            RecordCode = rawText.Substring(0, 1).Trim();
            OrganizationCode = rawText.Substring(1, 3).Trim();
            BIC_CreditorBank = rawText.Substring(4, 3).Trim();
            IBAN_CreditorAccount = rawText.Substring(7, 34).Trim();
            CreditorFullName = rawText.Substring(42, 25).Trim();
            DebitorName = rawText.Substring(67, 25).Trim();
            IBAN_DebitorAccount = rawText.Substring(92, 11).Trim();
            PayrollAmount = rawText.Substring(103, 11).Trim();
            BIC_DebtorBank = rawText.Substring(114, 10).Trim();
            Unstr = rawText.Substring(125, 140).Trim();
            //268,3 charges bearer flag
            ChargesBearer = DetermineChargesBearer(rawText.Substring(268, 3));

            //Determine CategoryPurpose
            CategoryPurposeCd = DetermineCategoryPurpose(rawText.Substring(290, 2));
        }

        /// <summary>
        /// Case and surrounding spaces are ignored, so " sha" maps to SHAR. Blank or unknown flags
        /// also fall back to SHAR.
        /// </summary>
        private PainV3.ChargeBearerType1Code DetermineChargesBearer(String chrg)
        {
            switch (chrg.Trim().ToUpper())
            {
                case "OUR":
                    return PainV3.ChargeBearerType1Code.DEBT;
                case "SHA":
                    return PainV3.ChargeBearerType1Code.SHAR;
                case "BEN":
                    return PainV3.ChargeBearerType1Code.CRED;
                default:
                    return PainV3.ChargeBearerType1Code.SHAR;
            }
        }

        /// <summary>
        /// 290, 2. CATEGORY PURPOSE CODE:
        ///  01 SALA SALARY
        ///  02 PENS PENSION
        ///  03 SSBE SOCIAL SECURITY BENEFIT
        ///  04 DIVD DIVIDEND
        ///  05 INSU INSURANCE PREMIUM
        ///  06 SUPP SUPPLIER PAYMENT
        /// </summary>
        /// <param name="purp"></param>
        /// <returns></returns>
        private PainV3.Purpose2Choice DetermineCategoryPurpose(String purp)
        {
            // The choice always uses the Cd element. Any code outside 01 to 06, blank included,
            // gets SUPP, the same as 06.
            var x = new PainV3.Purpose2Choice();
            x.ItemElementName = PainV3.ItemChoiceType8.Cd;
            switch (purp.Trim().ToUpper())
            {
                case "01":
                    x.Item = "SALA";
                    break;
                case "02":
                    x.Item = "PENS";
                    break;
                case "03":
                    x.Item = "SSBE";
                    break;
                case "04":
                    x.Item = "DIVD";
                    break;
                case "05":
                    x.Item = "INSU";
                    break;
                case "06":
                    x.Item = "SUPP";
                    break;
                default:
                    x.Item = "SUPP";
                    break;
            }

            return x;
        }

        /// <summary>
        /// Returns the argument unchanged.
        /// </summary>
        private string BIC_3digitToFull(string BIC)
        {
            return BIC;
        }
    }
}

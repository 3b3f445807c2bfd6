/*
 * Splits one fixed-width detail line into ten string fields by character position and trims each
 * one. No field is converted to a number or checked here.
 */
using System;

namespace XmlConverter1001.RawRecords
{
    public class Normal_Detail : Raw_RecordDetail
    {
        public virtual string PayrollCode { get; set; }
        public virtual string PayrollAmountA { get; set; }
        public virtual string PayrollAmountB { get; set; }
        public virtual string Indicator { get; set; }
        public virtual string RecordCode { get; set; }
        public virtual string OrganizationCode { get; set; }
        public virtual string IBANAccount { get; set; }
        public virtual string RegistrationNumber { get; set; }
        public virtual string PayrollFullName { get; set; }
        public virtual string Reference { get; set; }

        /// <summary>
        /// The line must be at least 222 characters long, because the last field spans positions 82
        /// to 221. A shorter line makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public Normal_Detail(string rawText)
        {
            OrganizationCode = rawText.Substring(0, 3).Trim();
            RecordCode = rawText.Substring(3, 1).Trim();
            IBANAccount = rawText.Substring(4, 27).Trim();
            RegistrationNumber = rawText.Substring(31, 6).Trim();
            PayrollCode = rawText.Substring(37, 6).Trim();
            PayrollFullName = rawText.Substring(43, 24).Trim();
            PayrollAmountA = rawText.Substring(67, 7).Trim();
            PayrollAmountB = rawText.Substring(74, 7).Trim();
            Indicator = rawText.Substring(81, 1).Trim();
            Reference = rawText.Substring(82, 140).Trim();


        }
    }
}

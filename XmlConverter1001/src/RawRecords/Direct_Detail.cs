using System;

namespace XmlConverter1001.RawRecords
{
    /// <summary>
    /// PayStroll Direct File Detail (per Payroll Account). 219 bytes long.
    /// </summary>
    public class Direct_Detail : Raw_RecordDetail
    {
        /// <summary>
        /// Gives the field widths of a 219-character DIRECT line. The offsets are not read in
        /// order, because RegistrationNumber is taken from inside Reference.
        /// </summary>
        public virtual string RecordCode { get; set; }       // 1byte
        public virtual string OrganizationCode { get; set; } // 3bytes
        public virtual string IBANAccount { get; set; }      // 27bytes
        public virtual string RegistrationNumber { get; set; } // 9bytes (in DIRECT; 12byte with ΚΕΑΔ in NORMAL)
        public virtual string PayrollFullName { get; set; }  // 30byte
        public virtual string PayrollAmount { get; set; } // 10byte
        public virtual string Reference { get; set; } //140byte max

        /// <summary>
        /// Expects at least 219 characters, and a shorter line makes Substring throw.
        /// </summary>
        public Direct_Detail(string rawText)
        {
            RecordCode = rawText.Substring(0, 1).Trim();                  //  1bytes
            OrganizationCode = rawText.Substring(1, 3).Trim();            //  3bytes
            IBANAccount = rawText.Substring(4, 27).Trim();                // 27bytes
            // Offset 86 lies inside the Reference range (79 to 218), so these 9 characters are
            // read twice.
            RegistrationNumber = rawText.Substring(86, 9).Trim();         //  9bytes (in DIRECT, 12 byte long in NORMAL with ΚΕΑΔ at start)
            PayrollFullName = rawText.Substring(39, 30).Trim();           // 30byte
            // The amount has 10 digits with 2 implied decimals, for example "0000012345" is
            // 123.45.
            PayrollAmount = rawText.Substring(69, 10).Trim();             // 10byte: ΜΕ 8+2 ΔΕΚΑΔΙΚΑ 
            Reference = rawText.Substring(79, 140).Trim();                // 140bytes!!!
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;

namespace XmlConverter1001.RawRecords
{
    /// <summary>
    /// Base for one kind of input file. Lines are fed in through ParseText, checked with
    /// ValidateCollection, and then written with GenerateXML.
    /// </summary>
    public abstract class Raw_RecordCollection
    {
        protected CommonInputData _CID;
        public virtual Raw_RecordTrailer Trailer { get; set; }
        /// <summary>
        /// The list is created on construction, so it is never null before the first detail is
        /// added.
        /// </summary>
        public virtual List<Raw_RecordDetail> Details { get; set; } = new List<Raw_RecordDetail>();
        public abstract void ParseText(string rawLineText);
        public abstract void GenerateXML(string targetPath = null);
        public abstract string ValidateCollection();

        /// <summary>
        /// Flat-file amounts have an implied two decimals: "0001234567" gives 12345.67. A value of
        /// fewer than three trimmed characters is trimmed and zero-padded to 15 first, so "5" gives 0.05
        /// and "" or a blank field gives 0.00.
        /// </summary>
        public virtual decimal ConvertFlatFileNumber(string field, NumberFormatInfo nfi)
        {
            if (field.Trim().Length < 3)
            {
                field = field.Trim().PadLeft(15, '0');
            }
            return Convert.ToDecimal(string.Format("{0}.{1}", field.Substring(0, field.Length - 2), field.Substring(field.Length - 2, 2)), nfi);
        }
    }

    public abstract class Raw_RecordTrailer
    {
        protected virtual void ParseTrailer(string rawLineText)
        {

        }

        /// <summary>
        /// Maps the date read from the file to the date actually used for execution in the payment
        /// instruction.
        /// </summary>
        public abstract DateTime DetermineExecutionDate(DateTime creditDate);
    }

    public abstract class Raw_RecordDetail
    {
        protected virtual void ParseDetail(string rawLineText)
        {

        }
    }
}

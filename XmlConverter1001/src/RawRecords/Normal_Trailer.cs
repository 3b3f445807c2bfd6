/*
 * Splits a fixed-width trailer line into untrimmed string fields by character position, and
 * derives an execution time from a credit date.
 */
using System;

namespace XmlConverter1001.RawRecords
{
    public class Normal_Trailer : Raw_RecordTrailer
    {
        public virtual string OrganizationCode { get; set; }
        public virtual string RecordCode { get; set; }
        public virtual string PayrollMonth { get; set; }
        public virtual string CreditDateA { get; set; }
        public virtual string CreditDateB { get; set; }
        public virtual string TotalAmountA { get; set; }
        public virtual string TotalAmountB { get; set; }
        public virtual string Filler1 { get; set; }
        public virtual string RecordsCount { get; set; }
        public virtual string Filler2 { get; set; }

        /// <summary>
        /// Fields keep their padding. The line must be at least 65 characters long, and Filler2
        /// takes everything from position 65 to the end, so it may be empty.
        /// </summary>
        public Normal_Trailer(string rawText)
        {
            OrganizationCode = rawText.Substring(0, 3);
            RecordCode = rawText.Substring(3, 1);
            Filler1 = rawText.Substring(4, 19);
            PayrollMonth = rawText.Substring(23, 2);
            RecordsCount = rawText.Substring(25, 6);
            CreditDateA = rawText.Substring(31, 6);
            CreditDateB = rawText.Substring(37, 6);
            TotalAmountA = rawText.Substring(43, 11);
            TotalAmountB = rawText.Substring(54, 11);
            Filler2 = rawText.Substring(65);
        }

        /// <summary>
        /// Drops the time of the given date and returns 17:00 of the previous calendar day. For a
        /// credit date at 09:30 the result is 17:00:00 one day earlier, and AddDays handles month
        /// and year rollover.
        /// </summary>
        public override DateTime DetermineExecutionDate(DateTime creditDate)
        {
            return new DateTime(creditDate.Year, creditDate.Month, creditDate.Day, 17, 0, 0).AddDays(-1);
        }

    }
}

/*
 * Splits a fixed-width trailer line into untrimmed fields. When the credit date is exactly
 * midnight, it derives an execution time from the current clock.
 */
using System;

namespace XmlConverter1001.RawRecords
{
    public class Obmelors_Trailer : Raw_RecordTrailer
    {
        public string RecordCode { get;set; }

        public string OrganizationCode { get;set; }

        public string Filler1 { get;set; }

        public string RecordsCount { get;set; }

        public string Filler2 { get;set; }

        public string TotalAmount { get;set; }

        public string CreditDate { get;set; }

        public string CreditTime { get;set; }

        public string Filler3 { get;set; }

        public string FileName { get;set; }

        /// <summary>
        /// Fields keep their padding. Filler3 takes everything from index 53 onward, so the line
        /// must be at least 53 characters long.
        /// </summary>
        public Obmelors_Trailer(string rawText)
        {
                    RecordCode = rawText.Substring(0,1);
                    OrganizationCode = rawText.Substring(1,3);
                    Filler1 = rawText.Substring(4,10);
                    RecordsCount = rawText.Substring(14,5);
                    Filler2 = rawText.Substring(19,5);
                    TotalAmount = rawText.Substring(24,13);
                    CreditDate = rawText.Substring(37,8);
                    CreditTime = rawText.Substring(45,8);
                    Filler3 = rawText.Substring(53);
        }

        /// <summary>
        /// If credittime is 00:00:00 then schedule at the current time of day plus 90 minutes
        /// </summary>
        /// <param name="creditDate"></param>
        /// <returns></returns>
        public override DateTime DetermineExecutionDate(DateTime creditDate)
        {
            // Milliseconds are not checked. Example: if the clock reads 14:20:05, the result is
            // the credit date at 15:50:05; after 22:30 the result rolls into the next day.
            if(creditDate.Hour == 0 && creditDate.Minute == 0 && creditDate.Second == 0)
            {
                var now = DateTime.Now;
                var executionDate = creditDate.AddHours(now.Hour);

                executionDate = executionDate.AddMinutes(now.Minute + 90);

                executionDate = executionDate.AddSeconds(now.Second);

                return executionDate;
            }
            else
            {
                return creditDate;
            }
        }
    }
}

/*
 * A trailer that reads nothing from its line and answers every execution-date request with the
 * current local time.
 */
using System;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class MassCredits_Trailer : Raw_RecordTrailer
    {
        public MassCredits_Trailer(string rawText)
        {

        }

        public override DateTime DetermineExecutionDate(DateTime creditDate)
        {
            return DateTime.Now;
        }
    }
}

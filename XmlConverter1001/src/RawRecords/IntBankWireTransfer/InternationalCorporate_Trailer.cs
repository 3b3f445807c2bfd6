/*
 * Trailer for the international corporate format: its line is not read, and its execution date is
 * the current local time.
 */
using System;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class InternationalCorporate_Trailer : Raw_RecordTrailer
    {

        public InternationalCorporate_Trailer(string rawText)
        {

        }

        public override DateTime DetermineExecutionDate(DateTime creditDate)
        {
            return DateTime.Now;
        }
    }
}

/*
 * Ignores the trailer text and returns the current local time as the execution date, whatever
 * credit date is given.
 */
using System;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class International_Trailer : Raw_RecordTrailer
    {
        public International_Trailer(string rawText)
        {

        }


        public override DateTime DetermineExecutionDate(DateTime creditDate)
        {
            return DateTime.Now;
        }
    }
}

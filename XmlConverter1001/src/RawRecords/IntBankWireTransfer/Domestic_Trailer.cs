/*
 * Ignores the trailer text and returns the current local time as the execution date, whatever
 * credit date is given.
 */
using System;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class Domestic_Trailer : Raw_RecordTrailer
    {
        public Domestic_Trailer(string rawText)
        {

        }


        public override DateTime DetermineExecutionDate(DateTime creditDate)
        {
            return DateTime.Now;
        }
    }
}

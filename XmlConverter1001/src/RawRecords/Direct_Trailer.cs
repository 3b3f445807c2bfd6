using System;
using System.Linq;

namespace XmlConverter1001.RawRecords
{
    /// <summary>
    /// Direct_Trailer contains file trailer information. To be initialized with a 219 character text blob
    /// </summary>
    public class Direct_Trailer : Raw_RecordTrailer
    {

        public string RecordCode { get; set; } // 1 byte: Always 0
        public string OrganizationCode { get; set; } // 3 bytes
        public string Filler1 { get; set; } // 4-12
        public string RecordsCount { get; set; } // 13-18
        public string Filler2 { get; set; }
        public string TotalAmount { get; set; } // 24-36
        public string CreditDate { get; set; } // "ΗΜ/ΝΙΑ Πιστωτικής Μεταφοράς (Ημ/νία ολοκλήρωσης) - Μορφή: YYYY/MM/DD "
        public string CreditTime { get; set; } // "Ώρα που λαμβάνει γνώση η Τράπεζα. Μορφή: HH:MM:SS "
        public string Filler3 { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Constructs a trailer from a string containing information
        /// </summary>
        /// <param name="rawText"></param>
        public Direct_Trailer(string rawText)
        {
            // The fields are not trimmed, unlike in Direct_Detail, so the padding stays in them.
            RecordCode = rawText.Substring(0, 1);
            OrganizationCode = rawText.Substring(1, 3);
            Filler1 = rawText.Substring(4, 9);
            RecordsCount = rawText.Substring(13, 6);
            Filler2 = rawText.Substring(19, 5);
            TotalAmount = rawText.Substring(24, 13);
            // 8 characters are read here, while the comment on the property gives the format
            // YYYY/MM/DD, which is 10 characters long.
            CreditDate = rawText.Substring(37, 8);
            CreditTime = rawText.Substring(45, 8);
            // The rest of the line, from character 53 to the end.
            Filler3 = rawText.Substring(53);
        }

        /// <summary>
        /// Execution Date is 90 minutes from Credit Date
        /// </summary>
        public override DateTime DetermineExecutionDate(DateTime creditDate)
        {
            // Any credit time earlier than 90 minutes from now, including times in the past, is
            // moved to the credit time plus 90 minutes, and later times are kept as they are.
            DateTime now = System.DateTime.Now;
            if (creditDate < now.AddMinutes(90))
                return creditDate.AddMinutes(90);
            return creditDate;
        }
    }
}

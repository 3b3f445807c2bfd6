using System;
using System.Configuration;
using System.Linq;

namespace XmlConverter1001
{
    /// <summary>
    /// The FileDescriptor class is a miniaturized factory class, due to the significant size difference between
    /// a Direct and a Normal file. For example, no creation dates and account numbers in Direct files
    /// </summary>
    public class FileDescriptor
    {
        /// <summary>
        /// Length of the files in bytes. Must be moved outside the constructor in order to be accessible
        /// by the Main thread
        /// </summary>
        public enum Length
        {
            /// <summary>
            /// These are the expected line lengths in characters, after OldPayrollLine.Convert, for
            /// the fixed-width formats.
            /// </summary>
            NORMAL_FILELEN = 222,
            DIRECT_FILELEN = 219,
            OBMELORS_FILELEN = 300,
            /// <summary>
            /// These are the number of semicolon-separated fields per line for the CSV formats.
            /// MASSCREDITS and MASSDEBITS share the value 4, so the field count alone cannot tell
            /// them apart and a different detector is used for each.
            /// </summary>
            MASSCREDITS = 4,
            WIRETRANSFERDOMESTIC = 7,
            WIRETRANSFERINTERNATIONAL = 6,
            WIRETRANSFERCORPORATE = 9,
            MASSDEBITS = 4,
        }

        /// <summary>
        /// Supported Financial Files by the conversion software
        /// </summary>
        public enum OrgFileTypes : short
        {
            /// <summary>
            /// UNDEFINED is not returned by any detector shown here; Converter rejects it through
            /// its default case.
            /// </summary>
            UNDEFINED = -1,
            DIRECT = 0,
            NORMAL = 1,
            OBMELORS = 2,
            MASSCREDITS = 3,
            WIRETRANSFERDOMESTIC = 4,
            WIRETRANSFERINTERNATIONAL = 5,
            WIRETRANSFERCORPORATE = 6,
            MASSDEBITS = 7
        }

        /// <summary>
        /// Size in Bytes of big files, read from the application settings
        /// </summary>

        public static int BigFileSize = Convert.ToInt32(ConfigurationManager.AppSettings["BigFileSize"]);
        public static string ETE_BICCODE = "ETHNGRAA";

        public FileDescriptor() { }
    }
}

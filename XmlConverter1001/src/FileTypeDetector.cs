using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PayrollLegacyConverter;

namespace XmlConverter1001
{
    /// <summary>
    /// The file type detector determines whether the input file should be of type Normal/ Direct/ ObmeLors
    /// It uses the line length of every record to detect the type; all records must agree on one type.
    /// </summary>
    public class FileTypeDetector : IFileTypeDetector
    {
        /// <summary>
        /// Every line must map to the same type, and a line of any other length throws at once.
        /// </summary>
        public FileDescriptor.OrgFileTypes DetermineType(string filename)
        {
            HashSet<FileDescriptor.OrgFileTypes> types = new HashSet<FileDescriptor.OrgFileTypes>();

            FileInfo fi = new FileInfo(filename);
            if (!fi.Exists)
                throw new Exception(string.Format("There was an error determining the file type. File {0} not found", filename));

            string line = string.Empty;
            int linesCount = 0;

            // Read as code page 1253, as Converter reads these files, so that accented Greek
            // letters keep the line length that the parse sees.
            using (StreamReader sr = new StreamReader(filename, System.Text.Encoding.GetEncoding(1253)))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    linesCount++;
                    OldPayrollLine opl = new OldPayrollLine(line);
                    types.Add(this.DetermineByLineLength(opl.Convert().Length));
                }
            }

            // A count of 0 means an empty file, and it is rejected here rather than returned as
            // DIRECT (the default of 0).
            if (types.Count != 1)
                throw new Exception(string.Format(@"There was an error determining the file type for Payrolls/ ObmeLors. 
                            The file should contain exactly one file type, but {0} file types were detected out of {1} records.", types.Count, linesCount));

            return types.FirstOrDefault();
        }

        /// <summary>
        /// Removes every non-digit, so any digits in the directory path are kept as well.
        /// </summary>
        private string ExtractDigitsOrgCodeFromFileName(string fileName)
        {
            // yyymmdd_ppp_nnn_ttt...
            return Regex.Replace(fileName, "[^0-9]", "");
        }

        private FileDescriptor.OrgFileTypes DetermineByLineLength(int lineChars)
        {
            switch (lineChars)
            {
                case (int)FileDescriptor.Length.NORMAL_FILELEN:
                    return FileDescriptor.OrgFileTypes.NORMAL;
                case (int)FileDescriptor.Length.DIRECT_FILELEN:
                    return FileDescriptor.OrgFileTypes.DIRECT;
                case (int)FileDescriptor.Length.OBMELORS_FILELEN:
                    return FileDescriptor.OrgFileTypes.OBMELORS;
                default:
                    // The message does not list ObmeLors as an expected length, although 300
                    // is accepted.
                    throw new Exception(string.Format("This line length in chars is not currently supported ({0}), was expecting Direct {1} or Normal {2}",
                        lineChars, (int)FileDescriptor.Length.DIRECT_FILELEN, (int)FileDescriptor.Length.NORMAL_FILELEN));
            }
        }
    }
}

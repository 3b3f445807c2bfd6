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
    /// The file type detector determines whether the input file should be of type ObmeLors
    /// It uses the line length of every record to detect the type; all records must agree on one type.
    /// </summary>
    public class FileTypeDetectorObmeLors : IFileTypeDetector
    {

        /// <summary>
        /// Rewrites the file in place so that every line is exactly 300 characters, padding short
        /// lines and truncating long ones. Run it before detection, because DetermineType accepts
        /// only lines of 300 characters. The whole file is held in memory before it is written
        /// back.
        /// </summary>
        public static void SanitizeFile(string filename)
        {
            List<string> sanitized = new List<string>();
            string line = string.Empty;
            using (StreamReader sr = new StreamReader(filename, System.Text.Encoding.GetEncoding(1253)))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    sanitized.Add(line.PadRight((int)FileDescriptor.Length.OBMELORS_FILELEN).Substring(0, (int)FileDescriptor.Length.OBMELORS_FILELEN));
                }
            }
            using (StreamWriter sw = new StreamWriter(filename, false, System.Text.Encoding.GetEncoding(1253)))
            {
                foreach (string sanitizedLine in sanitized)
                {
                    sw.WriteLine(sanitizedLine);
                }
            }
        }

        public FileDescriptor.OrgFileTypes DetermineType(string filename)
        {
            HashSet<FileDescriptor.OrgFileTypes> types = new HashSet<FileDescriptor.OrgFileTypes>();

            FileInfo fi = new FileInfo(filename);
            if (!fi.Exists)
                throw new Exception(string.Format("There was an error determining the file type. File {0} not found", filename));

            string line = string.Empty;
            int linesCount = 0;

            // Read as code page 1253, the encoding that SanitizeFile writes and Converter reads.
            using (StreamReader sr = new StreamReader(filename, System.Text.Encoding.GetEncoding(1253)))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    linesCount++;
                    OldPayrollLine opl = new OldPayrollLine(line);
                    types.Add(this.DetermineByLineLength(opl.Convert().Length));
                }
            }

            // Because DetermineByLineLength can only return OBMELORS or throw, a count other
            // than 1 can only mean an empty file.
            if (types.Count != 1)
                throw new Exception(string.Format(@"There was an error determining the file type for Payrolls/ ObmeLors. 
                            The file should contain exactly one file type, but {0} file types were detected out of {1} records.", types.Count, linesCount));

            return types.FirstOrDefault();
        }

        private string ExtractDigitsOrgCodeFromFileName(string fileName)
        {
            // yyymmdd_ppp_nnn_ttt...
            return Regex.Replace(fileName, "[^0-9]", "");
        }

        private FileDescriptor.OrgFileTypes DetermineByLineLength(int lineChars)
        {
            if (lineChars == (int)FileDescriptor.Length.OBMELORS_FILELEN)
                return FileDescriptor.OrgFileTypes.OBMELORS;
            else throw new Exception(string.Format("This line length in chars is not currently supported ({0}), was expecting ObmeLors {1}.",
                    lineChars, (int)FileDescriptor.Length.OBMELORS_FILELEN));
        }
    }
}

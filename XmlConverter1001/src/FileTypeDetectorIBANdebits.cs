/*
 * Accepts a file as mass debits only when each of its lines splits on ';' into exactly 4 fields,
 * and returns that type so Converter can choose its record collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace XmlConverter1001
{
    /// <summary>
    /// The file type detector determines Mass Debits File
    /// </summary>
    public class FileTypeDetectorIBANdebits : IFileTypeDetector
    {
        public FileDescriptor.OrgFileTypes DetermineType(string filename)
        {
            HashSet<FileDescriptor.OrgFileTypes> types = new HashSet<FileDescriptor.OrgFileTypes>();

            FileInfo fi = new FileInfo(filename);
            if (!fi.Exists)
                throw new Exception(string.Format("There was an error determining the file type. File {0} not found", filename));

            string line = string.Empty;
            int linesCount = 0;

            using (StreamReader sr = new StreamReader(filename))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    linesCount++;
                    types.Add(this.DetermineByCommasLength(line));
                }
            }

            // DetermineByCommasLength returns only MASSDEBITS or throws, so this fails only for an
            // empty file, where no type was added.
            if (types.Count != 1)
                throw new Exception(string.Format(@"There was an error determining the file type for mass credits. 
                                The file should contain exactly one file type, but {0} file types were detected out of {1} records.", types.Count, linesCount));
            return types.FirstOrDefault();
        }

        private FileDescriptor.OrgFileTypes DetermineByCommasLength(string lineChars)
        {
            int fileFields = lineChars.Split(new string[] { ";" }, StringSplitOptions.None).Count();
            // Mass credits also have 4 fields, so a 4-field file is MASSCREDITS under
            // FileTypeDetectorIBAN and MASSDEBITS here; which detector is handed to Converter
            // makes the choice.
            if (fileFields == (int)FileDescriptor.Length.MASSDEBITS)
                return FileDescriptor.OrgFileTypes.MASSDEBITS;
            else
                throw new Exception(string.Format("This number of csv fields is not currently supported ({0})", fileFields));
        }

    }
}

/*
 * Decides which semicolon-separated transfer file an input is by counting the fields on each line.
 * Every line must give the same supported count, and that count picks the type returned to
 * Converter, which then builds the matching record collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace XmlConverter1001
{
    /// <summary>
    /// The file type detector determines whether the input file should be an Internal Bank Transfer
    /// </summary>
    public class FileTypeDetectorIBAN : IFileTypeDetector
    {
        public FileDescriptor.OrgFileTypes DetermineType(string filename)
        {
            HashSet<FileDescriptor.OrgFileTypes> types = new HashSet<FileDescriptor.OrgFileTypes>();

            FileInfo fi = new FileInfo(filename);
            if (!fi.Exists)
                throw new Exception(string.Format("There was an error determining the file type. File {0} not found", filename));

            string line = string.Empty;
            int linesCount = 0;

            // The reader's default encoding is used, but only ';' is counted, and it is the same
            // single ASCII byte in UTF-8 and in the ISO-8859-7 text Converter reads later, so the
            // count matches.
            using (StreamReader sr = new StreamReader(filename))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    linesCount++;
                    types.Add(this.DetermineByCommasLength(line));
                }
            }

            // An unsupported count throws inside the loop, so this check fails only for an empty
            // file (0 types) or for lines whose counts map to different types.
            if (types.Count != 1)
                throw new Exception(string.Format(@"There was an error determining the file type for mass credits. 
                                The file should contain exactly one file type, but {0} file types were detected out of {1} records.", types.Count, linesCount));

            return types.FirstOrDefault();
        }

        private FileDescriptor.OrgFileTypes DetermineByCommasLength(string lineChars)
        {
            // The count is separators plus one, and empty fields are kept: "a;b;;d" gives 4 and
            // maps to MASSCREDITS, while an empty line gives 1 and throws.
            int fileFields = lineChars.Split(new string[] { ";" }, StringSplitOptions.None).Count();

            switch (fileFields)
            {
                case (int)FileDescriptor.Length.MASSCREDITS:
                    return FileDescriptor.OrgFileTypes.MASSCREDITS;
                case (int)FileDescriptor.Length.WIRETRANSFERCORPORATE:
                    return FileDescriptor.OrgFileTypes.WIRETRANSFERCORPORATE;
                case (int)FileDescriptor.Length.WIRETRANSFERDOMESTIC:
                    return FileDescriptor.OrgFileTypes.WIRETRANSFERDOMESTIC;
                case (int)FileDescriptor.Length.WIRETRANSFERINTERNATIONAL:
                    return FileDescriptor.OrgFileTypes.WIRETRANSFERINTERNATIONAL;
                default:
                    throw new Exception(string.Format("This number of csv fields is not currently supported ({0})", fileFields));
            }
        }

    }
}

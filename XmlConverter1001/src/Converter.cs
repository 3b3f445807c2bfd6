using PayrollLegacyConverter;
using System;
using System.Text;
using XmlConverter1001;
using static XmlConverter1001.CommonInputData;
using System.IO;
using XmlConverter1001.RawRecords;
using IntBankWireTransfer = XmlConverter1001.RawRecords.IntBankWireTransfer;

namespace XmlConverter1001
{
    /// <summary>
    /// This is the main converter class that will call all the necessary parties (detector, parser, validator and generator)
    /// before it can output results
    /// </summary>
    public class Converter
    {
        /// <summary>
        /// The conversion steps must be called in order: DetermineRecordCollectionType, ParseRaw,
        /// Validate and GenerateXML. Each later step uses _r, and ParseRaw also uses _enc, both of
        /// which only the first step sets.
        /// </summary>
        CommonInputData _cid;
        Raw_RecordCollection _r;
        IFileTypeDetector _ftd;
        string _targetPath;

        /// <summary>
        /// This is chosen together with the record collection, because legacy fixed-width files are
        /// read as code page 1253 and the CSV files as ISO-8859-7.
        /// </summary>
        System.Text.Encoding _enc;

        /// <summary>
        /// Major variables setup, avoid file operations in constructor
        /// </summary>
        /// <param name="cid">Common input data passed to the converters</param>
        /// <param name="ftd">Detector used to determine the type of the input file</param>
        /// <param name="targetPath">Target xml file that will hold the output</param>
        public Converter(CommonInputData cid, IFileTypeDetector ftd, string targetPath = null)
        {
            _cid = cid;
            _ftd = ftd;
            // When targetPath is null it is passed on to GenerateXML unchanged.
            _targetPath = targetPath;
        }

        public void DetermineRecordCollectionType()
        {
            // This must run first, because it sets both _r and _enc.
            _r = DetermineRecordType(_cid);
        }

        public void ParseRaw()
        {
            ParseRaw(_cid.FileName, _r);
        }

        public string Validate()
        {
            return _r.ValidateCollection();
        }

        public void GenerateXML()
        {
            _r.GenerateXML(this._targetPath);
        }

        /// <summary>
        /// Determines the record type using the file type detector
        /// </summary>
        /// <param name="cid"></param>
        /// <returns></returns>
        private Raw_RecordCollection DetermineRecordType(CommonInputData cid)
        {
            Raw_RecordCollection res = null;
            // The detector reads the whole file and throws if the lines disagree on their type or
            // if no type fits.
            FileDescriptor.OrgFileTypes type = _ftd.DetermineType(cid.FileName);

            switch (type)
            {
                case FileDescriptor.OrgFileTypes.DIRECT:
                    res = new Direct_RecordCollection(cid);
                    // Code page 1253 (Windows Greek) is used for the fixed-width payroll and
                    // ObmeLors files.
                    this._enc = System.Text.Encoding.GetEncoding(1253);
                    break;
                case FileDescriptor.OrgFileTypes.NORMAL:
                    res = new Normal_RecordCollection(cid);
                    this._enc = System.Text.Encoding.GetEncoding(1253);
                    break;
                case FileDescriptor.OrgFileTypes.OBMELORS:
                    res = new ObmeLors_RecordCollection(cid);
                    this._enc = System.Text.Encoding.GetEncoding(1253);
                    break;
                case FileDescriptor.OrgFileTypes.MASSCREDITS:
                    res = new IntBankWireTransfer.MassCredits_RecordCollection(cid);
                    // ISO-8859-7 (Greek) is used for the semicolon-separated transfer and debit
                    // files.
                    this._enc = System.Text.Encoding.GetEncoding("iso-8859-7");
                    break;
                case FileDescriptor.OrgFileTypes.WIRETRANSFERDOMESTIC:
                    res = new IntBankWireTransfer.Domestic_RecordCollection(cid);
                    this._enc = System.Text.Encoding.GetEncoding("iso-8859-7");
                    break;
                case FileDescriptor.OrgFileTypes.WIRETRANSFERINTERNATIONAL:
                    res = new IntBankWireTransfer.International_RecordCollection(cid);
                    this._enc = System.Text.Encoding.GetEncoding("iso-8859-7");
                    break;
                case FileDescriptor.OrgFileTypes.WIRETRANSFERCORPORATE:
                    res = new IntBankWireTransfer.InternationalCorporate_RecordCollection(cid);
                    this._enc = System.Text.Encoding.GetEncoding("iso-8859-7");
                    break;
                case FileDescriptor.OrgFileTypes.MASSDEBITS:
                    res = new IntBankWireTransfer.MassDebits_RecordCollection(cid);
                    this._enc = System.Text.Encoding.GetEncoding("iso-8859-7");
                    break;
                default:
                    // This is reached for UNDEFINED or for any new enum value that has no
                    // collection mapped to it here.
                    throw new Exception(string.Format("File type {0} is not currently supported for conversion", type.ToString()));
            }
            return res;
        }

        /// <summary>
        /// Parses incoming text, applies the appropriate heuristics for each record found and aggregates the results
        /// in the Raw_RecordsCollection that is referenced.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="r"></param>
        private void ParseRaw(string fileName, Raw_RecordCollection r)
        {
            string s;
            // A default StreamReader would use UTF-8, which would corrupt the Greek text, so the
            // encoding set by DetermineRecordType is passed in.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName, this._enc))
            {
                while ((s = sr.ReadLine()) != null)
                {
                    // Lines of the fixed-width files (read as code page 1253) go through
                    // OldPayrollLine.Convert before parsing, the same way their detectors measure
                    // line length, so that both see the same text. CSV lines are parsed as read.
                    r.ParseText(this._enc.CodePage == 1253 ? new OldPayrollLine(s).Convert() : s);
                }
            }
        }

    }
}

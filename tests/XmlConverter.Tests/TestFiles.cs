using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using XmlConverter1001;
using Xunit;

namespace XmlConverter.Tests
{
    /// <summary>
    /// Builds input files and runs a conversion the way MainWindow.worker_DoWork joins it.
    /// </summary>
    static class TestFiles
    {
        public static readonly XNamespace Pain001 = "urn:iso:std:iso:20022:tech:xsd:pain.001.001.03";
        public static readonly XNamespace Pain008 = "urn:iso:std:iso:20022:tech:xsd:pain.008.001.05";

        /// <summary>Pads or cuts each (text, width) pair to its width and joins them.</summary>
        public static string Fixed(params (string Text, int Width)[] fields)
        {
            return string.Concat(fields.Select(f => f.Text.PadRight(f.Width).Substring(0, f.Width)));
        }

        public static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "xmlconverter-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static CommonInputData Cid(string category, string dir)
        {
            return new CommonInputData
            {
                FileCategory = category,
                DebitorName = "ΕΤΑΙΡΕΙΑ ΑΕ",
                DebitorAddressLine = "ΟΔΟΣ 1, 10431, ΑΘΗΝΑ, GR",
                DebitorCountry = "GR",
                DebitorIBAN = "GR1601101250000000012300695",
                DebitorOrgCode = "123",
                FileName = Path.Combine(dir, "input.txt"),
            };
        }

        /// <summary>Writes the lines as bytes of code page 1253 or, for "iso-8859-7", of that one.</summary>
        public static void Write(CommonInputData cid, string encoding, params string[] lines)
        {
            var enc = encoding == "1253" ? Encoding.GetEncoding(1253) : Encoding.GetEncoding(encoding);
            File.WriteAllLines(cid.FileName, lines, enc);
        }

        /// <summary>
        /// Picks the detector by category, then runs the four steps; the XML is written only when
        /// Validate returns blank. Returns Validate's text.
        /// </summary>
        public static string Run(CommonInputData cid, string dir)
        {
            IFileTypeDetector detector;
            switch (cid.FileCategory)
            {
                case "2":
                    if (cid.IgnoreObmeLorsFormat) { FileTypeDetectorObmeLors.SanitizeFile(cid.FileName); }
                    detector = new FileTypeDetectorObmeLors();
                    break;
                case "3":
                case "4":
                    detector = new FileTypeDetectorIBAN();
                    break;
                case "5":
                    detector = new FileTypeDetectorIBANdebits();
                    break;
                default:
                    detector = new FileTypeDetector();
                    break;
            }
            var converter = new Converter(cid, detector, dir);
            converter.DetermineRecordCollectionType();
            converter.ParseRaw();
            var validation = converter.Validate();
            if (string.IsNullOrEmpty(validation.Trim()))
                converter.GenerateXML();
            return validation;
        }

        /// <summary>The names of the files the conversion wrote, the input left out.</summary>
        public static string[] Outputs(string dir)
        {
            return Directory.GetFiles(dir).Select(Path.GetFileName).Where(f => f != "input.txt").ToArray();
        }

        /// <summary>Loads the one XML file that the conversion wrote.</summary>
        public static XDocument Output(string dir)
        {
            return XDocument.Load(Path.Combine(dir, Assert.Single(Outputs(dir))));
        }
    }
}

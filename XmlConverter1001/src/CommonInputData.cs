using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;

namespace XmlConverter1001
{
    // This is an object that is passed to all converters
    [Serializable()]
    public class CommonInputData : INotifyPropertyChanged
    {
        /// <summary>
        /// Type of the file, derived from the file extents DIRECT.TXT or NORMAL.TXT
        /// </summary>
        [XmlIgnore()]
        public FileDescriptor.OrgFileTypes FileType { get; set; }

        /// <summary>
        /// Backing field for UseDefaultFilePath; set it only through the property so that bound
        /// controls are notified of the change.
        /// </summary>
        private bool _UseDefaultFilePath;
        /// <summary>
        /// Whether to save the file to the default location (app settings) or not
        /// </summary>
        public bool UseDefaultFilePath
        {
            get { return _UseDefaultFilePath; }
            set
            {
                // Raises PropertyChanged only on a real change, so writing the same value again
                // does not trigger a UI refresh or a binding loop.
                if (value != this._UseDefaultFilePath)
                {
                    this._UseDefaultFilePath = value;
                    NotifyPropertyChanged("UseDefaultFilePath");
                }
            }
        }

        /// <summary>
        /// Whether Ethnio Credits will be fully supported. If false, files that contain both Wages and Credits will
        /// only process the wages, omitting the Credits
        /// </summary>
        private bool _IgnoreObmeLorsFormat;
        /// <summary>
        /// When true, files that mix wages and credits are processed for their wages only; see the
        /// summary on the backing field.
        /// </summary>
        public bool IgnoreObmeLorsFormat
        {
            get { return _IgnoreObmeLorsFormat; }
            set
            {
                if (value != this._IgnoreObmeLorsFormat)
                {
                    this._IgnoreObmeLorsFormat = value;
                    NotifyPropertyChanged("IgnoreObmeLorsFormat");
                }
            }
        }

        /// <summary>
        /// One entry of the file category dropdown, where ID is the value stored in FileCategory.
        /// </summary>
        public class FileCategoryOption
        {
            public string ID { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Holds the ID of a FileCategoryOption as a string, such as "0" to "5", and not an index
        /// into the list.
        /// </summary>
        private string _FileCategory;
        public string FileCategory
        {
            get { return _FileCategory; }
            set
            {
                if (value != this._FileCategory)
                {
                    this._FileCategory = value;
                    NotifyPropertyChanged("FileCategory");
                }
            }
        }
        /// <summary>
        /// A new list is built on every get, so items added by a caller are lost and the options
        /// cannot be changed at run time.
        /// </summary>
        public List<FileCategoryOption> FileCategoryList
        {
            get
            {
                return new List<FileCategoryOption>() {
                    new FileCategoryOption() { ID = "0" , Description = "ΕΘΝΟfiles ΣΗΠ" }
                , new FileCategoryOption() { ID = "1" , Description = "ΕΘΝΟfiles Μισθοδοσίες" }
                , new FileCategoryOption() { ID = "2" , Description = "ΕΘΝΟfiles ΕΘΝΟcredits" }
                , new FileCategoryOption() { ID = "3", Description = "e-Banking - Μαζικές Πιστώσεις ΕΤΕ/ Εσωτ./ Εξωτ.", }
                , new FileCategoryOption() { ID = "4", Description = "e-Banking - Mισθοδοσίες Λογαρ. ΕΤΕ" }
                , new FileCategoryOption() { ID = "5", Description = "e-Banking - Μαζικές Χρεώσεις" }
                };
            }
        }

        /// <summary>
        /// One entry of the purpose code dropdown, where Code is the value stored in PurposeCode.
        /// </summary>
        public class PurposeOption
        {
            public string Code { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Holds a PurposeOption.Code, and an empty string is the blank first choice of the
        /// dropdown.
        /// </summary>
        private string _PurposeCode;
        public string PurposeCode
        {
            get { return _PurposeCode; }
            set
            {
                if (value != this._PurposeCode)
                {
                    this._PurposeCode = value;
                    NotifyPropertyChanged("PurposeCode");
                }
            }
        }
        /// <summary>
        /// Dropdown options for the Purpose/Category Purpose Codes
        /// </summary>
        public List<PurposeOption> PurposeCodeList
        {
            get
            {
                // The first entry has an empty code, so that the dropdown can show no purpose
                // selected.
                return new List<PurposeOption>() {
                    new PurposeOption() { Code = "" , Description = "" }
                , new PurposeOption() { Code = "MDCS" , Description = "ΤΥΠΕΤ πληρωμές" }
                , new PurposeOption() { Code = "OTHR" , Description = "ΟΑΕΔ επιδόματα" }
                };
            }
        }

        /// <summary>
        /// Full path of the file to be converted
        /// </summary>
        private string _FileName;
        /// <summary>
        /// Not serialized, because the path of the input file is set again for each conversion and
        /// is not kept with the saved settings.
        /// </summary>
        [XmlIgnore()]
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (value != this._FileName)
                {
                    this._FileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// The Debtor Name that will be fed in the Debtor element in the XML
        /// </summary>
        private string _DebitorName;
        public string DebitorName
        {
            get { return _DebitorName; }
            set
            {
                if (value != this._DebitorName)
                {
                    this._DebitorName = value;
                    NotifyPropertyChanged("DebitorName");
                }
            }
        }

        /// <summary>
        /// The Debtor Address Line that will be feed in the Debtor element in the XML
        /// pattern: LONGNAME, POSTAL CODE, PLACE, COUNTRY CODE
        /// </summary>
        private string _DebitorAddressLine;
        /// <summary>
        /// The free text is expected to follow the pattern in the summary above, with its parts
        /// separated by commas.
        /// </summary>
        public string DebitorAddressLine
        {
            get {
                return _DebitorAddressLine; }
            set
            {
                if (value != this._DebitorAddressLine)
                {
                    this._DebitorAddressLine = value;
                    NotifyPropertyChanged("DebitorAddressLine");
                }
            }
        }

        /// <summary>
        /// The Debtor Country that will be fed in the Debtor element in the XML
        /// </summary>
        private string _DebitorCountry;
        public string DebitorCountry
        {
            get { return _DebitorCountry; }
            set
            {
                if (value != this._DebitorCountry)
                {
                    this._DebitorCountry = value;
                    NotifyPropertyChanged("DebitorCountry");
                }
            }
        }

        /// <summary>
        /// The organization code of the source which is either read from teh first 3 digits of the file or
        /// extracted from the filename
        /// </summary>
        private string _DebitorOrgCode;
        /// <summary>
        /// Backing field of the three-character organization code taken from the file or from the
        /// file name.
        /// </summary>
        public string DebitorOrgCode
        {
            get
            {
                return _DebitorOrgCode; }
            set
            {
                if (value != this._DebitorOrgCode)
                {
                    this._DebitorOrgCode = value;
                    NotifyPropertyChanged("DebitorOrgCode");
                }
            }
        }

        /// <summary>
        /// Unlike the other backing fields this is an auto-property, but the change notification
        /// works the same way.
        /// </summary>
        private string _DebitorIBAN { get; set; }
        public string DebitorIBAN
        {
            get { return _DebitorIBAN; }
            set
            {
                if (value != this._DebitorIBAN)
                {
                    this._DebitorIBAN = value;
                    NotifyPropertyChanged("DebitorIBAN");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Reads the handler once for the null check and once for the call, which is fine on the
        /// single UI thread.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }
}

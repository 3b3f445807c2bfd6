/*
 * Main window of a desktop tool that turns a bulk transaction file into XML. All settings live in
 * one CommonInputData object that the window binds to; the constructor loads it from a settings
 * file and the close handler writes it back. The convert button checks the fields that the chosen
 * file category needs, asks for or derives an output folder, then starts a BackgroundWorker. Its
 * handler picks a file-type detector and drives the Converter through type detection, parsing,
 * validation and XML generation, reporting progress and writing timestamped lines to the console
 * box through the Dispatcher. Text-input and paste handlers filter what the code boxes accept.
 */
using IbanValidator;
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using XmlConverter1001;
using Forms = System.Windows.Forms;

namespace XmlConverterGUI
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region XmlConverterGUI.MainWindow Members and Properties

        /// <summary>
        /// The XAML bindings, worker_DoWork, LoadUserData and PersistUserData all read this same
        /// instance, so a value set in the form is what the converter receives and what gets saved.
        /// </summary>
        public CommonInputData CID { get { return _CID; } set { _CID = value; } }
        private CommonInputData _CID = new CommonInputData();

        private EventViewerHelper _evh = new EventViewerHelper();

        /// <summary>
        /// Keeps the most recent worker so SpawnBackGroundWorker can see whether a conversion is
        /// still running.
        /// </summary>
        private BackgroundWorker _worker;

        private String _AssemblyDirectory = String.Empty;
        /// <summary>
        /// Worked out on first read and then cached: the CodeBase URI of the executing assembly is
        /// unescaped (so %20 becomes a space) and its directory is kept. It serves as the start
        /// folder of the output folder dialog.
        /// </summary>
        public String AssemblyDirectory
        {
            get
            {
                if (String.IsNullOrEmpty(_AssemblyDirectory))
                {
                    String codeBase = Assembly.GetExecutingAssembly().CodeBase;
                    UriBuilder uri = new UriBuilder(codeBase);
                    String path = Uri.UnescapeDataString(uri.Path);
                    _AssemblyDirectory = Path.GetDirectoryName(path);
                }

                return _AssemblyDirectory;
            }
        }

        private String _PublishedVersion = " Μετατροπέας Αρχείων Μαζικών Συναλλαγών - Contoso Bank.";
        public String PublishedVersion
        {
            get { return _PublishedVersion; }
            // PropertyChanged is raised only when the value actually differs, so assigning the
            // same title again triggers no binding refresh.
            set
            {
                if (value != _PublishedVersion)
                {
                    this._PublishedVersion = value;
                    NotifyPropertyChanged("PublishedVersion");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check skips raising the event when nothing has subscribed yet.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion

        public MainWindow()
        {
            try
            {
                InitializeComponent();
                // LoadUserData writes to txtConsole, so it can only run after InitializeComponent
                // has created the controls.
                LoadUserData();
                // DataContext is set after the saved settings are copied into CID, so the bindings
                // attach to already-loaded values.
                this.DataContext = this;
            }
            catch (System.Exception exc)
            {
                // A failure here is only logged; the bindings still get their DataContext.
                this.DataContext = this;
                _evh.WriteToEventViewer(exc);
            }
        }

        #region XmlConverterGUI.MainWindow Event Handlers


        private void btnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                // ShowDialog returns a nullable bool; only an explicit true counts, so cancelling
                // leaves the current file name as it was.
                if (dlg.ShowDialog() == true)
                {
                    CID.FileName = dlg.FileName;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Σφάλμα!", MessageBoxButton.OK, MessageBoxImage.Error);
                _evh.WriteToEventViewer(exc);
            }
        }

        /// <summary>
        /// Runs on the worker thread, with the output folder as e.Argument. Every control access
        /// goes through Dispatcher.Invoke, because WPF controls can only be touched from the UI
        /// thread.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                IFileTypeDetector detector;

                // The category picks the detector: "2" uses the Obmelors detector, "3" and "4"
                // share the IBAN detector, "5" uses the IBAN debits detector, and "0", "1" or any
                // other value use the default detector.
                switch (CID.FileCategory)
                {
                    case "2":
                        // With the ignore-format option set, the input file goes through
                        // SanitizeFile before the detector is created or the conversion starts.
                        if (CID.IgnoreObmeLorsFormat) { FileTypeDetectorObmeLors.SanitizeFile(CID.FileName); }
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

                this.Dispatcher.Invoke(() => { txtConsole.Text += $"{Environment.NewLine}{String.Format("{0:T}", DateTime.Now)} - Η διαδικασία άρχισε."; });
                (sender as BackgroundWorker).ReportProgress(0);
                this.Dispatcher.Invoke(() => { pbStatus.Visibility = Visibility.Visible; });

                // The converter gets the shared settings, the chosen detector and the output
                // folder. Progress then moves 0, 25 after type detection, 50 after parsing, and 75
                // and 100 only when validation passes.
                Converter converter = new Converter(CID, detector, e.Argument.ToString());

                this.Dispatcher.Invoke(() => { txtConsole.AppendText($"{Environment.NewLine}{String.Format("{0:T}", DateTime.Now)} - Προσδιορισμός τύπου αρχείου."); });
                converter.DetermineRecordCollectionType();
                (sender as BackgroundWorker).ReportProgress(25);

                this.Dispatcher.Invoke(() => { txtConsole.AppendText($"{Environment.NewLine}{String.Format("{0:T}", DateTime.Now)} - Διάβασμα & επεξεργασία κειμένου."); });
                converter.ParseRaw();
                (sender as BackgroundWorker).ReportProgress(50);

                this.Dispatcher.Invoke(() => { txtConsole.AppendText($"{Environment.NewLine}{String.Format("{0:T}", DateTime.Now)} - Έλεγχος ορθότητας."); });
                // Validate returns its findings as text rather than throwing; that text decides
                // whether XML is generated.
                String validation = converter.Validate();

                // A result that is empty or only whitespace counts as a pass, so a string of blank
                // lines still lets GenerateXML run.
                if (String.IsNullOrEmpty(validation.Trim()))
                {
                    (sender as BackgroundWorker).ReportProgress(75);

                    this.Dispatcher.Invoke(() => { txtConsole.AppendText($"{Environment.NewLine}{String.Format("{0:T}", DateTime.Now)} - Δημιουργία αρχείου xml."); });
                    converter.GenerateXML();

                    (sender as BackgroundWorker).ReportProgress(100);
                    this.Dispatcher.Invoke(() => { txtConsole.AppendText($"{Environment.NewLine}{String.Format("{0:T}", DateTime.Now)} - Η διαδικασία ολοκληρώθηκε.{Environment.NewLine}"); });
                }
                else
                {
                    // On a failed check, the validation text is written to the console, no XML
                    // file is produced and the bar stays at 50.
                    this.Dispatcher.Invoke(() => { txtConsole.AppendText($"{Environment.NewLine}{String.Format("{0:T}", DateTime.Now)} - Ο έλεγχος ορθότητας απέτυχε:{Environment.NewLine}{validation}{Environment.NewLine}"); });
                }

                // The caret moves to the end and the box scrolls down, so the newest lines are on
                // screen when the run ends.
                this.Dispatcher.Invoke(() =>
                {
                    txtConsole.Focus();
                    txtConsole.CaretIndex = txtConsole.Text.Length;
                    txtConsole.ScrollToEnd();
                });

                this.Dispatcher.Invoke(() => { pbStatus.Visibility = Visibility.Hidden; });
            }
            catch (Exception exc)
            {
                // Any exception from a converter step lands here: the bar is hidden, the message
                // is shown and it is also sent to the event log helper.
                this.Dispatcher.Invoke(() => { pbStatus.Visibility = Visibility.Hidden; });
                MessageBox.Show(exc.Message, "Σφάλμα!", MessageBoxButton.OK, MessageBoxImage.Error);
                _evh.WriteToEventViewer(exc);
            }
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ReportProgress raises this on the thread that called RunWorkerAsync, here the UI
            // thread, so the bar can be set directly with the values 0, 25, 50, 75 or 100.
            pbStatus.Value = e.ProgressPercentage;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loaded fires after the constructor has restored saved settings, so "GR" replaces
                // any stored debtor country on every start.
                CID.DebitorCountry = "GR";
                txtConsole.AppendText($"{DateTime.Now} - Παρακαλώ επιλέξτε αρχείο προς μετατροπή.{Environment.NewLine}");
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Σφάλμα!", MessageBoxButton.OK, MessageBoxImage.Error);
                _evh.WriteToEventViewer(exc);
            }
        }

        private void LoadUserData()
        {

            // The file name comes from the settingsPersistence app setting and is resolved under
            // the program's base directory; when the file does not exist, CID keeps its defaults
            // and nothing is logged.
            String file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["settingsPersistence"]);
            if (File.Exists(file))
            {
                // The reader prohibits DTDs and has no resolver, so a settings file that carries a
                // DTD makes deserialization throw, and no external resource is fetched.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(CommonInputData));
                using (StreamReader streamReader = new StreamReader(file))
                using (XmlReader xmlReader = XmlReader.Create(streamReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    CommonInputData userData = (CommonInputData)xmlSerializer.Deserialize(xmlReader);

                    // Fields are copied one by one into the existing CID instead of replacing the
                    // object. FileName is not copied, so the input file always has to be chosen
                    // again.
                    CID.DebitorAddressLine = userData.DebitorAddressLine;
                    CID.DebitorCountry = userData.DebitorCountry;
                    CID.DebitorIBAN = userData.DebitorIBAN;
                    CID.DebitorName = userData.DebitorName;
                    CID.DebitorOrgCode = userData.DebitorOrgCode;
                    CID.UseDefaultFilePath = userData.UseDefaultFilePath;
                    CID.FileCategory = userData.FileCategory;
                    CID.IgnoreObmeLorsFormat = userData.IgnoreObmeLorsFormat;
                }


                // This line is written only when a settings file existed and was read without
                // error.
                txtConsole.AppendText($"{DateTime.Now} - Οι ρυθμίσεις τελευταίας χρήσης φορτώθηκαν επιτυχώς.{Environment.NewLine}");
            }
        }

        /// <summary>
        /// Clears the console, checks the country code, the file type and the fields that the
        /// category needs, then picks the output folder and starts the worker. Each failed check
        /// shows a message and returns before any worker starts.
        /// </summary>
        private void btnConvert_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                txtConsole.Text = String.Empty;

                #region Input Control

                /* ELEGXOS APODEKTOTITAS COUNTRY CODE */
                InputValidator inputValidator = new InputValidator();
                // The country code is checked before the category is looked at, so it also applies
                // to category "2", whose own checks only ask for a file.
                if (!inputValidator.IsValidCountryCode(txtCountryCode.Text))
                {
                    MessageBox.Show($"Ο κωδικός χώρας που εισήχθη {txtCountryCode.Text}, δεν είναι έγκυρος");
                    return;
                }

                //Check for file type selection
                if (cmbFileType.SelectedValue == null)
                {
                    MessageBox.Show("Παρακαλώ επιλέξτε Τύπο Αρχείου", "Υποχρεωτικά Πεδία Απουσιάζουν", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                //Check for empty or invalid input per file type selection
                Validator validator = new Validator();
                // Required fields per category: "0" and "1" need org code, IBAN, file, address,
                // country and name; "2" needs only a file; "3" to "5" need IBAN, file, country and
                // name. Categories that need an IBAN also pass its check digit test, and any other
                // value is refused.
                switch (CID.FileCategory)
                {
                    //Office pays
                    case "0":
                    case "1":
                        if (String.IsNullOrEmpty(txtOrgCode.Text.Trim()) ||
                            String.IsNullOrEmpty(txtIBAN.Text.Trim()) ||
                            String.IsNullOrEmpty(txtFilePath.Text.Trim()) ||
                            String.IsNullOrEmpty(txtAddress.Text.Trim()) ||
                            String.IsNullOrEmpty(txtCountryCode.Text.Trim()) ||
                            String.IsNullOrEmpty(txtFirstLastName.Text.Trim()))
                        {
                            MessageBox.Show("Παρακαλώ συμπληρώστε Κωδικό Οργανισμού, ΙΒΑΝ, Διεύθυνση, Κωδικό Χώρας, Επωνύμία Οργανισμού και επιλέξτε Αρχείο προς μετατροπή.", "Υποχρεωτικά Πεδία Απουσιάζουν", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        // CheckDigitAccountIBAN from the IbanValidator library decides; a filled
                        // but invalid IBAN stops the run here.
                        if (!validator.CheckDigitAccountIBAN(txtIBAN.Text))
                        {
                            MessageBox.Show($"Ο ΙΒΑΝ που συμπληρώσατε {txtIBAN.Text}, δεν είναι έγκυρος");
                            return;
                        }
                        break;

                    //Ethno
                    case "2":
                        if (String.IsNullOrEmpty(txtFilePath.Text.Trim()))
                        {
                            MessageBox.Show("Παρακαλώ επιλέξτε Αρχείο προς μετατροπή.", "Υποχρεωτικά Πεδία Απουσιάζουν", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        break;

                    //IBAN & Refunds
                    case "3":
                    case "4":
                    case "5":
                        if (String.IsNullOrEmpty(txtIBAN.Text.Trim()) ||
                            String.IsNullOrEmpty(txtFilePath.Text.Trim()) ||
                            String.IsNullOrEmpty(txtCountryCode.Text.Trim()) ||
                            String.IsNullOrEmpty(txtFirstLastName.Text.Trim()))
                        {
                            MessageBox.Show("Παρακαλώ συμπληρώστε Κωδικό Χώρας, ΙΒΑΝ, Ονοματεπώνυμο και επιλέξτε Αρχείο προς μετατροπή.", "Υποχρεωτικά Πεδία Απουσιάζουν", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        if (!validator.CheckDigitAccountIBAN(txtIBAN.Text))
                        {
                            MessageBox.Show($"Ο ΙΒΑΝ που συμπληρώσατε {txtIBAN.Text}, δεν είναι έγκυρος");
                            return;
                        }
                        break;
                    default:
                        MessageBox.Show("Αυτή η επιλογή δεν υποστηρίζεται!");
                        return;
                }
                #endregion

                #region Background Workers

                // Unchecked: the user picks a folder, starting in the program directory, and
                // cancelling aborts without converting. Checked: output goes next to the input
                // file, so C:\data\in.txt gives C:\data.
                if (!chkDefaultPath.IsChecked.Value)
                {
                    Forms.FolderBrowserDialog targetDirectoryDialog = new Forms.FolderBrowserDialog();
                    targetDirectoryDialog.SelectedPath = AssemblyDirectory;
                    // GetIWin32Window wraps this window's handle so the Windows Forms dialog opens
                    // owned by the WPF window.
                    Forms.DialogResult result = targetDirectoryDialog.ShowDialog(this.GetIWin32Window());
                    if (result == Forms.DialogResult.OK) { SpawnBackGroundWorker(targetDirectoryDialog.SelectedPath); } else { return; }
                }
                else
                {
                    SpawnBackGroundWorker(new FileInfo(txtFilePath.Text).Directory.FullName);
                }


                #endregion
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Σφάλμα!", MessageBoxButton.OK, MessageBoxImage.Error);
                _evh.WriteToEventViewer(exc);
            }
        }

        /// <summary>
        /// A click while the last worker is still busy starts nothing, so two conversions never
        /// run at once.
        /// </summary>
        private void SpawnBackGroundWorker(String targetPath)
        {
            if (_worker != null && _worker.IsBusy) { return; }
            // A fresh worker is made for each run, and both handlers are attached before
            // RunWorkerAsync so the 0 report is not missed.
            BackgroundWorker worker = new BackgroundWorker();
            _worker = worker;
            worker.WorkerReportsProgress = true;
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            // The target folder travels as the worker argument and comes back in worker_DoWork as
            // e.Argument.
            worker.RunWorkerAsync(/*argument*/targetPath);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Settings are saved on every close; because e.Cancel is never set, the window
                // still closes when saving fails.
                PersistUserData();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Σφάλμα!", MessageBoxButton.OK, MessageBoxImage.Error);
                _evh.WriteToEventViewer(exc);
            }
        }

        private void PersistUserData()
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(CommonInputData));
            // Passing false overwrites the settings file. The whole CID is serialized, including
            // members that LoadUserData does not copy back.
            using (StreamWriter streamWriter = new StreamWriter(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["settingsPersistence"]), false))
            {
                xmlSerializer.Serialize(streamWriter, CID);
            }
        }

        #endregion

        #region Input Control Logic

        private void chkDefaultPath_Click(object sender, RoutedEventArgs e)
        {
        
        }

        /// <summary>
        /// PreviewTextInput fires before the text is inserted; marking it Handled drops the
        /// keystroke, so only digits reach the org code box.
        /// </summary>
        private void txtOrgCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // A new validator per keystroke is cheap after the first one, since only the first
                // constructor call builds the static country set.
                InputValidator validator = new InputValidator();
                e.Handled = !validator.IsTextAllowed_OrgCodes(e.Text);
            }
            catch (Exception exc)
            {
                _evh.WriteToEventViewer(exc);
            }
        }

        /// <summary>
        /// A paste with no string data is cancelled, and a string with any non-digit cancels the
        /// whole paste, so "12a" inserts nothing at all.
        /// </summary>
        private void txtOrgCode_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                if (e.DataObject.GetDataPresent(typeof(String)))
                {
                    String text = (String)e.DataObject.GetData(typeof(String));
                    InputValidator validator = new InputValidator();
                    if (!validator.IsTextAllowed_OrgCodes(text))
                    {
                        e.CancelCommand();
                    }
                }
                else
                {
                    e.CancelCommand();
                }
            }
            catch (Exception exc)
            {
                _evh.WriteToEventViewer(exc);
            }
        }

        /// <summary>
        /// Same filter as the org code box, but only uppercase letters are let through.
        /// </summary>
        private void txtCountryCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                InputValidator validator = new InputValidator();
                e.Handled = !validator.IsTextAllowed_CountryCodes(e.Text);
            }
            catch (Exception exc)
            {
                _evh.WriteToEventViewer(exc);
            }
        }

        /// <summary>
        /// Pasting "gr" is cancelled entirely while "GR" goes in; non-text clipboard data is always
        /// refused.
        /// </summary>
        private void txtCountryCode_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                if (e.DataObject.GetDataPresent(typeof(String)))
                {
                    String text = (String)e.DataObject.GetData(typeof(String));
                    InputValidator validator = new InputValidator();
                    if (!validator.IsTextAllowed_CountryCodes(text))
                    {
                        e.CancelCommand();
                    }
                }
                else
                {
                    e.CancelCommand();
                }
            }
            catch (Exception exc)
            {
                _evh.WriteToEventViewer(exc);
            }
        }

        /// <summary>
        /// For categories "2" and "0" the box is unchecked at once, so multiple-fortnight mode
        /// cannot stay on for them. Unchecking raises Unchecked, not Checked, so this does not
        /// loop.
        /// </summary>
        private void chkMultipleFortnights_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CID.FileCategory == "2" /*ethno*/ || CID.FileCategory == "0" /*eea*/)
                {
                    (sender as CheckBox).IsChecked = false;
                }
            }
            catch(Exception exc)
            {
                _evh.WriteToEventViewer(exc);
            }
        }

        /// <summary>
        /// The purpose combo is usable only while the override box is ticked.
        /// </summary>
        private void chkOverridePurpose_Checked(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked == true)
            {
                cmbPurposeCode.IsEnabled = true;
            }
            else
            {
                cmbPurposeCode.IsEnabled = false;
                // SelectedIndex -1 leaves no item selected, so no purpose choice is kept behind
                // the disabled combo.
                cmbPurposeCode.SelectedIndex = -1; //selecteditem is unloaded by default
            }
        }
        #endregion

    }
}

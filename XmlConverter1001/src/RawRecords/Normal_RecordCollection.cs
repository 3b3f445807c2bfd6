/*
 * Turns parsed flat-file payroll lines into an ISO 20022 customer credit transfer XML file.
 * ParseText is fed one raw line at a time and fills Details and Trailer. ValidateCollection then
 * checks the trailer's dates, totals and record count and each record's fields. GenerateXML builds
 * a Document with up to two payment blocks, A and B, one for each trailer total that is present
 * and nonzero, and serializes it. Both blocks are built from the same Details list, and each uses
 * its own amount field and credit date. _nfi, set up once in the constructor, is the number format
 * every amount conversion uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using IbanValidator;
using PainV3;

namespace XmlConverter1001.RawRecords
{
    class Normal_RecordCollection : Raw_RecordCollection
    {
        /// <summary>
        /// Number format for ConvertFlatFileNumber. It has "." as the decimal separator and no
        /// group separator, so the "whole.cents" string built there parses the same way under any
        /// machine culture.
        /// </summary>
        NumberFormatInfo _nfi;
        public Normal_RecordCollection(CommonInputData cid)
        {
            _CID = cid;
            // Pads a three-character org code with a leading zero, so "123" becomes "0123".
            // GenerateXML later drops the first character when it builds the output file name.
            if (_CID.DebitorOrgCode.Length == 3)
            {
                _CID.DebitorOrgCode = string.Format("0{0}", _CID.DebitorOrgCode);
            }
            // The invariant culture's NumberFormat is read-only, so a clone is taken before its
            // separators are changed.
            _nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            _nfi.NumberGroupSeparator = "";
            _nfi.NumberDecimalSeparator = ".";
            _nfi.NumberDecimalDigits = 2;
        }
        public override void ParseText(string rawLineText)
        {
            // The fourth character of the line gives the record type. A line shorter than four
            // characters throws before the switch.
            var recType = rawLineText.Substring(3, 1);
            switch (recType)
            {
                case "2":
                    this.Details.Add(new Normal_Detail(rawLineText));
                    break;
                case "1":
                    // A later "1" line replaces an earlier trailer, so the last trailer line read
                    // wins.
                    this.Trailer = new Normal_Trailer(rawLineText);
                    break;
                default:
                    // Any type other than "1" or "2" stops parsing with an exception that names
                    // the type and this collection class.
                    throw new Exception(string.Format("This indicator {0} is not currently supported for this Record Type {1}",recType, this.GetType()));
            }
        }
        /// <summary>
        /// Builds payment block A from the trailer's TotalAmountA, the given execution date and
        /// every detail's PayrollAmountA. Debtor data comes from _CID.
        /// </summary>
        private PaymentInstructionInformation3 ProducePmntInstrA(Normal_Trailer nt, DateTime CreditDTA, CultureInfo culture)
        {
            var PmntInstrA = new PaymentInstructionInformation3();

            PmntInstrA.PmtMtd = PaymentMethod3Code.TRF;
            PmntInstrA.PmtInfId = Guid.NewGuid().ToString("N");
            // Counts every detail, including details whose amount A may be zero.
            PmntInstrA.NbOfTxs = this.Details.Count.ToString();
            // CtrlSum is the trailer's declared total, not a sum of the details.
            // ValidateCollection is where the two are compared.
            PmntInstrA.CtrlSum = ConvertFlatFileNumber(nt.TotalAmountA, _nfi);
            PmntInstrA.CtrlSumSpecified = true;
            PmntInstrA.PmtTpInf = new PaymentTypeInformation19();
            PmntInstrA.PmtTpInf.SvcLvl = new ServiceLevel8Choice();
            PmntInstrA.PmtTpInf.SvcLvl.ItemElementName = ItemChoiceType4.Cd;
            PmntInstrA.PmtTpInf.SvcLvl.Item = "SEPA";
            PmntInstrA.PmtTpInf.LclInstrm = new LocalInstrument2Choice();
            PmntInstrA.PmtTpInf.LclInstrm.ItemElementName = ItemChoiceType5.Prtry;
            PmntInstrA.PmtTpInf.LclInstrm.Item = "ECR";
            PmntInstrA.PmtTpInf.CtgyPurp = new CategoryPurpose1Choice();
            PmntInstrA.PmtTpInf.CtgyPurp.Item = "SALA";
            PmntInstrA.ReqdExctnDt = CreditDTA;

            // UltmtDbtr.Nm gets the execution date as a round-trip style timestamp string with
            // offset.
            PmntInstrA.UltmtDbtr = new PartyIdentification32 { Nm = CreditDTA.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz") };
            
            PmntInstrA.Dbtr = new PartyIdentification32();
            PmntInstrA.Dbtr.Nm = _CID.DebitorName.Trim();
            PmntInstrA.Dbtr.PstlAdr = new PostalAddress6();
            PmntInstrA.Dbtr.PstlAdr.Ctry = _CID.DebitorCountry;
            PmntInstrA.Dbtr.PstlAdr.AdrLine = new[] { _CID.DebitorAddressLine };
            var thisOrg = new GenericOrganisationIdentification1();
            // Uses the org code after the constructor's zero-padding.
            thisOrg.Id = _CID.DebitorOrgCode;

            PmntInstrA.Dbtr.Id = new Party6Choice();
            PmntInstrA.Dbtr.Id.Item = new OrganisationIdentification4();
            ((OrganisationIdentification4)PmntInstrA.Dbtr.Id.Item).Othr = new[] { thisOrg };
            PmntInstrA.DbtrAcct = new CashAccount16();
            PmntInstrA.DbtrAcct.Id = new AccountIdentification4Choice();
            PmntInstrA.DbtrAcct.Id.Item = _CID.DebitorIBAN;
            PmntInstrA.DbtrAgt = new BranchAndFinancialInstitutionIdentification4();
            PmntInstrA.DbtrAgt.FinInstnId = new FinancialInstitutionIdentification7();
            PmntInstrA.DbtrAgt.FinInstnId.BIC = "ETHNGRAA";
            PmntInstrA.ChrgBr = ChargeBearerType1Code.SLEV;
            PmntInstrA.ChrgBrSpecified = true;
            var transactions = new List<CreditTransferTransactionInformation10>();

            foreach (Normal_Detail detail in this.Details)
            {
                var transaction = new CreditTransferTransactionInformation10();
                transaction.CdtrAcct = new CashAccount16();
                transaction.CdtrAcct.Id = new AccountIdentification4Choice();
                transaction.CdtrAcct.Id.Item = detail.IBANAccount;
                transaction.PmtId = new PaymentIdentification1();
                transaction.PmtId.InstrId = Guid.NewGuid().ToString("N");
                // Padding to 35 characters before Substring keeps short references from throwing.
                // Cutting and trimming gives at most 35 characters: a 40-character reference keeps
                // its first 35, and "AB  " becomes "AB". A null Reference would throw here.
                var ref35 = detail.Reference.PadRight(35).Substring(0, 35).Trim();
                // A blank or all-space reference trims to length 0, so the end-to-end id falls
                // back to "NOTPROVIDED".
                transaction.PmtId.EndToEndId = ref35.Length == 0 ? "NOTPROVIDED" : ref35;
                transaction.Amt = new AmountType3Choice();
                var amt = new ActiveOrHistoricCurrencyAndAmount();
                // Each detail's amount A goes through the same implied-two-decimal conversion as
                // the trailer total.
                amt.Value = ConvertFlatFileNumber(detail.PayrollAmountA, _nfi);
                amt.Ccy = "EUR";
                transaction.Amt.Item = amt;
                transaction.CdtrAgt = new BranchAndFinancialInstitutionIdentification4();
                transaction.CdtrAgt.FinInstnId = new FinancialInstitutionIdentification7();
                transaction.CdtrAgt.FinInstnId.BIC = "ETHNGRAA";
                transaction.Cdtr = new PartyIdentification32();
                transaction.Cdtr.Nm = detail.PayrollFullName.Trim();
                transaction.RmtInf = new RemittanceInformation5();
                if (!string.IsNullOrEmpty(detail.Reference))
                {
                    // The full, untrimmed reference goes into the unstructured remittance text.
                    // Only ValidateCollection checks the 140-character limit.
                    transaction.RmtInf.Ustrd = new[] { detail.Reference };
                }
                transactions.Add(transaction);
            }


            PmntInstrA.CdtTrfTxInf = transactions.ToArray();

            return PmntInstrA;
        }
        /// <summary>
        /// Same as block A, but uses TotalAmountB, each detail's PayrollAmountB and the B execution
        /// date.
        /// </summary>
        private PaymentInstructionInformation3 ProducePmntInstrB(Normal_Trailer nt, DateTime CreditDTB , CultureInfo culture)
        {
            var PmntInstrB = new PaymentInstructionInformation3();

            PmntInstrB.PmtMtd = PaymentMethod3Code.TRF;
            PmntInstrB.PmtInfId = Guid.NewGuid().ToString("N");
            PmntInstrB.NbOfTxs = this.Details.Count.ToString();
            PmntInstrB.CtrlSum = ConvertFlatFileNumber(nt.TotalAmountB, _nfi);
            PmntInstrB.CtrlSumSpecified = true;
            PmntInstrB.PmtTpInf = new PaymentTypeInformation19();
            PmntInstrB.PmtTpInf.SvcLvl = new ServiceLevel8Choice();
            PmntInstrB.PmtTpInf.SvcLvl.ItemElementName = ItemChoiceType4.Cd;
            PmntInstrB.PmtTpInf.SvcLvl.Item = "SEPA";
            PmntInstrB.PmtTpInf.LclInstrm = new LocalInstrument2Choice();
            PmntInstrB.PmtTpInf.LclInstrm.ItemElementName = ItemChoiceType5.Prtry;
            PmntInstrB.PmtTpInf.LclInstrm.Item = "ECR";
            PmntInstrB.PmtTpInf.CtgyPurp = new CategoryPurpose1Choice();
            PmntInstrB.PmtTpInf.CtgyPurp.Item = "SALA";
            PmntInstrB.ReqdExctnDt = CreditDTB;

            PmntInstrB.UltmtDbtr = new PartyIdentification32 { Nm = CreditDTB.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz") };

            PmntInstrB.Dbtr = new PartyIdentification32();
            PmntInstrB.Dbtr.Nm = _CID.DebitorName.Trim();
            PmntInstrB.Dbtr.PstlAdr = new PostalAddress6();
            PmntInstrB.Dbtr.PstlAdr.Ctry = _CID.DebitorCountry;
            PmntInstrB.Dbtr.PstlAdr.AdrLine = new[] { _CID.DebitorAddressLine };
            var thisOrg = new GenericOrganisationIdentification1();
            thisOrg.Id = _CID.DebitorOrgCode;
            PmntInstrB.Dbtr.Id = new Party6Choice();
            PmntInstrB.Dbtr.Id.Item = new OrganisationIdentification4();
            ((OrganisationIdentification4)PmntInstrB.Dbtr.Id.Item).Othr = new[] { thisOrg };
            PmntInstrB.DbtrAcct = new CashAccount16();
            PmntInstrB.DbtrAcct.Id = new AccountIdentification4Choice();
            PmntInstrB.DbtrAcct.Id.Item = _CID.DebitorIBAN;
            PmntInstrB.DbtrAgt = new BranchAndFinancialInstitutionIdentification4();
            PmntInstrB.DbtrAgt.FinInstnId = new FinancialInstitutionIdentification7();
            PmntInstrB.DbtrAgt.FinInstnId.BIC = "ETHNGRAA";
            PmntInstrB.ChrgBr = ChargeBearerType1Code.SLEV;
            PmntInstrB.ChrgBrSpecified = true;
            var transactions = new List<CreditTransferTransactionInformation10>();
            foreach (Normal_Detail detail in this.Details)
            {
                var transaction = new CreditTransferTransactionInformation10();
                transaction.CdtrAcct = new CashAccount16();
                transaction.CdtrAcct.Id = new AccountIdentification4Choice();
                transaction.CdtrAcct.Id.Item = detail.IBANAccount;
                transaction.PmtId = new PaymentIdentification1();
                transaction.PmtId.InstrId = Guid.NewGuid().ToString("N");
                // Same 35-character cut as in block A: pad, cut, trim, then "NOTPROVIDED" if
                // nothing is left.
                var ref35 = detail.Reference.PadRight(35).Substring(0, 35).Trim();
                transaction.PmtId.EndToEndId = ref35.Length == 0 ? "NOTPROVIDED" : ref35;
                transaction.Amt = new AmountType3Choice();
                var amt = new ActiveOrHistoricCurrencyAndAmount();
                amt.Value = ConvertFlatFileNumber(detail.PayrollAmountB, _nfi);
                amt.Ccy = "EUR";
                transaction.Amt.Item = amt;
                transaction.CdtrAgt = new BranchAndFinancialInstitutionIdentification4();
                transaction.CdtrAgt.FinInstnId = new FinancialInstitutionIdentification7();
                transaction.CdtrAgt.FinInstnId.BIC = "ETHNGRAA";
                transaction.Cdtr = new PartyIdentification32();
                transaction.Cdtr.Nm = detail.PayrollFullName.Trim();
                transaction.RmtInf = new RemittanceInformation5();
                if (!string.IsNullOrEmpty(detail.Reference))
                {
                    transaction.RmtInf.Ustrd = new[] { detail.Reference };
                }
                transactions.Add(transaction);
            }
            PmntInstrB.CdtTrfTxInf = transactions.ToArray();

            return PmntInstrB;
        }
        /// <summary>
        /// Writes the pain XML into targetPath. A null targetPath writes to the working folder.
        /// ValidateCollection is expected to have returned an empty string first, since nothing
        /// here checks totals or IBANs.
        /// </summary>
        public override void GenerateXML(string targetPath = null)
        {
            //Create the wrapper object
            var doc = new Document();

            var trailer = (Normal_Trailer)this.Trailer;
            // A block counts as present only if its trailer total is nonblank and nonzero.
            // Convert.ToInt32 throws on a non-numeric field and on a value above Int32 range.
            bool HasTotalAmountA = !string.IsNullOrEmpty(trailer.TotalAmountA.Trim()) && Convert.ToInt32(trailer.TotalAmountA) != 0;
            bool HasTotalAmountB = !string.IsNullOrEmpty(trailer.TotalAmountB.Trim()) && Convert.ToInt32(trailer.TotalAmountB) != 0;
            //Initialize the initial customer object
            doc.CstmrCdtTrfInitn = new CustomerCreditTransferInitiationV03();
            doc.CstmrCdtTrfInitn.GrpHdr = new GroupHeader32();
            // When both blocks are present, every detail appears twice. For example, 10 details
            // gives NbOfTxs "20", otherwise "10".
            doc.CstmrCdtTrfInitn.GrpHdr.NbOfTxs = HasTotalAmountA && HasTotalAmountB ? (Details.Count * 2).ToString() : Details.Count.ToString();
            // An absent block adds 0, so the header CtrlSum equals the total of only the blocks
            // actually emitted.
            var totalAmountA = !HasTotalAmountA ? 0 : ConvertFlatFileNumber(trailer.TotalAmountA, _nfi);
            var totalAmountB = !HasTotalAmountB ? 0 : ConvertFlatFileNumber(trailer.TotalAmountB, _nfi);
            doc.CstmrCdtTrfInitn.GrpHdr.CtrlSum = totalAmountA + totalAmountB;
            doc.CstmrCdtTrfInitn.GrpHdr.CtrlSumSpecified = true;
            doc.CstmrCdtTrfInitn.GrpHdr.InitgPty = new PartyIdentification32();
            doc.CstmrCdtTrfInitn.GrpHdr.InitgPty.Nm = _CID.DebitorName;
            // "2" followed by a 32-hex-digit GUID gives a 33-character message id.
            doc.CstmrCdtTrfInitn.GrpHdr.MsgId = string.Format("2{0}",Guid.NewGuid().ToString("N"));
            var culture = new CultureInfo("el-GR");
            // The six-character DDMMYY field gets "20" inserted before its last two digits and a
            // midnight time. So "ddmmyy" becomes "ddmm20yy 00:00:00", which matches the ddMMyyyy
            // parse pattern below. A field shorter than six characters throws here.
            var CreditDTA = string.Format("{0}20{1} {2}", trailer.CreditDateA.Substring(0,4), trailer.CreditDateA.Substring(4, 2), "00:00:00");
            // This runs even when block B is absent, so CreditDateB must still be at least six
            // characters long.
            var CreditDTB = string.Format("{0}20{1} {2}", trailer.CreditDateB.Substring(0, 4), trailer.CreditDateB.Substring(4, 2), "00:00:00");
            doc.CstmrCdtTrfInitn.GrpHdr.CreDtTm = DateTime.Now; 
            //Create the next customer object and set the necessary properties
            var paymentInstructionInformations = new List<PaymentInstructionInformation3>();
            // Only blocks with a nonzero total are emitted. If both totals are zero or blank,
            // PmtInf is an empty array.
            if (HasTotalAmountA)
            {
                DateTime CDtA;
                if (DateTime.TryParseExact(CreditDTA, "ddMMyyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out CDtA))
                {
                    // The trailer subclass decides the final execution date from the parsed credit
                    // date.
                    CDtA = this.Trailer.DetermineExecutionDate(CDtA);
                }
                else
                {
                    throw new Exception(string.Format("Datetime A {0} was not a recognized format", CreditDTA));
                }
                paymentInstructionInformations.Add(ProducePmntInstrA(trailer, CDtA, culture));
            }
            if (HasTotalAmountB)
            {
                // The DateTime.Now value is overwritten by TryParseExact's out argument either
                // way.
                DateTime CDtB = DateTime.Now;
                if (DateTime.TryParseExact(CreditDTB, "ddMMyyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out CDtB))
                {
                    CDtB = this.Trailer.DetermineExecutionDate(CDtB);
                }
                else
                {
                    throw new Exception(string.Format("Datetime B {0} was not a recognized format, even though an Amount B was provided", CreditDTB));
                }
                paymentInstructionInformations.Add(ProducePmntInstrB(trailer, CDtB, culture));
            }

            doc.CstmrCdtTrfInitn.PmtInf = paymentInstructionInformations.ToArray();
            var xs = new XmlSerializer(typeof(Document));

            // The output name is "TORP.FTIM0" plus the org code without its first character:
            // "0123" gives "TORP.FTIM0123". The file is overwritten, not appended, and is written
            // as UTF-8 without a byte-order mark.
            using (TextWriter writer = new StreamWriter(Path.Combine(targetPath ?? string.Empty, string.Format("TORP.FTIM0{0}", _CID.DebitorOrgCode.Substring(1))), false, new UTF8Encoding(false)))
            {
                xs.Serialize(writer, doc);
            }
        }
        /// <summary>
        /// Writes each detail's raw fields as flat elements under one PainRoot element. The file is
        /// named after _CID.FileName with its last extension replaced by ".xml". A FileName with no
        /// dot makes LastIndexOf return -1 and Substring throw.
        /// </summary>
        void LogXML()
        {
            // FileMode.Create replaces any existing file of that name.
            using (var fs = new FileStream(string.Format("{0}.xml", _CID.FileName.Substring(0, _CID.FileName.LastIndexOf("."))), FileMode.Create))
            {
                var writer = XmlWriter.Create(fs);

                // Write some data.
                writer.WriteStartDocument();
                writer.WriteStartElement("PainRoot");

                foreach (Normal_Detail detail in this.Details)
                {
                    writer.WriteElementString("IBANAccount", detail.IBANAccount);
                    writer.WriteElementString("OrganizationCode", detail.Indicator);
                    writer.WriteElementString("OrganizationCode", detail.OrganizationCode);
                    writer.WriteElementString("PayrollAmountA", detail.PayrollAmountA);
                    writer.WriteElementString("PayrollAmountB", detail.PayrollAmountB);
                    writer.WriteElementString("PayrollFullName", detail.PayrollCode);
                    writer.WriteElementString("PayrollFullName", detail.PayrollFullName);
                    writer.WriteElementString("RecordCode", detail.RecordCode);
                    writer.WriteElementString("Reference", detail.Reference);
                    writer.WriteElementString("RegistrationNumber", detail.RegistrationNumber);
                }

                writer.WriteEndElement();
                // The closing elements must be written before the flush below; the flush pushes
                // buffered XML into fs before the using block closes the stream.
                writer.WriteEndDocument();


                // Write data to the underlying stream and clear the writer's internal buffer.
                writer.Flush();
            }

        }

        /// <summary>
        /// Returns the first message on its own for a missing date, a total mismatch or a count
        /// mismatch. Otherwise it gathers one line per bad IBAN, zero amount or overlong reason. An
        /// empty string means the collection passed. An unparsable date throws instead of returning
        /// a message.
        /// </summary>
        public override string ValidateCollection()
        {
            var trailer = (Normal_Trailer)this.Trailer;

            bool HasTotalAmountA = !string.IsNullOrEmpty(trailer.TotalAmountA.Trim()) && Convert.ToInt32(trailer.TotalAmountA) != 0;
            bool HasTotalAmountB = !string.IsNullOrEmpty(trailer.TotalAmountB.Trim()) && Convert.ToInt32(trailer.TotalAmountB) != 0;

            //Dates
            if (HasTotalAmountA)
            {
                // "000000" is treated the same as a blank date.
                if (string.IsNullOrEmpty(trailer.CreditDateA.Trim()) || trailer.CreditDateA =="000000")
                {
                    return string.Format("Δεν βρέθηκε ημερομηνία εκτέλεσης Α' δεκαπενθήμερου.");
                }
            }

            if (HasTotalAmountB)
            {
                if (string.IsNullOrEmpty(trailer.CreditDateB.Trim()) || trailer.CreditDateB == "000000")
                {
                    return string.Format("Δεν βρέθηκε ημερομηνία εκτέλεσης B' δεκαπενθήμερου, ενώ βρέθηκαν ποσά προς πίστωση.");
                }
            }
            var culture = new CultureInfo("el-GR");
            // Same DDMMYY-to-ddMMyyyy rebuild as GenerateXML. Both dates are rebuilt whether or
            // not their block is present.
            var CreditDTA = string.Format("{0}20{1} {2}", trailer.CreditDateA.Substring(0, 4), trailer.CreditDateA.Substring(4, 2), "00:00:00");
            var CreditDTB = string.Format("{0}20{1} {2}", trailer.CreditDateB.Substring(0, 4), trailer.CreditDateB.Substring(4, 2), "00:00:00");
            DateTime CDtA;
            // A date is parsed only for a present block. The parsed value is discarded; only
            // whether parsing succeeds matters here.
            if (HasTotalAmountA && !DateTime.TryParseExact(CreditDTA, "ddMMyyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out CDtA))
            {

                throw new Exception(string.Format("Datetime A {0} was not a recognized format", CreditDTA));
            }

            DateTime CDtB;
            if (HasTotalAmountB && !DateTime.TryParseExact(CreditDTB, "ddMMyyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out CDtB))
            {
                throw new Exception(string.Format("Datetime B {0} was not a recognized format, even though an Amount B was provided", CreditDTB));
            }


            //Totals
            decimal totalAmountA = ConvertFlatFileNumber(trailer.TotalAmountA, _nfi);
            // Totals are converted even for absent blocks. A blank field converts to 0.00, so the
            // detail amounts for that block must then also sum to zero.
            decimal totalAmountB = ConvertFlatFileNumber( trailer.TotalAmountB, _nfi);
            decimal calcTotalAmountA = 0;
            decimal calcTotalAmountB = 0;
            foreach (Normal_Detail detail in this.Details)
            {
                calcTotalAmountA += ConvertFlatFileNumber(detail.PayrollAmountA, _nfi);
                calcTotalAmountB += ConvertFlatFileNumber(detail.PayrollAmountB, _nfi);
            }
            // Exact decimal comparison of the trailer's declared total with the sum of the detail
            // amounts.
            if(totalAmountA != calcTotalAmountA)
            {
                return string.Format("Το συνολικό ποσό Α που αναγράφεται στον trailer {0} δεν είναι ίσο με αυτό των αναλυτικών εγγραφών {1}.", totalAmountA, calcTotalAmountA);
            }

            if (totalAmountB != calcTotalAmountB)
            {
                return string.Format("Το συνολικό ποσό Β που αναγράφεται στον trailer {0} δεν είναι ίσο με αυτό των αναλυτικών εγγραφών {1}.", totalAmountB, calcTotalAmountB);
            }
            //Record counts
            if (Math.Abs(Convert.ToInt32(trailer.RecordsCount) - Details.Count) > 1)
            {
                return string.Format("Το σύνολο των εγγραφών που αναγράφεται στον trailer {0} δεν είναι ίσο με το πλήθος των αναλυτικών εγγραφών {1}.", trailer.RecordsCount, Details.Count);
            }
            StringBuilder sb = new StringBuilder();
            //IBAN
            var validator = new Validator();
            foreach (Normal_Detail detail in this.Details)
            {
                // Every detail IBAN that fails CheckDigitAccountIBAN adds one line. Checking
                // continues, so all bad IBANs are reported together.
                if (!validator.CheckDigitAccountIBAN(detail.IBANAccount))
                {
                    sb.Append( string.Format("Το δεδομένο {0} IBAN δεν είναι έγκυρο.{1}", detail.IBANAccount, Environment.NewLine));
                }
            }

            foreach (Normal_Detail detail in this.Details)
            {
                if (HasTotalAmountA)
                {
                    // In a present block, a blank or zero detail amount is flagged. For an absent
                    // block, zero amounts are accepted.
                    if (string.IsNullOrEmpty(detail.PayrollAmountA.Trim()) || ConvertFlatFileNumber(detail.PayrollAmountA,_nfi) == 0)
                    {
                        sb.Append( string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει μηδενικό ποσό προς πίστωση Α.{1}", detail.IBANAccount, Environment.NewLine));
                    }
                }

                if (HasTotalAmountB)
                {
                    if (string.IsNullOrEmpty(detail.PayrollAmountB.Trim()) || ConvertFlatFileNumber(detail.PayrollAmountB,_nfi) == 0)
                    {
                        sb.Append( string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει μηδενικό ποσό προς πίστωση Β.{1}", detail.IBANAccount, Environment.NewLine));
                    }
                }
                // 140 characters is the limit on the reference, which GenerateXML copies whole
                // into the remittance text.
                if (detail.Reference.Length > 140)
                {
                    sb.Append( string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας περισσότερους από 140 χαρακτήρες.{1}", detail.IBANAccount, Environment.NewLine));
                }
            }

            // Any record-level problems come back as one newline-separated string.
            return sb.ToString();
        }
    }
}

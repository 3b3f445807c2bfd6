/*
 * Turns a flat payroll file into an ISO 20022 customer credit transfer XML file. ParseText is fed
 * one raw line at a time. It fills the inherited Details list with Direct_Detail records and sets
 * Trailer to a Direct_Trailer. ValidateCollection and GenerateXML both cast Trailer and read its
 * fields, so every line, trailer included, must be parsed before either is called. The constructor
 * adjusts the debitor organisation code and builds a number format once. GenerateXML then builds
 * one payment block with one transaction per detail, and the code's leading digit picks defaults,
 * the execution date shift and the output file name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace XmlConverter1001.RawRecords
{
    /// <summary>
    /// A collection of Raw_Records
    /// </summary>
    public class Direct_RecordCollection : Raw_RecordCollection
    {
        /// <summary>
        /// Number format based on the invariant culture, with "." as the decimal separator, no
        /// group separator and two decimals; it is passed to every ConvertFlatFileNumber call.
        /// </summary>
        NumberFormatInfo _nfi;

        /// <summary>
        /// A three-character code gets a leading digit from FileCategory: "0" adds 0 and "1" adds
        /// 2, so "123" becomes "0123" or "2123". Codes of any other length, and any other category,
        /// are left as they are. The change is written back into the shared CommonInputData object.
        /// </summary>
        public Direct_RecordCollection(CommonInputData cid)
        {
            _CID = cid;

            if (_CID.DebitorOrgCode.Length == 3)
            {
                if (_CID.FileCategory == "0")
                    _CID.DebitorOrgCode = String.Format("0{0}", _CID.DebitorOrgCode);
                else if (_CID.FileCategory == "1")
                    _CID.DebitorOrgCode = String.Format("2{0}", _CID.DebitorOrgCode);
            }

            // Cloned because the InvariantCulture format is read-only; the copy can take the
            // custom settings below.
            _nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            _nfi.NumberGroupSeparator = "";
            _nfi.NumberDecimalSeparator = ".";
            _nfi.NumberDecimalDigits = 2;
        }

        /// <summary>
        /// Only the first character picks the record type. An empty line makes Substring throw, and
        /// any prefix other than "1" or "0" throws as unsupported. A second "0" line replaces the
        /// earlier trailer.
        /// </summary>
        public override void ParseText(string rawLineText)
        {
            string prefix = rawLineText.Substring(0, 1);

            switch (prefix)
            {
                case "1":
                    Details.Add(new Direct_Detail(rawLineText));
                    break;
                case "0":
                    this.Trailer = new Direct_Trailer(rawLineText);
                    break;
                default:
                    throw new Exception(String.Format("This indicator {0} is not currently supported for this Record Type {1}", prefix, GetType()));
            }
        }

        /// <summary>
        /// Builds the whole document in memory and writes it only at the end, so a failed date
        /// parse or an unknown code prefix leaves no file behind. Both control sums come from the
        /// trailer total rather than a sum of the details; only ValidateCollection checks that they
        /// agree.
        /// </summary>
        public override void GenerateXML(String targetPath = null)
        {
            var doc = new PainV3.Document();

            var TRLR = (Direct_Trailer)Trailer;

            doc.CstmrCdtTrfInitn = new PainV3.CustomerCreditTransferInitiationV03();
            doc.CstmrCdtTrfInitn.GrpHdr = new PainV3.GroupHeader32();
            doc.CstmrCdtTrfInitn.GrpHdr.NbOfTxs = Details.Count.ToString();
            doc.CstmrCdtTrfInitn.GrpHdr.CtrlSum = ConvertFlatFileNumber(TRLR.TotalAmount, _nfi);
            doc.CstmrCdtTrfInitn.GrpHdr.CtrlSumSpecified = true;
            // The group message id is "1" followed by a 32-hex-digit GUID, and it is new on every
            // call.
            doc.CstmrCdtTrfInitn.GrpHdr.MsgId = String.Format("1{0}", Guid.NewGuid().ToString("N"));
            doc.CstmrCdtTrfInitn.GrpHdr.InitgPty = new PainV3.PartyIdentification32();
            doc.CstmrCdtTrfInitn.GrpHdr.InitgPty.Nm = _CID.DebitorName;

            // A blank or all-zero time field is replaced by 00:00:00, so the parse below needs the
            // date as ddMMyyyy and any given time as HH:mm:ss.
            var datestr = String.Format("{0} {1}", TRLR.CreditDate, String.IsNullOrEmpty(TRLR.CreditTime.Trim()) || TRLR.CreditTime.Trim() == "00000000" ? "00:00:00" : TRLR.CreditTime.Trim()).Trim();
            DateTime paydt;
            if (!DateTime.TryParseExact(datestr, "ddMMyyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out paydt))
                throw new Exception(String.Format("Datetime {0} was not a recognized format", datestr));

            // The creation stamp is the current clock and has no link to the trailer date.
            doc.CstmrCdtTrfInitn.GrpHdr.CreDtTm = DateTime.Now;

            var pmtinfo = new List<PainV3.PaymentInstructionInformation3>();
            var pmt1 = new PainV3.PaymentInstructionInformation3();

            pmt1.PmtMtd = PainV3.PaymentMethod3Code.TRF;

            pmt1.PmtInfId = Guid.NewGuid().ToString("N");
            pmt1.NbOfTxs = Details.Count.ToString();
            pmt1.CtrlSum = ConvertFlatFileNumber(TRLR.TotalAmount, _nfi);
            pmt1.CtrlSumSpecified = true;

            pmt1.PmtTpInf = new PainV3.PaymentTypeInformation19();
            pmt1.PmtTpInf.SvcLvl = new PainV3.ServiceLevel8Choice();
            pmt1.PmtTpInf.SvcLvl.ItemElementName = PainV3.ItemChoiceType4.Cd;
            pmt1.PmtTpInf.SvcLvl.Item = "SEPA";

            pmt1.PmtTpInf.LclInstrm = new PainV3.LocalInstrument2Choice();
            pmt1.PmtTpInf.LclInstrm.ItemElementName = PainV3.ItemChoiceType5.Prtry;
            pmt1.PmtTpInf.LclInstrm.Item = "ECR";

            pmt1.PmtTpInf.CtgyPurp = new PainV3.CategoryPurpose1Choice();
            pmt1.PmtTpInf.CtgyPurp.ItemElementName = PainV3.ItemChoiceType6.Cd;
            // An empty or null PurposeCode falls back to SUPP for codes starting with 0 and to
            // SALA for all others.
            pmt1.PmtTpInf.CtgyPurp.Item = _CID.PurposeCode == null || _CID.PurposeCode.Length == 0 ? (_CID.DebitorOrgCode.StartsWith("0") ? "SUPP" : "SALA") : _CID.PurposeCode;

            if (_CID.DebitorOrgCode.StartsWith("0")) //ΣΗΠ
            {
                // Moves the requested execution date to one day before the trailer date. The
                // shifted value is also the one written into UltmtDbtr below.
                paydt = paydt.AddDays(-1);
            }

            pmt1.ReqdExctnDt = paydt;

            // The ultimate debtor name carries the execution date-time as text, with seven
            // fraction digits and a UTC offset.
            pmt1.UltmtDbtr = new PainV3.PartyIdentification32() { Nm = paydt.ToString(@"yyyy-MM-ddTHH\:mm\:ss.fffffffzzz") };

            pmt1.Dbtr = new PainV3.PartyIdentification32();
            pmt1.Dbtr.Nm = _CID.DebitorName.Trim();
            pmt1.Dbtr.PstlAdr = new PainV3.PostalAddress6();
            pmt1.Dbtr.PstlAdr.Ctry = _CID.DebitorCountry;
            pmt1.Dbtr.PstlAdr.AdrLine = new String[] { _CID.DebitorAddressLine };

            var orgoth = new PainV3.GenericOrganisationIdentification1();
            orgoth.Id = _CID.DebitorOrgCode;
            pmt1.Dbtr.Id = new PainV3.Party6Choice();
            pmt1.Dbtr.Id.Item = new PainV3.OrganisationIdentification4();
            ((PainV3.OrganisationIdentification4)pmt1.Dbtr.Id.Item).Othr = new PainV3.GenericOrganisationIdentification1[] { orgoth };

            pmt1.DbtrAcct = new PainV3.CashAccount16();
            pmt1.DbtrAcct.Id = new PainV3.AccountIdentification4Choice();
            pmt1.DbtrAcct.Id.Item = _CID.DebitorIBAN;

            pmt1.DbtrAgt = new PainV3.BranchAndFinancialInstitutionIdentification4();
            pmt1.DbtrAgt.FinInstnId = new PainV3.FinancialInstitutionIdentification7();
            // The same fixed BIC is used for the debtor agent and for every creditor agent below.
            pmt1.DbtrAgt.FinInstnId.BIC = "ETHNGRAA";

            pmt1.ChrgBr = PainV3.ChargeBearerType1Code.SLEV;
            pmt1.ChrgBrSpecified = true;

            var trfTxs = new List<PainV3.CreditTransferTransactionInformation10>();
            
            // One transaction per detail, in the order the lines were parsed.
            foreach (Direct_Detail o in Details)
            {
                var trfTx = new PainV3.CreditTransferTransactionInformation10();

                trfTx.CdtrAcct = new PainV3.CashAccount16();
                trfTx.CdtrAcct.Id = new PainV3.AccountIdentification4Choice();
                trfTx.CdtrAcct.Id.Item = o.IBANAccount;

                trfTx.PmtId = new PainV3.PaymentIdentification1();
                trfTx.PmtId.InstrId = Guid.NewGuid().ToString("N");
                // Padding and then cutting to 35 keeps at most the first 35 characters, so a
                // 50-character reference keeps 35. A blank reference trims to empty and becomes
                // NOTPROVIDED. The full reference, not the cut one, goes into the remittance text
                // below.
                var endtoendid = o.Reference.PadRight(35).Substring(0, 35).Trim();
                trfTx.PmtId.EndToEndId = endtoendid.Length == 0 ? "NOTPROVIDED" : endtoendid;

                trfTx.Amt = new PainV3.AmountType3Choice();
                var amt = new PainV3.ActiveOrHistoricCurrencyAndAmount();
                // The currency is always EUR, whatever the input says.
                amt.Value = ConvertFlatFileNumber(o.PayrollAmount, _nfi);
                amt.Ccy = "EUR";
                trfTx.Amt.Item = amt;

                trfTx.CdtrAgt = new PainV3.BranchAndFinancialInstitutionIdentification4();
                trfTx.CdtrAgt.FinInstnId = new PainV3.FinancialInstitutionIdentification7();
                trfTx.CdtrAgt.FinInstnId.BIC = "ETHNGRAA";

                trfTx.Cdtr = new PainV3.PartyIdentification32();
                trfTx.Cdtr.Nm = o.PayrollFullName.Trim();

                trfTx.RmtInf = new PainV3.RemittanceInformation5();
                if (!String.IsNullOrEmpty(o.Reference))
                    trfTx.RmtInf.Ustrd = new string[] { o.Reference };

                trfTxs.Add(trfTx);
            }           

            pmt1.CdtTrfTxInf = trfTxs.ToArray();
            pmtinfo.Add(pmt1);

            doc.CstmrCdtTrfInitn.PmtInf = pmtinfo.ToArray();

            var doc_serializer = new System.Xml.Serialization.XmlSerializer(typeof(PainV3.Document));
            var doc_filename = string.Empty;

            // The file name comes from the code without its first digit: "2" gives suffix AM and
            // "0" gives SP. Any other leading digit throws before anything is written. A null
            // targetPath writes to the working folder.
            if (_CID.DebitorOrgCode.StartsWith("2"))
                doc_filename = Path.Combine(targetPath ?? string.Empty, String.Format("TORP.FTI{0}AM", _CID.DebitorOrgCode.Substring(1)));
            else if (_CID.DebitorOrgCode.StartsWith("0"))
                doc_filename = Path.Combine(targetPath ?? string.Empty, String.Format("TORP.FTI{0}SP", _CID.DebitorOrgCode.Substring(1)));
            else
                throw new Exception(String.Format("Ο κωδικός οργανισμού που εισήχθη δεν είναι έγκυρος για Άμεση ή ΣΗΠ μισθοδοσία: {0}", _CID.DebitorOrgCode));

            // Overwrites any existing file and writes UTF-8 without a byte order mark.
            using (var writer = new StreamWriter(doc_filename, false, new UTF8Encoding(false)))
            {
                doc_serializer.Serialize(writer, doc);
            }
        }

        /// <summary>
        /// Writes a plain XML listing of each detail's fields beside the input file, replacing the
        /// text after the last dot of FileName with xml. If FileName has no dot, LastIndexOf
        /// returns -1 and Substring throws.
        /// </summary>
        private void LogXML()
        {
            using (var fstream = new FileStream(String.Format("{0}.xml", _CID.FileName.Substring(0, _CID.FileName.LastIndexOf("."))), FileMode.Create))
            {
                var xout = System.Xml.XmlWriter.Create(fstream);

                xout.WriteStartDocument();
                xout.WriteStartElement("PainRoot");

                foreach (Direct_Detail o in Details)
                {
                    xout.WriteStartElement("Transaction");

                    xout.WriteElementString("IBANAccount", o.IBANAccount);
                    xout.WriteElementString("OrganizationCode", o.OrganizationCode);
                    xout.WriteElementString("PayrollAmount", o.PayrollAmount);
                    xout.WriteElementString("PayrollFullName", o.PayrollFullName);
                    xout.WriteElementString("RecordCode", o.RecordCode);
                    xout.WriteElementString("Reference", o.Reference);
                    xout.WriteElementString("RegistrationNumber", o.RegistrationNumber);

                    xout.WriteEndElement();
                }

                xout.WriteEndElement();
                xout.WriteEndDocument();
                xout.Flush();
            }
        }

        /// <summary>
        /// Returns only the first trailer-level problem, checked in the order date, totals, count.
        /// Only when those pass does it check every detail and return all their problems joined by
        /// newlines. An empty string means nothing was found.
        /// </summary>
        public override string ValidateCollection()
        {
            var TRLR = (Direct_Trailer)Trailer;

            var trailer_total = ConvertFlatFileNumber(TRLR.TotalAmount, _nfi);
            var details_total = Details.Cast<Direct_Detail>().Select(x => ConvertFlatFileNumber(x.PayrollAmount, _nfi)).Sum();

            // Only an exact "00000000" counts as missing here. A padded variant goes on to the
            // parse and fails there instead.
            if (String.IsNullOrEmpty(TRLR.CreditDate.Trim()) || TRLR.CreditDate == "00000000")
                return String.Format("Δεν βρέθηκε ημερομηνία εκτέλεσης.");

            var datestr = String.Format("{0} {1}", TRLR.CreditDate, String.IsNullOrEmpty(TRLR.CreditTime.Trim()) || TRLR.CreditTime.Trim() == "00000000" ? "00:00:00" : TRLR.CreditTime.Trim()).Trim();
            DateTime paydt;
            if (!DateTime.TryParseExact(datestr, "ddMMyyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out paydt))
                return String.Format("Η ημερομηνία και ώρα που βρέθηκε {0}, δεν αναγνωρίστηκε ως ορθή ημερομηνία.", datestr);
            
            if (trailer_total != details_total)
                return String.Format("Το συνολικό ποσό που αναγράφεται στον trailer {0} δεν είναι ίσο με αυτό των αναλυτικών εγγραφών {1}.", trailer_total, details_total);

            // Convert.ToInt32 throws instead of returning a message if the count field is not
            // numeric.
            var received_records = Convert.ToInt32(TRLR.RecordsCount);
            if (received_records != Details.Count)
                return String.Format("Το σύνολο των εγγραφών που αναγράφεται στον trailer {0} δεν είναι ίσο με το πλήθος των αναλυτικών εγγραφών {1}.", TRLR.RecordsCount, Details.Count);

            //Check IBANs
            var sb = new StringBuilder();
            var iv = new IbanValidator.Validator();
            foreach (Direct_Detail o in Details)
            {
                if (!iv.CheckDigitAccountIBAN(o.IBANAccount))
                {
                    sb.Append(String.Format("Το δεδομένο {0} IBAN δεν είναι έγκυρο.{1}",o.IBANAccount,Environment.NewLine));
                }
                // A blank amount, or one that converts to exactly zero, is reported; negative
                // amounts pass this check.
                if (String.IsNullOrEmpty(o.PayrollAmount.Trim()) || ConvertFlatFileNumber(o.PayrollAmount, _nfi) == 0m)
                {
                    sb.Append(String.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει μηδενικό ποσό προς πίστωση.{1}", o.IBANAccount, Environment.NewLine));
                }
                // References longer than 140 characters are only reported, not cut; GenerateXML
                // copies the whole reference into the remittance text.
                if (o.Reference.Length > 140)
                {
                    sb.Append(String.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας περισσότερους από 140 χαρακτήρες.{1}", o.IBANAccount, Environment.NewLine));
                }
            }

            return sb.ToString();
        }
    }
}

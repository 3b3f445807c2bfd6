/*
 * Collects international corporate transfer records, validates them, and writes them as one ISO
 * 20022 customer credit transfer initiation built from the PainV3 classes. ParseText adds one
 * detail per input line, and ValidateCollection returns a text log and rewrites short BIC and IBAN
 * values on the records. GenerateXML then puts every record into a single payment block under one
 * group header and serialises it to a timestamped file. Validation and generation parse amounts
 * with the same comma-decimal format built in the constructor.
 */
using XmlConverter1001.Utilities;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Globalization;
using System.Xml.Serialization;
using XmlConverter1001.RawRecords.IntBankWireTransfer;
using System.Xml.Schema;
using IbanValidator;
using System.Text.RegularExpressions;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class InternationalCorporate_RecordCollection : Raw_RecordCollection
    {
        /// <summary>
        /// Number format shared by validation and XML generation: ',' is the decimal separator and
        /// no group separator is set, so "1234,56" reads as 1234.56.
        /// </summary>
        private NumberFormatInfo _nfi;

        public InternationalCorporate_RecordCollection(CommonInputData cid)
        {
            _CID = cid;

            // The invariant culture's NumberFormatInfo is read-only, so a clone is needed before
            // its separators can be changed.
            _nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            _nfi.NumberGroupSeparator = "";
            _nfi.NumberDecimalSeparator = ",";
            _nfi.NumberDecimalDigits = 2;

        }

        public override void ParseText(string rawLineText)
        {
            // Details keeps input order, which becomes the order of transactions in the XML.
            this.Details.Add(new InternationalCorporate_Detail(rawLineText));
        }

        /// <summary>
        /// If any amount fails to parse, Convert.ToDecimal throws FormatException before the file
        /// is opened, so nothing is written; a clean ValidateCollection log rules this out.
        /// </summary>
        public override void GenerateXML(string targetPath = null)
        {
            PainV3.Document mainDoc = new PainV3.Document();
            
            // Summed once and reused for header and payment block: "100,50" and "20,25" give
            // 120.75. An empty collection gives 0 with NbOfTxs "0" and is still written.
            var totalDebit = Details.Cast<InternationalCorporate_Detail>().Select(x => Convert.ToDecimal(x.Amount, _nfi)).Sum();

            // One reading of the clock serves as creation time and requested execution date; the
            // file name reads it again, so the two can differ by a second.
            var dt = DateTime.Now;

            mainDoc.CstmrCdtTrfInitn = new PainV3.CustomerCreditTransferInitiationV03();

            //Oρισμός Group Header 
            mainDoc.CstmrCdtTrfInitn.GrpHdr = new PainV3.GroupHeader32();
            mainDoc.CstmrCdtTrfInitn.GrpHdr.NbOfTxs = this.Details.Count().ToString();
            mainDoc.CstmrCdtTrfInitn.GrpHdr.CtrlSum = totalDebit;
            // XmlSerializer writes a value-type element such as CtrlSum only when its matching
            // Specified flag is true.
            mainDoc.CstmrCdtTrfInitn.GrpHdr.CtrlSumSpecified = true;
            // Format N gives 32 hex digits without hyphens, new on every run, unlike the fixed
            // EndToEndId of each transaction.
            mainDoc.CstmrCdtTrfInitn.GrpHdr.MsgId = Guid.NewGuid().ToString("N");//Unique Message ID
            mainDoc.CstmrCdtTrfInitn.GrpHdr.InitgPty = new PainV3.PartyIdentification32();
            mainDoc.CstmrCdtTrfInitn.GrpHdr.InitgPty.Nm = _CID.DebitorName;

            mainDoc.CstmrCdtTrfInitn.GrpHdr.CreDtTm = dt;

            //Ορισμός Payment Information
            List<PainV3.PaymentInstructionInformation3> payInfos = new List<PainV3.PaymentInstructionInformation3>();

            var pi = new PainV3.PaymentInstructionInformation3();
            pi.PmtMtd = PainV3.PaymentMethod3Code.TRF;//Wire Transfer
            pi.PmtInfId = Guid.NewGuid().ToString("N");
            pi.NbOfTxs = this.Details.Count().ToString();//Number of Transactions in payment info array
            pi.CtrlSum = totalDebit;
            pi.CtrlSumSpecified = true;


            pi.PmtTpInf = new PainV3.PaymentTypeInformation19();
            pi.PmtTpInf.SvcLvl = new PainV3.ServiceLevel8Choice();
            // ItemElementName picks which element of the choice the Item string is written as;
            // LclInstrm and CtgyPurp use the same pattern.
            pi.PmtTpInf.SvcLvl.ItemElementName = PainV3.ItemChoiceType4.Cd;
            pi.PmtTpInf.SvcLvl.Item = "???";

            pi.PmtTpInf.LclInstrm = new PainV3.LocalInstrument2Choice();
            pi.PmtTpInf.LclInstrm.ItemElementName = PainV3.ItemChoiceType5.Prtry;
            pi.PmtTpInf.LclInstrm.Item = "???";

            pi.PmtTpInf.CtgyPurp = new PainV3.CategoryPurpose1Choice();
            pi.PmtTpInf.CtgyPurp.ItemElementName = PainV3.ItemChoiceType6.Cd;
            pi.PmtTpInf.CtgyPurp.Item = "???";

            //Payment Execution Date
            pi.ReqdExctnDt = dt;

            //Payer {arithmos logariasmou xrewsis}
            pi.Dbtr = new PainV3.PartyIdentification32();
            pi.Dbtr.Nm = _CID.DebitorName.Trim();
            pi.Dbtr.PstlAdr = new PainV3.PostalAddress6();
            pi.Dbtr.PstlAdr.Ctry = _CID.DebitorCountry;
            pi.Dbtr.PstlAdr.AdrLine = new string[] { string.Empty };

            PainV3.GenericOrganisationIdentification1 painDebitUnique = new PainV3.GenericOrganisationIdentification1();
            painDebitUnique.Id = string.Empty;

            pi.Dbtr.Id = new PainV3.Party6Choice();
            pi.Dbtr.Id.Item = new PainV3.OrganisationIdentification4();

            ((PainV3.OrganisationIdentification4)(pi.Dbtr.Id.Item)).Othr = new PainV3.GenericOrganisationIdentification1[] { painDebitUnique };

            pi.DbtrAcct = new PainV3.CashAccount16();
            pi.DbtrAcct.Id = new PainV3.AccountIdentification4Choice();
            pi.DbtrAcct.Id.Item = _CID.DebitorIBAN;

            //Bank of debitor
            pi.DbtrAgt = new PainV3.BranchAndFinancialInstitutionIdentification4();
            pi.DbtrAgt.FinInstnId = new PainV3.FinancialInstitutionIdentification7();
            pi.DbtrAgt.FinInstnId.BIC = "ETHNGRAA";

            List<PainV3.CreditTransferTransactionInformation10> paymentsInf = new List<PainV3.CreditTransferTransactionInformation10>();

            // The cast in foreach expects every entry to be an InternationalCorporate_Detail, as
            // ParseText adds them; each record becomes one transaction.
            foreach (InternationalCorporate_Detail iRec in Details)
            {
                var cred = new PainV3.CreditTransferTransactionInformation10();
                cred.CdtrAcct = new PainV3.CashAccount16();
                cred.CdtrAcct.Id = new PainV3.AccountIdentification4Choice();
                // This is the IBAN as left by ValidateCollection, which may have rebuilt it from a
                // short account number.
                cred.CdtrAcct.Id.Item = iRec.IBAN;

                //Complete Payment Reference
                cred.PmtId = new PainV3.PaymentIdentification1();
                cred.PmtId.InstrId = Guid.NewGuid().ToString("N");
                cred.PmtId.EndToEndId = "NOTPROVIDED";

                cred.Amt = new PainV3.AmountType3Choice();

                var amount = new PainV3.ActiveOrHistoricCurrencyAndAmount();
                amount.Value = Convert.ToDecimal(iRec.Amount, _nfi);
                amount.Ccy = iRec.CUR;

                cred.Amt.Item = amount;

                //Creditor Information
                cred.CdtrAgt = new PainV3.BranchAndFinancialInstitutionIdentification4();
                cred.CdtrAgt.FinInstnId = new PainV3.FinancialInstitutionIdentification7();
                cred.CdtrAgt.FinInstnId.BIC = iRec.BIC;

                cred.Cdtr = new PainV3.PartyIdentification32();
                cred.Cdtr.Nm = iRec.CreditorName;

                //Charge Bearer = SHARed, idrilontai kata ta dikaiologitika entoles oi exoterikes trapezes
                cred.ChrgBr = PainV3.ChargeBearerType1Code.SHAR;
                cred.ChrgBrSpecified = true;

                // RmtInf is always attached; when Reason is empty, Ustrd stays null and is left
                // out of the XML.
                cred.RmtInf = new PainV3.RemittanceInformation5();

                // Only Reason decides whether remittance text is written. With empty Type, Purpose
                // and Product, the text looks like ";;;REASON". The joined text is what is checked
                // against the 140-character limit.
                if (!string.IsNullOrEmpty(iRec.Reason))
                {
                    cred.RmtInf.Ustrd = new string[1] { iRec.RemittanceText };
                }

                paymentsInf.Add(cred);
            }

            pi.CdtTrfTxInf = paymentsInf.ToArray();

            payInfos.Add(pi);
            //Oloklirwsi Payment Informations

            mainDoc.CstmrCdtTrfInitn.PmtInf = payInfos.ToArray();

            XmlSerializer serializer = new XmlSerializer(typeof(PainV3.Document));

            // {0} takes the path without extension; with targetPath "out" the result is out, a
            // directory separator, InternetBanking., the ddMMyyyy.HH.mm.ss stamp on a 24-hour
            // clock, then .xml.
            string myPayingFile = @"{0}.xml";

            // Two runs within the same second overwrite the same file. A null targetPath writes to
            // the working folder.
            // The file is UTF-8 without a BOM.
            using (StreamWriter SW = new StreamWriter(string.Format(myPayingFile, Path.Combine(targetPath ?? string.Empty, string.Format("InternetBanking.{0}", DateTime.Now.ToString("ddMMyyyy.HH.mm.ss")))), false, new UTF8Encoding(false)))
            {
                serializer.Serialize(SW, mainDoc);
            }
        }

        /// <summary>
        /// Adds errors to the log and rewrites BIC and IBAN in place, so it must run before
        /// GenerateXML. Type, Purpose and Product count only in the joined text's length.
        /// </summary>
        public override string ValidateCollection()
        {
            // Each problem adds one Greek message ending in Environment.NewLine. Checks don't stop
            // at the first failure, so one record can add several lines; an empty string means
            // every record passed.
            StringBuilder errorLog = new StringBuilder();
            // Needs at least one character, each an uppercase Latin letter, a digit, whitespace or
            // a Greek and Coptic character: Greek of either case passes, while Latin lowercase,
            // punctuation and an empty Reason are logged.
            var reasonRegex = new Regex(@"^[A-Z0-9\s\p{IsGreekandCoptic}]+$");
            Validator painIBANVal = new Validator();
            BIC_codes BICCodes = new BIC_codes();
            DepositAccountToIban depositToIban = new DepositAccountToIban();

            foreach (InternationalCorporate_Detail iRec in this.Details)
            {
                if (String.IsNullOrEmpty(iRec.BIC.Trim()))
                    errorLog.Append(string.Format("Το δεδομένο λεκτικό για το BIC {0} δεν είναι έγκυρο.{1}", iRec.BIC, System.Environment.NewLine));

                // Only exactly three-character values are converted, and the record is changed in
                // place, so a later call sees the converted BIC.
                if (!String.IsNullOrEmpty(iRec.BIC) && iRec.BIC.Length == 3)
                    iRec.BIC = BICCodes.Convert(iRec.BIC);

                // Values under 12 characters are replaced by CreateNBGIBAN's result before the
                // check-digit test, so the test and any message use the rebuilt IBAN.
                if (iRec.IBAN.Length < 12)
                    iRec.IBAN = depositToIban.CreateNBGIBAN(iRec.IBAN);

                if (!painIBANVal.CheckDigitAccountIBAN(iRec.IBAN))
                    errorLog.Append(string.Format("Το δεδομένο {0} IBAN δεν είναι έγκυρο.{1}", iRec.IBAN, System.Environment.NewLine));

                if (!reasonRegex.Match(iRec.Reason).Success)
                    errorLog.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας μη επιτρεπτούς χαρακτήρες {1}.{2}", iRec.IBAN, iRec.Reason, System.Environment.NewLine));

                // The three ';' separators take 3 characters, so the four fields may hold 137
                // between them: a 137-character Reason with Type, Purpose and Product empty gives
                // exactly 140 and passes.
                if (iRec.RemittanceText.Length > 140)
                    errorLog.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας περισσότερους από 140 χαρακτήρες.{1}", iRec.IBAN, System.Environment.NewLine));

                // Convert.ToDecimal with a provider also parses as NumberStyles.Number, so an
                // amount that passes here doesn't throw in GenerateXML; "1500,00" passes, while
                // "abc" or an empty field is logged.
                if (String.IsNullOrEmpty(iRec.Amount.Trim()) || !decimal.TryParse(iRec.Amount, NumberStyles.Number, _nfi, out decimal parsed))
                    errorLog.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει εσφαλμένο ποσό προς πίστωση.{1}", iRec.IBAN, System.Environment.NewLine));
            }
            return errorLog.ToString();
        }
    }
}

/*
 * Collects international transfer records, validates them, and serialises them as one ISO 20022
 * customer credit transfer initiation from the PainV3 classes. ParseText adds an
 * International_Detail per line. ValidateCollection logs problems and rewrites short BIC and IBAN
 * values on the records, so it has to come first. GenerateXML then places every record in a single
 * payment block under one group header and writes the file. Unlike the corporate format, the
 * reason field itself is the remittance text.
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
    public class International_RecordCollection : Raw_RecordCollection
    {
        /// <summary>
        /// Shared parse format: ',' is the decimal separator and no group separator is set, so
        /// "250,75" reads as 250.75.
        /// </summary>
        private NumberFormatInfo _nfi;

        public International_RecordCollection(CommonInputData cid)
        {
            _CID = cid;

            // Cloned first: the invariant NumberFormatInfo is read-only and would reject these
            // assignments.
            _nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            _nfi.NumberGroupSeparator = "";
            _nfi.NumberDecimalSeparator = ",";
            _nfi.NumberDecimalDigits = 2;

        }

        public override void ParseText(string rawLineText)
        {
            this.Details.Add(new International_Detail(rawLineText));
        }

        /// <summary>
        /// Every Amount must parse with _nfi; otherwise Convert.ToDecimal throws FormatException
        /// while summing, before any file exists.
        /// </summary>
        public override void GenerateXML(string targetPath = null)
        {
            PainV3.Document mainDoc = new PainV3.Document();
            
            // The same total fills both CtrlSum fields; for "10,00" and "5,50" it is 15.50.
            var totalDebit = Details.Cast<International_Detail>().Select(x => Convert.ToDecimal(x.Amount, _nfi)).Sum();

            // dt is used for CreDtTm and ReqdExctnDt alike, while the file name takes a fresh
            // DateTime.Now.
            var dt = DateTime.Now;

            mainDoc.CstmrCdtTrfInitn = new PainV3.CustomerCreditTransferInitiationV03();

            //Oρισμός Group Header 
            mainDoc.CstmrCdtTrfInitn.GrpHdr = new PainV3.GroupHeader32();
            mainDoc.CstmrCdtTrfInitn.GrpHdr.NbOfTxs = this.Details.Count().ToString();
            mainDoc.CstmrCdtTrfInitn.GrpHdr.CtrlSum = totalDebit;
            // Without the Specified flag, XmlSerializer would drop the decimal CtrlSum from the
            // output; the same holds for ChrgBr below.
            mainDoc.CstmrCdtTrfInitn.GrpHdr.CtrlSumSpecified = true;
            // Format N: 32 hex digits, no hyphens, new on every run.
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
            // For these choice types, ItemElementName decides whether Item is serialised as Cd or
            // as Prtry.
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
            // Trimmed for the debtor, unlike the initiating party name above.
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

            // Each entry is cast to International_Detail as ParseText adds them; one transaction
            // is produced per record, in Details order.
            foreach (International_Detail iRec in Details)
            {
                var cred = new PainV3.CreditTransferTransactionInformation10();
                cred.CdtrAcct = new PainV3.CashAccount16();
                cred.CdtrAcct.Id = new PainV3.AccountIdentification4Choice();
                // The IBAN as possibly rebuilt by ValidateCollection from a short account number.
                cred.CdtrAcct.Id.Item = iRec.IBAN;

                //Complete Payment Reference
                cred.PmtId = new PainV3.PaymentIdentification1();
                cred.PmtId.InstrId = Guid.NewGuid().ToString("N");
                cred.PmtId.EndToEndId = "NOTPROVIDED";

                cred.Amt = new PainV3.AmountType3Choice();

                var amount = new PainV3.ActiveOrHistoricCurrencyAndAmount();
                // Same parse as in the sum, so the per-transaction values add up to CtrlSum.
                amount.Value = Convert.ToDecimal(iRec.Amount, _nfi);
                amount.Ccy = iRec.CUR;

                cred.Amt.Item = amount;

                //Creditor Information
                cred.CdtrAgt = new PainV3.BranchAndFinancialInstitutionIdentification4();
                cred.CdtrAgt.FinInstnId = new PainV3.FinancialInstitutionIdentification7();
                // Possibly replaced during validation when the input held a three-character code.
                cred.CdtrAgt.FinInstnId.BIC = iRec.BIC;

                cred.Cdtr = new PainV3.PartyIdentification32();
                cred.Cdtr.Nm = iRec.CreditorName;

                //Charge Bearer = SHARed, idrilontai kata ta dikaiologitika entoles oi exoterikes trapezes
                cred.ChrgBr = PainV3.ChargeBearerType1Code.SHAR;
                cred.ChrgBrSpecified = true;

                // Always attached; for an empty Reason, Ustrd stays null and only RmtInf is
                // written.
                cred.RmtInf = new PainV3.RemittanceInformation5();

                if (!string.IsNullOrEmpty(iRec.Reason))
                {
                    // Reason goes in unchanged as the single Ustrd line, with no other fields
                    // joined to it.
                    cred.RmtInf.Ustrd = new string[1] { iRec.Reason };
                }

                paymentsInf.Add(cred);
            }

            pi.CdtTrfTxInf = paymentsInf.ToArray();

            payInfos.Add(pi);
            //Oloklirwsi Payment Informations

            mainDoc.CstmrCdtTrfInitn.PmtInf = payInfos.ToArray();

            XmlSerializer serializer = new XmlSerializer(typeof(PainV3.Document));

            string myPayingFile = @"{0}.xml";

            // The file name is InternetBanking.ddMMyyyy.HH.mm.ss.xml, for example
            // InternetBanking.05032024.14.07.09.xml. Two runs within the same second overwrite
            // each other, because append is false. A null targetPath writes to the working folder.
            // The file is written as UTF-8 without a BOM.
            using (StreamWriter SW = new StreamWriter(string.Format(myPayingFile, Path.Combine(targetPath ?? string.Empty, string.Format("InternetBanking.{0}", DateTime.Now.ToString("ddMMyyyy.HH.mm.ss")))), false, new UTF8Encoding(false)))
            {
                serializer.Serialize(SW, mainDoc);
            }
        }

        /// <summary>
        /// Must run before GenerateXML: it rewrites BIC and IBAN on the records and is the only
        /// place amounts are checked without throwing. Each failed check appends one Greek message
        /// line, and checks carry on after a failure, so one record may add several; an empty
        /// result means no problems.
        /// </summary>
        public override string ValidateCollection()
        {
            StringBuilder errorLog = new StringBuilder();
            // One or more characters, each an uppercase Latin letter, digit, whitespace or Greek
            // and Coptic character; an empty Reason, or one with Latin lowercase or punctuation,
            // fails.
            var reasonRegex = new Regex(@"^[A-Z0-9\s\p{IsGreekandCoptic}]+$");
            Validator painIBANVal = new Validator();
            BIC_codes BICCodes = new BIC_codes();
            DepositAccountToIban depositToIban = new DepositAccountToIban();

            foreach (International_Detail iRec in this.Details)
            {
                // Tested on the input value, before any conversion below.
                if (String.IsNullOrEmpty(iRec.BIC.Trim()))
                    errorLog.Append(string.Format("Το δεδομένο λεκτικό για το BIC {0} δεν είναι έγκυρο.{1}", iRec.BIC, System.Environment.NewLine));

                // Only exactly three characters trigger BIC_codes.Convert, and the result replaces
                // the stored BIC.
                if (!String.IsNullOrEmpty(iRec.BIC) && iRec.BIC.Length == 3)
                    iRec.BIC = BICCodes.Convert(iRec.BIC);

                // Shorter than 12 characters means CreateNBGIBAN builds the value that the
                // check-digit test and error messages then use.
                if (iRec.IBAN.Length < 12)
                    iRec.IBAN = depositToIban.CreateNBGIBAN(iRec.IBAN);

                if (!painIBANVal.CheckDigitAccountIBAN(iRec.IBAN))
                    errorLog.Append(string.Format("Το δεδομένο {0} IBAN δεν είναι έγκυρο.{1}", iRec.IBAN, System.Environment.NewLine));

                if (!reasonRegex.Match(iRec.Reason).Success)
                    errorLog.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας μη επιτρεπτούς χαρακτήρες {1}.{2}", iRec.IBAN, iRec.Reason, System.Environment.NewLine));

                // Measured on Reason alone: 140 characters pass, 141 are logged.
                if (iRec.Reason.Length > 140)
                    errorLog.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας περισσότερους από 140 χαρακτήρες.{1}", iRec.IBAN, System.Environment.NewLine));

                // TryParse with NumberStyles.Number and _nfi matches Convert.ToDecimal in
                // GenerateXML, so "99,90" passes both, and "x" is logged here instead of throwing
                // there.
                if (String.IsNullOrEmpty(iRec.Amount.Trim()) || !decimal.TryParse(iRec.Amount, NumberStyles.Number, _nfi, out decimal parsed))
                    errorLog.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει εσφαλμένο ποσό προς πίστωση.{1}", iRec.IBAN, System.Environment.NewLine));
            }
            return errorLog.ToString();
        }
    }
}

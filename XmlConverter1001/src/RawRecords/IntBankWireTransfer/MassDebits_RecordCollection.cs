/*
 * Collects mass-debit records, validates them, and serialises them as one ISO 20022 customer
 * direct debit initiation from the PainV8 classes. ParseText adds a MassDebits_Detail per line.
 * ValidateCollection logs problems and may rebuild short IBANs on the records, so it runs before
 * GenerateXML. GenerateXML puts every record in a single direct-debit block, where the party
 * CommonInputData names as debtor is the creditor and each record's IBAN is an account being
 * debited.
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
    public class MassDebits_RecordCollection : Raw_RecordCollection
    {
        private NumberFormatInfo _nfi;

        public MassDebits_RecordCollection(CommonInputData cid)
        {
            _CID = cid;

            // Cloned because the invariant NumberFormatInfo is read-only; ',' then separates
            // decimals, so "75,20" reads as 75.20.
            _nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            _nfi.NumberGroupSeparator = "";
            _nfi.NumberDecimalSeparator = ",";
            _nfi.NumberDecimalDigits = 2;

        }

        public override void ParseText(string rawLineText)
        {
            this.Details.Add(new MassDebits_Detail(rawLineText));
        }

        public override void GenerateXML(string targetPath = null)
        {
            PainV8.Document mainDoc = new PainV8.Document();

            // Convert.ToDecimal throws FormatException on an unparsable Amount before any file is
            // created; otherwise the sum feeds both CtrlSum fields, so "30,00" plus "12,50" gives
            // 42.50.
            var totalDebit = Details.Cast<MassDebits_Detail>().Select(x => Convert.ToDecimal(x.Amount, _nfi)).Sum();

            // dt is both creation time and requested collection date; the file name reads the
            // clock again.
            var dt = DateTime.Now;

            mainDoc.CstmrDrctDbtInitn = new PainV8.CustomerDirectDebitInitiationV05();

            //Oρισμός Group Header 
            mainDoc.CstmrDrctDbtInitn.GrpHdr = new PainV8.GroupHeader55();
            mainDoc.CstmrDrctDbtInitn.GrpHdr.NbOfTxs = this.Details.Count().ToString();
            mainDoc.CstmrDrctDbtInitn.GrpHdr.CtrlSum = totalDebit;
            // XmlSerializer omits CtrlSum unless CtrlSumSpecified is true; SeqTp and ChrgBr follow
            // the same rule.
            mainDoc.CstmrDrctDbtInitn.GrpHdr.CtrlSumSpecified = true;
            mainDoc.CstmrDrctDbtInitn.GrpHdr.MsgId = Guid.NewGuid().ToString("N");//Unique Message ID
            mainDoc.CstmrDrctDbtInitn.GrpHdr.InitgPty = new PainV8.PartyIdentification43();
            mainDoc.CstmrDrctDbtInitn.GrpHdr.InitgPty.Nm = _CID.DebitorName;

            mainDoc.CstmrDrctDbtInitn.GrpHdr.CreDtTm = dt;

            //Ορισμός Payment Information
            List<PainV8.PaymentInstruction15> payInfos = new List<PainV8.PaymentInstruction15>();

            var pi = new PainV8.PaymentInstruction15();
            // DD marks the block as a direct debit; every transaction in it is a
            // DirectDebitTransactionInformation18.
            pi.PmtMtd = PainV8.PaymentMethod2Code.DD;
            pi.PmtInfId = Guid.NewGuid().ToString("N");
            pi.NbOfTxs = this.Details.Count().ToString();//Number of Transactions in payment info array
            pi.CtrlSum = totalDebit;
            pi.CtrlSumSpecified = true;

            pi.PmtTpInf = new PainV8.PaymentTypeInformation24();

            pi.PmtTpInf.SvcLvl = new PainV8.ServiceLevel8Choice();
            // ItemElementName makes each Item string serialise as a Cd element: service level
            // SEPA, local instrument CORE, category purpose SUPP.
            pi.PmtTpInf.SvcLvl.ItemElementName =PainV8.ItemChoiceType4.Cd;
            pi.PmtTpInf.SvcLvl.Item = "SEPA";

            pi.PmtTpInf.LclInstrm = new PainV8.LocalInstrument2Choice();
            pi.PmtTpInf.LclInstrm.ItemElementName = PainV8.ItemChoiceType5.Cd;
            pi.PmtTpInf.LclInstrm.Item = "CORE";

            pi.PmtTpInf.CtgyPurp = new PainV8.CategoryPurpose1Choice();
            pi.PmtTpInf.CtgyPurp.ItemElementName = PainV8.ItemChoiceType6.Cd;
            pi.PmtTpInf.CtgyPurp.Item = "SUPP";

            // RCUR, the recurring sequence type, is set on the whole block, so all records share
            // it.
            pi.PmtTpInf.SeqTp = PainV8.SequenceType3Code.RCUR;
            pi.PmtTpInf.SeqTpSpecified = true;

            //Payment Execution Date
            pi.ReqdColltnDt = dt;

            pi.Cdtr = new PainV8.PartyIdentification43();

            // The _CID debtor name and IBAN fill the creditor side of the block; the name is
            // trimmed, the IBAN is used as given.
            pi.Cdtr.Nm = _CID.DebitorName.Trim();
            pi.CdtrAcct = new PainV8.CashAccount24();
            pi.CdtrAcct.Id = new PainV8.AccountIdentification4Choice();
            pi.CdtrAcct.Id.Item = _CID.DebitorIBAN;

            pi.CdtrAgt = new PainV8.BranchAndFinancialInstitutionIdentification5();
            pi.CdtrAgt.FinInstnId = new PainV8.FinancialInstitutionIdentification8();
            pi.CdtrAgt.FinInstnId.Nm = "ETHNGRAA";

            List<PainV8.DirectDebitTransactionInformation18> paymentsInf = new List<PainV8.DirectDebitTransactionInformation18>();

            // Each entry is cast to MassDebits_Detail as ParseText adds them, giving one debit per
            // record in Details order.
            foreach (MassDebits_Detail iRec in Details)
            {
                var debit = new PainV8.DirectDebitTransactionInformation18();
                debit.DbtrAcct = new PainV8.CashAccount24();
                debit.DbtrAcct.Id = new PainV8.AccountIdentification4Choice();
                // The IBAN as left by ValidateCollection, which may have built it from a short
                // account number.
                debit.DbtrAcct.Id.Item = iRec.IBAN;

                //Complete Payment Reference
                debit.PmtId = new PainV8.PaymentIdentification1();
                debit.PmtId.InstrId = Guid.NewGuid().ToString("N");
                debit.PmtId.EndToEndId = "NOTPROVIDED";

                var amount = new PainV8.ActiveOrHistoricCurrencyAndAmount();
                amount.Value = Convert.ToDecimal(iRec.Amount, _nfi);
                amount.Ccy = iRec.CUR;
                debit.InstdAmt = amount;

                debit.ChrgBr = PainV8.ChargeBearerType1Code.SLEV;
                debit.ChrgBrSpecified = true;

                debit.DbtrAgt = new PainV8.BranchAndFinancialInstitutionIdentification5();
                debit.DbtrAgt.FinInstnId = new PainV8.FinancialInstitutionIdentification8();
                debit.DbtrAgt.FinInstnId.Nm = "ETHNGRAA";

                debit.Dbtr = new PainV8.PartyIdentification43();

                debit.RmtInf = new PainV8.RemittanceInformation10();

                // Reason is already trimmed by MassDebits_Detail; when it is empty, Ustrd stays
                // null and RmtInf is written without it.
                if (!string.IsNullOrEmpty(iRec.Reason))
                {
                    debit.RmtInf.Ustrd = new string[1] { iRec.Reason.Trim() };
                }
                
                paymentsInf.Add(debit);
            }

            pi.DrctDbtTxInf = paymentsInf.ToArray();

            payInfos.Add(pi);
            //Oloklirwsi Payment Informations

            mainDoc.CstmrDrctDbtInitn.PmtInf = payInfos.ToArray();

            XmlSerializer serializer = new XmlSerializer(typeof(PainV8.Document));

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
        /// Checks only IBAN, Reason and Amount, so no BIC is read for this format. Each failing
        /// check appends one Greek line, and checks continue after a failure; an empty result means
        /// every record passed.
        /// </summary>
        public override string ValidateCollection()
        {
            StringBuilder errorLog = new StringBuilder();
            var reasonRegex = new Regex(@"^[A-Z0-9\s\p{IsGreekandCoptic}]+$");
            Validator painIBANVal = new Validator();
            BIC_codes BICCodes = new BIC_codes();
            DepositAccountToIban depositToIban = new DepositAccountToIban();

            foreach (MassDebits_Detail iRec in this.Details)
            {
                // Under 12 characters, the value is replaced on the record by CreateNBGIBAN's
                // result, and the check below tests that rebuilt IBAN.
                if (iRec.IBAN.Length < 12)
                    iRec.IBAN = depositToIban.CreateNBGIBAN(iRec.IBAN);


                if (!painIBANVal.CheckDigitAccountIBAN(iRec.IBAN))
                    errorLog.Append(string.Format("Το δεδομένο {0} IBAN δεν είναι έγκυρο.{1}", iRec.IBAN, System.Environment.NewLine));

                // Needs at least one character, each from uppercase Latin, digits, whitespace or
                // the Greek and Coptic block, so an empty Reason is logged.
                if (!reasonRegex.Match(iRec.Reason).Success)
                    errorLog.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας μη επιτρεπτούς χαρακτήρες {1}.{2}", iRec.IBAN, iRec.Reason, System.Environment.NewLine));

                // The limit applies to the Reason that becomes Ustrd: 140 characters pass, 141 are
                // logged.
                if (iRec.Reason.Length > 140)
                    errorLog.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας περισσότερους από 140 χαρακτήρες.{1}", iRec.IBAN, System.Environment.NewLine));

                // Same parse rules as Convert.ToDecimal in GenerateXML; this message speaks of an
                // amount to be charged rather than credited.
                if (String.IsNullOrEmpty(iRec.Amount.Trim()) || !decimal.TryParse(iRec.Amount, NumberStyles.Number, _nfi, out decimal parsed))
                    errorLog.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει εσφαλμένο ποσό προς χρέωση.{1}", iRec.IBAN, System.Environment.NewLine));
            }
            return errorLog.ToString();
        }
    }
}

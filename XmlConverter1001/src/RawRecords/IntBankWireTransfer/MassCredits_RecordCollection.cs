/*
 * Builds one pain credit-transfer initiation XML file from mass-credit lines: ParseText wraps each
 * line in a MassCredits_Detail, ValidateCollection rewrites short account numbers to IBANs and
 * gathers messages, and GenerateXML writes one group header and one payment block with a
 * transaction per detail. Only IBAN, amount, currency and reason come from each line; creditor
 * agent, creditor name and charge bearer are the same for every transaction. Validation must run
 * first for converted IBANs to reach the file.
 */
using IbanValidator;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using XmlConverter1001.Utilities;

namespace XmlConverter1001.RawRecords.IntBankWireTransfer
{
    public class MassCredits_RecordCollection : Raw_RecordCollection
    {
        /// <summary>
        /// Amount format with a comma as the decimal separator and no group separator, used both to
        /// check amounts and to convert them.
        /// </summary>
        private NumberFormatInfo _nfi;

        public MassCredits_RecordCollection(CommonInputData cid)
        {
            _CID = cid;

            // The clone is required because the invariant culture's format object is read-only.
            _nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            _nfi.NumberGroupSeparator = "";
            _nfi.NumberDecimalSeparator = ",";
            _nfi.NumberDecimalDigits = 2;
        }

        public override void ParseText(string rawLineText)
        {
            // A line that the detail constructor cannot parse throws before anything is added.
            Details.Add(new MassCredits_Detail(rawLineText));
        }

        public override void GenerateXML(string targetPath = null)
        {
            PainV3.Document doc = new PainV3.Document();

            // The control sum adds every amount, so "50,00" and "25,10" give 75.10; an empty or
            // malformed amount throws FormatException here.
            decimal ctrlsum = Details.Cast<MassCredits_Detail>().Select(x => Convert.ToDecimal(x.Amount, _nfi)).Sum();

            // One timestamp is used for both the creation time and the requested execution date.
            DateTime now = DateTime.Now;

            doc.CstmrCdtTrfInitn = new PainV3.CustomerCreditTransferInitiationV03();
            doc.CstmrCdtTrfInitn.GrpHdr = new PainV3.GroupHeader32();
            doc.CstmrCdtTrfInitn.GrpHdr.NbOfTxs = Details.Count().ToString();
            doc.CstmrCdtTrfInitn.GrpHdr.CtrlSum = ctrlsum;
            doc.CstmrCdtTrfInitn.GrpHdr.CtrlSumSpecified = true;
            // A fresh 32-hex-digit id is made on each call, so repeated runs never reuse a message
            // id.
            doc.CstmrCdtTrfInitn.GrpHdr.MsgId = Guid.NewGuid().ToString("N");
            doc.CstmrCdtTrfInitn.GrpHdr.InitgPty = new PainV3.PartyIdentification32();
            doc.CstmrCdtTrfInitn.GrpHdr.InitgPty.Nm = _CID.DebitorName;
            doc.CstmrCdtTrfInitn.GrpHdr.CreDtTm = now;

            List<PainV3.PaymentInstructionInformation3> pylist = new List<PainV3.PaymentInstructionInformation3>();

            PainV3.PaymentInstructionInformation3 pi = new PainV3.PaymentInstructionInformation3();

            pi.PmtMtd = PainV3.PaymentMethod3Code.TRF;
            pi.PmtInfId = Guid.NewGuid().ToString("N");
            pi.NbOfTxs = Details.Count().ToString();
            pi.CtrlSum = ctrlsum;
            // Without the Specified flags, XmlSerializer would leave out CtrlSum and ChrgBr.
            pi.CtrlSumSpecified = true;
            pi.PmtTpInf = new PainV3.PaymentTypeInformation19();
            pi.PmtTpInf.SvcLvl = new PainV3.ServiceLevel8Choice();
            pi.PmtTpInf.SvcLvl.ItemElementName = PainV3.ItemChoiceType4.Cd;
            pi.PmtTpInf.SvcLvl.Item = "???";
            pi.PmtTpInf.LclInstrm = new PainV3.LocalInstrument2Choice();
            pi.PmtTpInf.LclInstrm.ItemElementName = PainV3.ItemChoiceType5.Prtry;
            pi.PmtTpInf.LclInstrm.Item = "???";
            pi.PmtTpInf.CtgyPurp = new PainV3.CategoryPurpose1Choice();
            pi.PmtTpInf.CtgyPurp.ItemElementName = PainV3.ItemChoiceType6.Cd;
            pi.PmtTpInf.CtgyPurp.Item = "???";
            pi.ReqdExctnDt = now;

            pi.Dbtr = new PainV3.PartyIdentification32();
            pi.Dbtr.Nm = _CID.DebitorName.Trim();
            pi.Dbtr.PstlAdr = new PainV3.PostalAddress6();
            pi.Dbtr.PstlAdr.Ctry = _CID.DebitorCountry;
            pi.Dbtr.PstlAdr.AdrLine = new string[] { string.Empty };

            PainV3.GenericOrganisationIdentification1 gi = new PainV3.GenericOrganisationIdentification1();
            gi.Id = string.Empty;
            pi.Dbtr.Id = new PainV3.Party6Choice();
            pi.Dbtr.Id.Item = new PainV3.OrganisationIdentification4();
            ((PainV3.OrganisationIdentification4)pi.Dbtr.Id.Item).Othr = new PainV3.GenericOrganisationIdentification1[] { gi };
            pi.DbtrAcct = new PainV3.CashAccount16();
            pi.DbtrAcct.Id = new PainV3.AccountIdentification4Choice();
            pi.DbtrAcct.Id.Item = _CID.DebitorIBAN;
            pi.DbtrAgt = new PainV3.BranchAndFinancialInstitutionIdentification4();
            pi.DbtrAgt.FinInstnId = new PainV3.FinancialInstitutionIdentification7();
            pi.DbtrAgt.FinInstnId.BIC = "ETHNGRAA";

            List<PainV3.CreditTransferTransactionInformation10> ctilist = new List<PainV3.CreditTransferTransactionInformation10>();

            // The foreach cast throws InvalidCastException if any detail is not a
            // MassCredits_Detail. Transactions keep input order.
            foreach (MassCredits_Detail inl in Details)
            {
                PainV3.CreditTransferTransactionInformation10 cti = new PainV3.CreditTransferTransactionInformation10();
                cti.CdtrAcct = new PainV3.CashAccount16();
                cti.CdtrAcct.Id = new PainV3.AccountIdentification4Choice();
                cti.CdtrAcct.Id.Item = inl.IBAN;
                cti.PmtId = new PainV3.PaymentIdentification1();
                cti.PmtId.InstrId = Guid.NewGuid().ToString("N");
                cti.PmtId.EndToEndId = "NOTPROVIDED";
                cti.Amt = new PainV3.AmountType3Choice();
                PainV3.ActiveOrHistoricCurrencyAndAmount aca = new PainV3.ActiveOrHistoricCurrencyAndAmount();
                aca.Value = Convert.ToDecimal(inl.Amount, _nfi);
                aca.Ccy = inl.CUR;
                cti.Amt.Item = aca;
                cti.CdtrAgt = new PainV3.BranchAndFinancialInstitutionIdentification4();
                cti.CdtrAgt.FinInstnId = new PainV3.FinancialInstitutionIdentification7();
                // The creditor agent gets the same fixed BIC as the debtor agent, not a value from
                // the line.
                cti.CdtrAgt.FinInstnId.BIC = "ETHNGRAA";
                cti.Cdtr = new PainV3.PartyIdentification32();
                // Every transaction carries this same fixed creditor name.
                cti.Cdtr.Nm = "????";
                // The charge bearer is always DEBT here, unlike domestic transfers, which read it
                // from each line.
                cti.ChrgBr = PainV3.ChargeBearerType1Code.DEBT;
                cti.ChrgBrSpecified = true;
                cti.RmtInf = new PainV3.RemittanceInformation5();
                // Ustrd is set only for a non-empty reason, while the remittance element itself is
                // always written.
                if (!string.IsNullOrEmpty(inl.Reason))
                {
                    cti.RmtInf.Ustrd = new string[] { inl.Reason };
                }
                ctilist.Add(cti);
            }

            pi.CdtTrfTxInf = ctilist.ToArray();
            pylist.Add(pi);
            doc.CstmrCdtTrfInitn.PmtInf = pylist.ToArray();

            // The naming follows the domestic collection's pattern, so a run from either type
            // within the same second writes to the same path and replaces the earlier file.
            XmlSerializer serializer = new XmlSerializer(typeof(PainV3.Document));

            //Write File
            using (StreamWriter sw = new StreamWriter(String.Format(@"{0}.xml", Path.Combine(targetPath ?? string.Empty, String.Format(@"InternetBanking.{0}", DateTime.Now.ToString("ddMMyyyy.HH.mm.ss")))), false, new UTF8Encoding(false)))
            {
                serializer.Serialize(sw, doc);
            }
        }

        public override string ValidateCollection()
        {
            var result = new System.Text.StringBuilder();
            // Only uppercase Latin letters, digits, whitespace and Greek and Coptic characters
            // pass; an empty reason fails because + requires at least one character.
            Regex r = new Regex(@"^[A-Z0-9\s\p{IsGreekandCoptic}]+$");
            Validator v = new Validator();
            DepositAccountToIban IBANconverter = new DepositAccountToIban();

            // There is no BIC check in this loop, since the creditor agent BIC is fixed.
            foreach (MassCredits_Detail inl in Details)
            {
                //Convert IBANs to the proper form
                if (inl.IBAN.Length < 12)
                {
                    // Inputs shorter than 12 characters are treated as account numbers and
                    // replaced with the IBAN from CreateNBGIBAN. Later messages show this
                    // converted value.
                    inl.IBAN = IBANconverter.CreateNBGIBAN(inl.IBAN);
                }


                //Validate IBAN
                if (!v.CheckDigitAccountIBAN(inl.IBAN))
                    result.Append(String.Format("Το δεδομένο {0} IBAN δεν είναι έγκυρο.{1}", inl.IBAN, Environment.NewLine));

                if (!r.Match(inl.Reason).Success)
                {
                    result.Append(String.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας μη επιτρεπτούς χαρακτήρες {1}.{2}", inl.IBAN, inl.Reason, Environment.NewLine));
                }
                // This is a separate check from the one above, so one reason can produce both
                // messages.
                if (inl.Reason.Length > 140)
                {
                    result.Append(String.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας περισσότερους από 140 χαρακτήρες.{1}", inl.IBAN, Environment.NewLine));
                }
                decimal amount;
                // The parse matches GenerateXML's conversion, so an amount accepted here, such as
                // "25,10", will not throw there.
                if (string.IsNullOrEmpty(inl.Amount.Trim()) || !decimal.TryParse(inl.Amount, NumberStyles.Number, _nfi, out amount))
                {
                    result.Append(String.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει εσφαλμένο ποσό προς πίστωση.{1}", inl.IBAN, Environment.NewLine));
                }
            }

            // The result is empty when every record passed all checks.
            return result.ToString();
        }
    }
}

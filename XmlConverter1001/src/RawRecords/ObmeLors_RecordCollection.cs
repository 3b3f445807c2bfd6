/*
 * Collects parsed flat-file detail and trailer lines, checks them against the trailer's totals,
 * and writes them out as a credit transfer initiation XML document. ParseText takes lines one at a
 * time and routes them by their first character. ValidateCollection compares the trailer's date,
 * sum and count with the details. GenerateXML groups details by debtor IBAN and builds payment
 * blocks through GenerateGroupsPlusDetails. The shared CommonInputData supplies the debtor address
 * and file name, and GenerateXML writes the derived organisation code back into it before naming
 * the output file.
 */
using IbanValidator;
using PainV3;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using XmlConverter1001.Utilities;

namespace XmlConverter1001.RawRecords
{
    public class ObmeLors_RecordCollection : Raw_RecordCollection
    {
        /// <summary>
        /// Number format passed to ConvertFlatFileNumber for every amount conversion. It is set up
        /// once in the constructor.
        /// </summary>
        System.Globalization.NumberFormatInfo _nfi ;

        public ObmeLors_RecordCollection(CommonInputData cid) : base()
        {
            _CID = cid;
            // A clone is needed because InvariantCulture's NumberFormat is read-only. The copy has
            // no group separator, a dot as decimal separator and two decimal digits.
            _nfi = (System.Globalization.NumberFormatInfo) System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
            _nfi.NumberGroupSeparator = "";
            _nfi.NumberDecimalSeparator = ".";
            _nfi.NumberDecimalDigits = 2; //Cents
        }

        /// <summary>
        /// A first character of '1' appends a detail and '0' sets the trailer, so a later '0' line
        /// replaces an earlier trailer. Any other first character throws, and an empty line makes
        /// Substring throw.
        /// </summary>
        public override void ParseText(string rawLineText)
        {
            var indicator = rawLineText.Substring(0, 1);
            switch (indicator)
            {
                case "1":
                    {
                        Details.Add(new Obmelors_Detail(rawLineText));
                        break;
                    }
                case "0":
                    {
                        Trailer = new Obmelors_Trailer(rawLineText);
                        break;
                    }

                default:
                    {
                        throw new Exception(string.Format("This indicator {0} is not currently supported for this Record Type {1}", indicator, this.GetType()));
                    }
            }



        }

        /// <summary>
        /// Builds exactly one payment information block, returned in a list, for details that share
        /// a debtor account. dtl must not be empty, because the debtor name is read from dtl[0].
        /// GenerateXML only calls it with non-empty lists.
        /// </summary>
        List<PaymentInstructionInformation3> GenerateGroupsPlusDetails(string account, List<Obmelors_Detail> dtl, DateTime CreditDT)
        {
            var pmtInfGroup = new List<PaymentInstructionInformation3>();
            // Amounts are read as whole cents and divided by 100. Details of "0012345" and
            // "0000655" give (12345 + 655) / 100 = 130.00.
            var totalAmount = dtl.Select(x => decimal.Parse(x.PayrollAmount)).Sum() / 100m;

            var orgCode = ((Obmelors_Trailer)Trailer).OrganizationCode;
            // A three-character code gets a leading 1, so "123" becomes "1123". Codes of any other
            // length are used as they are.
            if (orgCode.Length == 3)
                orgCode = string.Format("1{0}", orgCode);

            // The local instrument is IMP when any detail carries the IMP bank code, and ECR
            // otherwise. GenerateXML splits IMP and non-IMP details before calling, so each block
            // is entirely one or the other. The ultimate debtor name carries the execution
            // date-time as text with seven fractional digits and the UTC offset. The debtor IBAN
            // comes from GR_depositAccount_IBAN.Convert applied to the grouping account.
            var pmt = new PaymentInstructionInformation3()
            {
                PmtMtd = PaymentMethod3Code.TRF,  //Payment Type
                PmtInfId = Guid.NewGuid().ToString("N"), //Transaction ID Generated
                NbOfTxs = dtl.Count().ToString(),
                CtrlSum = totalAmount,
                CtrlSumSpecified = true,
                PmtTpInf = new PaymentTypeInformation19()
                {
                    LclInstrm = new LocalInstrument2Choice()
                    {
                        ItemElementName = ItemChoiceType5.Prtry,
                        Item = dtl.Any(x => x.BIC_CreditorBank == "IMP") ? "IMP" : "ECR"
                    }
                },
                ReqdExctnDt = CreditDT,
                UltmtDbtr = new PartyIdentification32()
                {
                    Nm = CreditDT.ToString(@"yyyy-MM-ddTHH\:mm\:ss.fffffffzzz")
                },
                Dbtr = new PartyIdentification32()
                {
                    Nm = dtl[0].DebitorName.Trim(),
                    PstlAdr = new PostalAddress6()
                    {
                        Ctry = "GR", AdrLine = new string[] { _CID.DebitorAddressLine }
                    },
                    Id = new Party6Choice()
                    {
                        Item = new OrganisationIdentification4()
                        {
                            Othr = new GenericOrganisationIdentification1[] { new GenericOrganisationIdentification1() { Id = orgCode } }
                        }
                    }
                },
                DbtrAcct = new CashAccount16()
                {
                    Id = new AccountIdentification4Choice()
                    {
                        Item = new GR_depositAccount_IBAN().Convert(account)
                    }
                },
                DbtrAgt = new BranchAndFinancialInstitutionIdentification4()
                {
                    FinInstnId = new FinancialInstitutionIdentification7()
                    {
                        BIC = "ETHNGRAA"
                    }
                }
            };

            var transactions = new List<CreditTransferTransactionInformation10>();
            // Each detail becomes one transaction, in input order, so NbOfTxs matches the length
            // of the transaction array.
            foreach (var detail in dtl)
            {
                var tx = new CreditTransferTransactionInformation10();
                tx.CdtrAcct = new CashAccount16()
                {
                    Id = new AccountIdentification4Choice()
                    {
                        Item = detail.IBAN_CreditorAccount.Trim()
                    }
                };

                // Purpose is set only when the detail has one. The charges bearer is always
                // emitted, with ChrgBrSpecified set so the serializer writes it.
                if (detail.CategoryPurposeCd != null)
                {
                    tx.Purp = detail.CategoryPurposeCd;
                }
                tx.ChrgBr = detail.ChargesBearer;
                tx.ChrgBrSpecified = true;

                // EndToEndId is the first 35 characters of Unstr, trimmed. When these are blank,
                // the format string "{1}{0}" gives "NOTPROVIDED" followed by an empty string.
                // Unstr must not be null here, because PadRight is called on it.
                tx.PmtId = new PaymentIdentification1()
                {
                    InstrId = Guid.NewGuid().ToString("N"),
                    EndToEndId = string.Format(detail.Unstr.PadRight(35).Substring(0, 35).Trim().Length == 0 ? "{1}{0}" : "{0}", detail.Unstr.PadRight(35).Substring(0, 35).Trim(), "NOTPROVIDED")
                };
                // Each transaction amount goes through ConvertFlatFileNumber with _nfi. The
                // block's CtrlSum above is instead computed by dividing parsed cents by 100.
                tx.Amt = new AmountType3Choice()
                {
                    Item = new ActiveOrHistoricCurrencyAndAmount()
                    {
                        Value = ConvertFlatFileNumber(detail.PayrollAmount, _nfi),
                        Ccy = "EUR"
                    }
                };
                // When the creditor bank code is non-blank and is not XCT or IMP in any letter
                // case, it is converted to a BIC through BIC_codes. Otherwise the trimmed debtor
                // bank value is used.
                tx.CdtrAgt = new BranchAndFinancialInstitutionIdentification4()
                {
                    FinInstnId = new FinancialInstitutionIdentification7()
                    {
                        BIC = !string.IsNullOrEmpty(detail.BIC_CreditorBank.Trim()) && detail.BIC_CreditorBank.ToUpper() != "XCT" && detail.BIC_CreditorBank.ToUpper() != "IMP" ?  new BIC_codes().Convert(detail.BIC_CreditorBank) : detail.BIC_DebtorBank.Trim()
                    }
                };
                tx.Cdtr = new PartyIdentification32()
                {
                    Nm = detail.CreditorFullName.Trim()
                };

                // Remittance information is always attached. Ustrd is filled with the untrimmed
                // Unstr only when it is non-empty, and it is not cut to 140 characters here;
                // ValidateCollection reports longer values.
                tx.RmtInf = new RemittanceInformation5();
                if (!string.IsNullOrEmpty(detail.Unstr))
                {
                    tx.RmtInf.Ustrd = new string[] { detail.Unstr };
                }


                transactions.Add(tx);
            }


            pmt.CdtTrfTxInf = transactions.ToArray();
            pmtInfGroup.Add(pmt);
            return pmtInfGroup;
        }
        /// <summary>
        /// Details[0] and Trailer must exist, or this method throws; ValidateCollection does not
        /// check these. A null targetPath writes to the working folder.
        /// </summary>
        public override void GenerateXML(string targetPath = null)
        {

            var xmlDoc = new Document();
            // Groups details by debtor IBAN, and each group later yields up to two payment blocks.
            var xmlGroup =
                Details.Cast<Obmelors_Detail>()
                .GroupBy(x => x.IBAN_DebitorAccount)
                .Select(gr => new { Account = gr.Key, Details = gr });

            var trailer = (Obmelors_Trailer)Trailer;
            xmlDoc.CstmrCdtTrfInitn = new CustomerCreditTransferInitiationV03();
            // The header counts every detail and takes its control sum from the trailer total. It
            // therefore agrees with the blocks only when ValidateCollection's sum check passed.
            // MsgId is "0" followed by the 32 hex digits of a new GUID.
            xmlDoc.CstmrCdtTrfInitn.GrpHdr = new GroupHeader32()
            {
                NbOfTxs = Details.Count.ToString(),
                CtrlSum = ConvertFlatFileNumber(trailer.TotalAmount, _nfi),
                CtrlSumSpecified = true,
                InitgPty = new PartyIdentification32()
                {
                    Nm = ((Obmelors_Detail)Details[0]).DebitorName.Trim()
                },
                MsgId = string.Format("0{0}", Guid.NewGuid().ToString("N"))
            };

            // Joins the trailer credit date and time into "ddMMyyyy HH:mm:ss". A blank time or
            // "00000000" becomes 00:00:00. A time such as "14:30:00" is used as given, and any
            // other time text must already have the HH:mm:ss shape or parsing fails.
            var strDate = string.Format("{0} {1}", trailer.CreditDate, string.IsNullOrEmpty(trailer.CreditTime.Trim()) || trailer.CreditTime.Trim() == "00000000" ? "00:00:00" : trailer.CreditTime.Trim()).Trim();
            DateTime outDT;
            if (!DateTime.TryParseExact(strDate, "ddMMyyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out outDT))
            {
                throw new Exception(string.Format("Datetime {0} was not a recognized format", strDate));
            }

            // Creation time is the local clock at generation and does not depend on the trailer.
            xmlDoc.CstmrCdtTrfInitn.GrpHdr.CreDtTm = DateTime.Now;
            // The requested execution date is one day before the trailer's credit date, keeping
            // the parsed time.
            outDT = outDT.AddDays(-1);
            var pmtInfGroup = new List<PaymentInstructionInformation3>();

            // For each debtor account, non-IMP details are emitted first and IMP details second,
            // each as its own block, so one account gives one or two blocks.
            foreach (var detailGr in xmlGroup)
            {
                var lstEU =
                     detailGr.Details.Where(g => g.BIC_CreditorBank != "IMP").ToList();
                if (lstEU.Count > 0)
                {
                    pmtInfGroup.AddRange(GenerateGroupsPlusDetails(detailGr.Account, lstEU, outDT));
                }

                var lstRW =
                     detailGr.Details.Where(g => g.BIC_CreditorBank == "IMP").ToList();

                if (lstRW.Count > 0)
                {
                    pmtInfGroup.AddRange(GenerateGroupsPlusDetails(detailGr.Account, lstRW, outDT));
                }
            }
            xmlDoc.CstmrCdtTrfInitn.PmtInf = pmtInfGroup.ToArray();

            XmlSerializer xsDoc = new XmlSerializer(typeof(PainV3.Document));
            // Applies the same 3-character prefixing as GenerateGroupsPlusDetails. The result is
            // stored in CommonInputData and used for the file name below.
            var orgCode = ((Obmelors_Trailer)Trailer).OrganizationCode;
            if (orgCode.Length == 3)
                orgCode = string.Format("1{0}", orgCode);

            _CID.DebitorOrgCode = orgCode;

            // The file name drops the first character of the stored code: "123" becomes "1123" and
            // yields TORP.FTI123EU. An existing file is overwritten, and UTF-8 is written without
            // a byte order mark.
            using (StreamWriter strXML = new StreamWriter(Path.Combine(targetPath ?? string.Empty, string.Format("TORP.FTI{0}EU", _CID.DebitorOrgCode.Substring(1))), false, new UTF8Encoding(false)))
            {
                xsDoc.Serialize(strXML, xmlDoc);
            }
        }
        void LogXML()
        {
            // The output name is FileName with its last extension replaced by .xml, so FileName
            // must contain a dot or Substring throws. FileMode.Create overwrites any existing
            // file.
            using (FileStream outputStream = new FileStream(string.Format("{0}.xml", _CID.FileName.Substring(0, _CID.FileName.LastIndexOf("."))), FileMode.Create))
            {
                XmlWriter writer = XmlWriter.Create(outputStream);

                writer.WriteStartDocument();
                writer.WriteStartElement("PainRoot");
                foreach (Obmelors_Detail det in Details)
                {
                    writer.WriteStartElement("Transaction");

                    writer.WriteElementString("RecordCode", det.RecordCode);
                    writer.WriteElementString("OrganizationCode", det.OrganizationCode);
                    // Element names and sources differ here: Bank_3digitCode carries
                    // BIC_CreditorBank, and the element named BIC_CreditorBank carries
                    // BIC_DebtorBank.
                    writer.WriteElementString("Bank_3digitCode", det.BIC_CreditorBank);
                    writer.WriteElementString("IBAN_CreditorAccount", det.IBAN_CreditorAccount);


                    writer.WriteElementString("CreditorFullName", det.CreditorFullName);
                    writer.WriteElementString("DebitorName", det.DebitorName);

                    writer.WriteElementString("IBAN_DebitorAccount", det.IBAN_DebitorAccount);
                    writer.WriteElementString("PayrollAmount", det.PayrollAmount);
                    writer.WriteElementString("BIC_CreditorBank", det.BIC_DebtorBank);
                    writer.WriteElementString("Unstr", det.Unstr);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
            }
        }
        /// <summary>
        /// Returns an empty string when all checks pass. Trailer-level problems return one message
        /// at once, in this order: missing date, unparseable date-time, sum mismatch, count
        /// mismatch. Only after those pass are per-detail problems collected, one line each.
        /// </summary>
        public override string ValidateCollection()
        {
            var trailer = (Obmelors_Trailer)Trailer;

            // Both sums use ConvertFlatFileNumber with _nfi, so they are compared in the same
            // units. Trailer must be set, or reading TotalAmount from the null cast result throws.
            var trailerSum = ConvertFlatFileNumber(trailer.TotalAmount, _nfi);
            var totalDetailAmount = Details.Cast<Obmelors_Detail>().Select(x => ConvertFlatFileNumber(x.PayrollAmount, _nfi)).Sum();


            if (string.IsNullOrEmpty(trailer.CreditDate.Trim()) || trailer.CreditDate == "00000000")
            {
                return "Δεν βρέθηκε ημερομηνία εκτέλεσης.";
            }
            DateTime result;
            // Builds the date-time the same way as GenerateXML, so a trailer that passes here also
            // parses there.
            var str = string.Format("{0} {1}", trailer.CreditDate, string.IsNullOrEmpty(trailer.CreditTime.Trim()) || trailer.CreditTime.Trim() == "00000000" ? "00:00:00" : trailer.CreditTime.Trim()).Trim();
            if (!DateTime.TryParseExact(str, "ddMMyyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result))
            {
                return string.Format("Η ημερομηνία και ώρα που βρέθηκε {0}, δεν αναγνωρίστηκε ως ορθή ημερομηνία.", str);
            }
            if (trailerSum != totalDetailAmount)
            {
                return string.Format("Το συνολικό ποσό που αναγράφεται στον trailer {0} δεν είναι ίσο με αυτό των αναλυτικών εγγραφών {1}.", trailerSum, totalDetailAmount);
            }
            // RecordsCount must be numeric text, because Convert.ToInt32 throws on other input
            // instead of yielding a message.
            if (Convert.ToInt32(trailer.RecordsCount) != Details.Count)
            {
                return string.Format("Το συνολικό των εγγραφών που αναγράφεται στον trailer {0} δεν είναι ίσο με το πλήθος των αναλυτικών εγγραφών {1}.", trailer.RecordsCount, Details.Count);
            }
            var messages = new StringBuilder();

            Validator validator = new Validator();

            foreach (Obmelors_Detail det in Details)
            {
                if (!validator.CheckDigitAccountIBAN(det.IBAN_CreditorAccount))
                {
                    messages.Append(string.Format("Το δεδομένο {0} IBAN δεν είναι έγκυρο.{1}", det.IBAN_CreditorAccount, Environment.NewLine));
                }
                // A blank amount is caught before conversion by the short-circuiting ||. Any
                // amount that converts to zero is also reported.
                if ((string.IsNullOrEmpty(det.PayrollAmount.Trim()) || ConvertFlatFileNumber(det.PayrollAmount, _nfi) == 0))
                {
                    messages.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει μηδενικό ποσό προς πίστωση.{1}", det.IBAN_CreditorAccount, Environment.NewLine));
                }

                // Only the length of Unstr is checked here. GenerateXML places the full value in
                // Ustrd.
                if (det.Unstr.Length>140)
                {
                    messages.Append(string.Format("Η εγγραφή με IBAN δικαιούχου {0} έχει στο πεδίο της αιτιολογίας περισσότερους από 140 χαρακτήρες.{1}", det.IBAN_CreditorAccount, Environment.NewLine));
                }

            }



            return messages.ToString();
        }
    }
}

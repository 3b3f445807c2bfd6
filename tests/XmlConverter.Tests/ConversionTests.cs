/*
 * Runs whole input files through the converter and checks the XML written for each file category.
 * Each test makes a fresh folder, writes lines in a given encoding, expects Run to return an empty
 * string, then checks the output file names. It reads values back by namespace and local name. The
 * fixed-width builders make payroll detail and trailer lines whose field widths add up to 219 for
 * DIRECT and 222 for NORMAL lines. The CSV tests pass semicolon-separated lines through RunCsv.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using static XmlConverter.Tests.TestFiles;

namespace XmlConverter.Tests
{
    /// <summary>
    /// Each file category through Converter, and the XML read back.
    /// </summary>
    public class ConversionTests
    {
        /// <summary>
        /// The full IBANs expected in the output. The converter must also produce them from shorter
        /// fields, such as the account 04012345678 for Iban2.
        /// </summary>
        internal const string Iban1 = "GR8501101250000012500123006";
        internal const string Iban2 = "GR1701100400000004012345678";

        /// <summary>
        /// A DIRECT detail of 1+3+27+8+30+10+140 = 219 characters: record code 1, code 123, IBAN,
        /// an eight-digit field, name, amount in cents and a 140-character reference.
        /// </summary>
        internal static string DirectDetail(string iban, string name, string amount, string reference) =>
            Fixed(("1", 1), ("123", 3), (iban, 27), ("12345678", 8), (name, 30), (amount, 10), (reference, 140));

        /// <summary>
        /// A DIRECT trailer, also 219 characters, with record code 0, code 123, count, total in
        /// cents and date. DirectFile's total 0000000112345 matches its amounts: 123.45 + 1000.00 =
        /// 1123.45.
        /// </summary>
        internal static string DirectTrailer(string count, string total, string date) =>
            Fixed(("0", 1), ("123", 3), ("", 9), (count, 6), ("", 5), (total, 13), (date, 8), ("10:30:00", 8), ("", 166));

        /// <summary>
        /// A NORMAL detail of 222 characters: code 123 then record code 2, IBAN, two six-digit
        /// fields, a 24-character name, the A and B fortnight amounts in cents, a flag and a
        /// reference.
        /// </summary>
        internal static string NormalDetail(string iban, string name, string amountA, string amountB) =>
            Fixed(("123", 3), ("2", 1), (iban, 27), ("111111", 6), ("222222", 6), (name, 24), (amountA, 7), (amountB, 7), ("X", 1), ("ΑΝΑΦΟΡΑ", 140));

        /// <summary>
        /// A NORMAL trailer with record code 1, a count, two six-digit dates and the A and B
        /// totals. Passing an empty dateB with an empty total B models a file with no B payment.
        /// </summary>
        internal static string NormalTrailer(string totalA, string totalB, string dateB = "300327") =>
            Fixed(("123", 3), ("1", 1), ("", 19), ("03", 2), ("000002", 6), ("150327", 6), (dateB, 6), (totalA, 11), (totalB, 11), ("", 157));

        static string[] DirectFile() => new[]
        {
            DirectDetail(Iban1, "ΠΑΠΑΔΌΠΟΥΛΟΣ ΓΙΏΡΓΟΣ", "0000012345", "ΜΙΣΘΟΣ ΜΑΡΤΙΟΥ"),
            DirectDetail(Iban2, "ΝΙΚΟΛΑΟΥ ΜΑΡΙΑ", "0000100000", ""),
            DirectTrailer("000002", "0000000112345", "15032027"),
        };

        /// <summary>
        /// The totals 00000030000 and 00000012000 are 300.00 and 120.00. They are the A sums
        /// (100.00 + 200.00) and the B sums (50.00 + 70.00) of the two details.
        /// </summary>
        static string[] NormalFile() => new[]
        {
            NormalDetail(Iban1, "ΠΑΠΑΔΌΠΟΥΛΟΣ", "0010000", "0005000"),
            NormalDetail(Iban2, "ΝΙΚΟΛΑΟΥ ΜΑΡΙΑ", "0020000", "0007000"),
            NormalTrailer("00000030000", "00000012000"),
        };

        /// <summary>
        /// Collects every element of that qualified name in document order, so the array asserts
        /// also check the order of instructions and transactions.
        /// </summary>
        static XElement[] All(XDocument doc, XNamespace ns, string name) => doc.Descendants(ns + name).ToArray();

        /// <summary>
        /// XElement.Value joins all descendant text, so for wrappers such as CdtrAcct or Cdtr it
        /// yields the IBAN or name inside.
        /// </summary>
        static string[] Values(XDocument doc, XNamespace ns, string name) => All(doc, ns, name).Select(e => e.Value).ToArray();

        /// <summary>
        /// Category 0 gives the file suffix SP and the purpose SUPP, and category 1 gives AM and
        /// SALA. A given PurposeCode replaces the category's purpose. Category 1 executes on the
        /// trailer's date, and category 0 one day earlier.
        /// </summary>
        [Theory]
        [InlineData("0", null, "TORP.FTI123SP", "SUPP", "2027-03-14")]
        [InlineData("1", null, "TORP.FTI123AM", "SALA", "2027-03-15")]
        [InlineData("1", "MDCS", "TORP.FTI123AM", "MDCS", "2027-03-15")]
        public void Direct_payroll_file_becomes_pain001_named_by_category(string category, string purpose, string fileName, string categoryPurpose, string executionDate)
        {
            var dir = NewFolder();
            var cid = Cid(category, dir);
            cid.PurposeCode = purpose;
            Write(cid, "1253", DirectFile());

            // Any non-empty result from Run fails here, before any output is read.
            Assert.Equal("", Run(cid, dir));

            // Exactly one output file, whose name carries the 123 code from the lines.
            Assert.Equal(new[] { fileName }, Outputs(dir));
            var doc = Output(dir);
            Assert.Equal(Pain001 + "Document", doc.Root.Name);
            // Two CtrlSum values, the group header's and the single PmtInf's, both 123.45 +
            // 1000.00.
            Assert.Equal(new[] { "1123.45", "1123.45" }, Values(doc, Pain001, "CtrlSum"));
            Assert.Equal(categoryPurpose, doc.Descendants(Pain001 + "CtgyPurp").Single().Value);
            Assert.Equal(executionDate, doc.Descendants(Pain001 + "ReqdExctnDt").Single().Value);
            // The amounts 0000012345 and 0000100000 are read as cents, giving 123.45 and 1000.00
            // with two decimals.
            Assert.Equal(new[] { "123.45", "1000.00" }, Values(doc, Pain001, "InstdAmt"));
            Assert.Equal(new[] { Iban1, Iban2 }, All(doc, Pain001, "CdtrAcct").Select(e => e.Value).ToArray());
            Assert.Equal("ΠΑΠΑΔΌΠΟΥΛΟΣ ΓΙΏΡΓΟΣ", All(doc, Pain001, "Cdtr").First().Value);
        }

        [Fact]
        public void Normal_payroll_file_gives_one_payment_instruction_per_fortnight()
        {
            var dir = NewFolder();
            var cid = Cid("1", dir);
            Write(cid, "1253", NormalFile());

            Assert.Equal("", Run(cid, dir));

            // A NORMAL file gets the FTIM name, with the code written as 0123.
            Assert.Equal(new[] { "TORP.FTIM0123" }, Outputs(dir));
            var doc = Output(dir);
            Assert.Equal(2, All(doc, Pain001, "PmtInf").Length);
            // The header counts all four transactions and each PmtInf its own two, so 420.00 =
            // 300.00 + 120.00. Each fortnight executes one day before its trailer date.
            Assert.Equal(new[] { "4", "2", "2" }, Values(doc, Pain001, "NbOfTxs"));
            Assert.Equal(new[] { "420.00", "300.00", "120.00" }, Values(doc, Pain001, "CtrlSum"));
            Assert.Equal(new[] { "2027-03-14", "2027-03-29" }, Values(doc, Pain001, "ReqdExctnDt"));
            // All A amounts come first, then all B amounts, one instruction per fortnight.
            Assert.Equal(new[] { "100.00", "200.00", "50.00", "70.00" }, Values(doc, Pain001, "InstdAmt"));
            Assert.Equal("ΠΑΠΑΔΌΠΟΥΛΟΣ", All(doc, Pain001, "Cdtr").First().Value);
        }

        [Fact]
        public void Normal_payroll_file_with_blank_B_amounts_pays_fortnight_A_only()
        {
            var dir = NewFolder();
            var cid = Cid("1", dir);
            // Blank B amounts, a blank B total and a blank B date leave only the A instruction, so
            // both CtrlSum values are 300.00.
            Write(cid, "1253", NormalDetail(Iban1, "ΠΑΠΑΔΌΠΟΥΛΟΣ", "0010000", ""), NormalDetail(Iban2, "ΝΙΚΟΛΑΟΥ ΜΑΡΙΑ", "0020000", ""), NormalTrailer("00000030000", "", ""));

            Assert.Equal("", Run(cid, dir));

            var doc = Output(dir);
            Assert.Equal(new[] { "300.00", "300.00" }, Values(doc, Pain001, "CtrlSum"));
            Assert.Equal(new[] { "100.00", "200.00" }, Values(doc, Pain001, "InstdAmt"));
        }

        /// <summary>
        /// A 70-character file takes the NORMAL way and an 80-character one the DIRECT way, which
        /// shows in the output name.
        /// </summary>
        [Theory]
        [InlineData(70, "TORP.FTIM0123")]
        [InlineData(80, "TORP.FTI123AM")]
        public void Legacy_lines_take_the_NORMAL_or_DIRECT_way(int width, string fileName)
        {
            var dir = NewFolder();
            var cid = Cid("1", dir);
            // Both legacy layouts give bank 125 and account 00123006 as separate fields instead of
            // an IBAN. The CdtrAcct assert expects them to come out as Iban1.
            if (width == 70)
                Write(cid, "1253",
                    Fixed(("123", 3), ("2", 1), ("125", 3), ("0", 1), ("00123006", 8), ("111111", 6), ("222222", 6), ("ΠΑΠΑΔΟΠΟΥΛΟΣ", 24), ("0012345", 7), ("0000000", 7), ("X", 1), ("ΑΒΓ", 3)),
                    Fixed(("123", 3), ("1", 1), ("", 19), ("03", 2), ("000001", 6), ("150327", 6), ("000000", 6), ("00000012345", 11), ("00000000000", 11), ("", 5)));
            else
                Write(cid, "1253",
                    Fixed(("1", 1), ("123", 3), ("125", 3), ("00123006", 8), ("12345678", 8), ("ΠΑΠΑΔΟΠΟΥΛΟΣ", 30), ("0000012345", 10), ("ΑΒΓ", 17)),
                    Fixed(("0", 1), ("123", 3), ("", 10), ("00001", 5), ("", 5), ("0000000012345", 13), ("15032027", 8), ("00000000", 8), ("", 27)));

            Assert.Equal("", Run(cid, dir));

            Assert.Equal(new[] { fileName }, Outputs(dir));
            var doc = Output(dir);
            Assert.Equal(Iban1, doc.Descendants(Pain001 + "CdtrAcct").Single().Value);
            Assert.Equal("123.45", doc.Descendants(Pain001 + "InstdAmt").Single().Value);
            Assert.Equal("ΠΑΠΑΔΟΠΟΥΛΟΣ", doc.Descendants(Pain001 + "Cdtr").Single().Value);
        }

        /// <summary>
        /// A 292-character OBME-LORS detail: bank code, 34-character IBAN, creditor and debtor
        /// names, an 11-digit debtor account, amount in cents, debtor bank, a reference built from
        /// the creditor name, a charges code and a two-character purpose.
        /// </summary>
        internal static string ObmeDetail(string bank, string iban, string creditor, string debtor, string account, string amount, string debtorBank, string charges, string purpose) =>
            Fixed(("1", 1), ("123", 3), (bank, 3), (iban, 34), ("", 1), (creditor, 25), (debtor, 25), (account, 11), (amount, 11),
                (debtorBank, 10), ("", 1), ("ΠΛΗΡΩΜΗ " + creditor, 140), ("", 3), (charges, 3), ("", 19), (purpose, 2));

        [Fact]
        public void ObmeLors_file_is_sanitized_and_grouped_by_debtor_account_and_IMP()
        {
            var dir = NewFolder();
            var cid = Cid("2", dir);
            cid.IgnoreObmeLorsFormat = true;
            // Rows one and two share a debtor and account but the second has bank IMP, and row
            // three has another debtor, so three groups are expected. The trailer total
            // 0000000027345 is 123.45 + 100.00 + 50.00 = 273.45.
            Write(cid, "1253",
                ObmeDetail("017", Iban1, "ΠΑΠΑΔΌΠΟΥΛΟΣ", "ΕΤΑΙΡΕΙΑ ΑΛΦΑ", "12500123006", "00000012345", "", "OUR", "01"),
                ObmeDetail("IMP", Iban2, "ΝΙΚΟΛΑΟΥ", "ΕΤΑΙΡΕΙΑ ΑΛΦΑ", "12500123006", "00000010000", "PIRBGRAA", "", ""),
                ObmeDetail("011", Iban2, "ΝΙΚΟΛΑΟΥ", "ΕΤΑΙΡΕΙΑ ΒΗΤΑ", "04012345678", "00000005000", "", "BEN", "06"),
                Fixed(("0", 1), ("123", 3), ("", 10), ("00003", 5), ("", 5), ("0000000027345", 13), ("15032027", 8), ("00000000", 8)));

            Assert.Equal("", Run(cid, dir));

            Assert.Equal(new[] { "TORP.FTI123EU" }, Outputs(dir));
            var doc = Output(dir);
            var groups = All(doc, Pain001, "PmtInf");
            Assert.Equal(3, groups.Length);
            // The IMP row gets its own instruction with local instrument IMP; the others are ECR.
            Assert.Equal(new[] { "ECR", "IMP", "ECR" }, groups.Select(g => g.Descendants(Pain001 + "LclInstrm").Single().Value));
            Assert.Equal(new[] { "ΕΤΑΙΡΕΙΑ ΑΛΦΑ", "ΕΤΑΙΡΕΙΑ ΑΛΦΑ", "ΕΤΑΙΡΕΙΑ ΒΗΤΑ" }, groups.Select(g => g.Element(Pain001 + "Dbtr").Element(Pain001 + "Nm").Value));
            // The 11-digit debtor accounts come out as full IBANs, with 04012345678 becoming
            // Iban2.
            Assert.Equal(new[] { "GR8501101250000012500123006", "GR8501101250000012500123006", Iban2 }, groups.Select(g => g.Element(Pain001 + "DbtrAcct").Value));
            // Bank codes 017 and 011 are expanded through BIC_codes. The IMP row takes its agent
            // from its debtor bank field.
            Assert.Equal(new[] { "PIRBGRAA", "PIRBGRAA", "ETHNGRAA" }, All(doc, Pain001, "CdtrAgt").Select(e => e.Value));
            // The charges OUR, blank and BEN map to DEBT, SHAR and CRED.
            Assert.Equal(new[] { "DEBT", "SHAR", "CRED" }, All(doc, Pain001, "CdtTrfTxInf").Select(e => e.Element(Pain001 + "ChrgBr").Value));
            // Purpose 01 gives SALA, while both a blank purpose and 06 give SUPP.
            Assert.Equal(new[] { "SALA", "SUPP", "SUPP" }, Values(doc, Pain001, "Purp"));
            Assert.Equal("273.45", doc.Descendants(Pain001 + "GrpHdr").Single().Element(Pain001 + "CtrlSum").Value);
            Assert.Equal("ΠΑΠΑΔΌΠΟΥΛΟΣ", All(doc, Pain001, "Cdtr").First().Value);
        }

        /// <summary>
        /// The shared path for CSV categories. Lines are written in iso-8859-7, there must be
        /// exactly one output, and its name must be InternetBanking followed by an eight-digit
        /// part, three two-digit parts and .xml.
        /// </summary>
        static XDocument RunCsv(string category, params string[] lines)
        {
            var dir = NewFolder();
            var cid = Cid(category, dir);
            Write(cid, "iso-8859-7", lines);

            Assert.Equal("", Run(cid, dir));

            var name = Assert.Single(Outputs(dir));
            Assert.Matches(@"^InternetBanking\.\d{8}\.\d\d\.\d\d\.\d\d\.xml$", name);
            return Output(dir);
        }

        [Fact]
        public void Mass_credits_make_short_accounts_NBG_IBANs()
        {
            // A full IBAN passes through, while the 11-digit account 04012345678 becomes Iban2.
            // Comma decimals such as 100,50 are read as 100.50.
            var doc = RunCsv("3", Iban1 + ";100,50;EUR;ΜΙΣΘΟΣ ΜΑΡΤΙΟΥ", "04012345678;20,00;EUR;BONUS 2027");

            Assert.Equal(Pain001 + "Document", doc.Root.Name);
            Assert.Equal(new[] { "120.50", "120.50" }, Values(doc, Pain001, "CtrlSum"));
            Assert.Equal(new[] { Iban1, Iban2 }, Values(doc, Pain001, "CdtrAcct"));
            Assert.Equal(new[] { "100.50", "20.00" }, Values(doc, Pain001, "InstdAmt"));
            Assert.Equal(new[] { "ΜΙΣΘΟΣ ΜΑΡΤΙΟΥ", "BONUS 2027" }, Values(doc, Pain001, "Ustrd"));
        }

        [Theory]
        [InlineData(Iban1 + ";100,50;EUR;ΜΙΣΘΟΣ ΜΑΡΤΙΟΥ")]
        [InlineData("017;" + Iban1 + ";100,50;EUR;OUR;ΠΑΠΑΔΌΠΟΥΛΟΣ;ΠΛΗΡΩΜΗ")]
        public void Without_a_target_folder_mass_credits_and_domestic_transfers_go_to_the_working_folder(string line)
        {
            var dir = NewFolder();
            var cid = Cid("3", dir);
            Write(cid, "iso-8859-7", line);
            // Run gets no target folder, so the current directory is switched to the test folder.
            // The finally block restores it even if the assert fails, so later tests are
            // unaffected.
            var previous = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            try { Assert.Equal("", Run(cid, null)); }
            finally { Directory.SetCurrentDirectory(previous); }

            Assert.Equal("100.50", Output(dir).Descendants(Pain001 + "InstdAmt").Single().Value);
        }

        [Fact]
        public void Domestic_transfers_expand_three_character_BIC_codes()
        {
            // The three-character 017 is looked up in BIC_codes, while an eight-character BIC is
            // kept. OUR and BEN map to DEBT and CRED, as in the OBME case.
            var doc = RunCsv("3", "017;" + Iban1 + ";100,50;EUR;OUR;ΠΑΠΑΔΌΠΟΥΛΟΣ;ΠΛΗΡΩΜΗ", "ETHNGRAA;04012345678;20,00;EUR;BEN;ΝΙΚΟΛΑΟΥ;ΤΙΜΟΛΟΓΙΟ 5");

            Assert.Equal(new[] { "PIRBGRAA", "ETHNGRAA" }, Values(doc, Pain001, "CdtrAgt"));
            Assert.Equal(new[] { Iban1, Iban2 }, Values(doc, Pain001, "CdtrAcct"));
            Assert.Equal(new[] { "DEBT", "CRED" }, All(doc, Pain001, "CdtTrfTxInf").Select(e => e.Element(Pain001 + "ChrgBr").Value));
            Assert.Equal(new[] { "ΠΑΠΑΔΌΠΟΥΛΟΣ", "ΝΙΚΟΛΑΟΥ" }, Values(doc, Pain001, "Cdtr"));
        }

        [Fact]
        public void International_transfers_keep_their_currency_and_share_charges()
        {
            // 70 and 80 characters, the widths of legacy payroll lines, which CSV lines are not.
            string line70 = "DEUTDEFF;DE89370400440532013000;100,50;EUR;HANS MULLER;INVOICE 1 MARCH";
            string line80 = "017;04012345678;20,00;USD;ΝΙΚΟΛΑΟΥ ΓΕΩΡΓΙΟΣ;ΤΙΜΟΛΟΓΙΟ 2027 0042 ΜΑΡΤΙΟΥ ΑΠΡΙΛΙΟΥ";
            Assert.Equal(new[] { 70, 80 }, new[] { line70.Length, line80.Length });
            // Category 4 keeps a foreign BIC and IBAN as given, while 017 and a short account are
            // expanded as in domestic transfers.
            var doc = RunCsv("4", line70, line80);

            Assert.Equal(new[] { "DEUTDEFF", "PIRBGRAA" }, Values(doc, Pain001, "CdtrAgt"));
            Assert.Equal(new[] { "DE89370400440532013000", Iban2 }, Values(doc, Pain001, "CdtrAcct"));
            Assert.Equal(new[] { "EUR", "USD" }, All(doc, Pain001, "InstdAmt").Select(e => e.Attribute("Ccy").Value));
            // The lines hold no charges field, and SHAR is written for both transfers.
            Assert.Equal(new[] { "SHAR", "SHAR" }, All(doc, Pain001, "CdtTrfTxInf").Select(e => e.Element(Pain001 + "ChrgBr").Value));
            Assert.Equal(new[] { "100.50", "20.00" }, Values(doc, Pain001, "InstdAmt"));
            Assert.Equal(new[] { "INVOICE 1 MARCH", "ΤΙΜΟΛΟΓΙΟ 2027 0042 ΜΑΡΤΙΟΥ ΑΠΡΙΛΙΟΥ" }, Values(doc, Pain001, "Ustrd"));
        }

        [Fact]
        public void Corporate_transfers_join_type_purpose_product_and_reason()
        {
            // Nine fields per line. The type, purpose, product and reason fields are joined back
            // with semicolons into one Ustrd value.
            var doc = RunCsv("3", "DEUTDEFF;DE89370400440532013000;100,50;EUR;HANS MULLER;T1;P1;PR1;INVOICE 1", "011;04012345678;20,00;EUR;ΝΙΚΟΛΑΟΥ;T2;P2;PR2;ΤΙΜΟΛΟΓΙΟ");

            Assert.Equal(new[] { "T1;P1;PR1;INVOICE 1", "T2;P2;PR2;ΤΙΜΟΛΟΓΙΟ" }, Values(doc, Pain001, "Ustrd"));
            Assert.Equal(new[] { "DEUTDEFF", "ETHNGRAA" }, Values(doc, Pain001, "CdtrAgt"));
            Assert.Equal(new[] { "120.50", "120.50" }, Values(doc, Pain001, "CtrlSum"));
        }

        [Fact]
        public void Mass_debits_become_pain008_direct_debits()
        {
            // Category 5 yields a pain.008 document with one DrctDbtTxInf per line and a RCUR
            // sequence type. Debtor accounts come from the lines, while the file has a single
            // creditor account.
            var doc = RunCsv("5", Iban1 + ";100,50;EUR;ΣΥΝΔΡΟΜΗ", "04012345678;20,00;EUR;ΣΥΝΔΡΟΜΗ 2");

            Assert.Equal(Pain008 + "Document", doc.Root.Name);
            Assert.Equal(2, All(doc, Pain008, "DrctDbtTxInf").Length);
            Assert.Equal(new[] { "120.50", "120.50" }, Values(doc, Pain008, "CtrlSum"));
            Assert.Equal("RCUR", doc.Descendants(Pain008 + "SeqTp").Single().Value);
            Assert.Equal(new[] { Iban1, Iban2 }, Values(doc, Pain008, "DbtrAcct"));
            Assert.Equal("GR1601101250000000012300695", doc.Descendants(Pain008 + "CdtrAcct").Single().Value);
            Assert.Equal(new[] { "ΣΥΝΔΡΟΜΗ", "ΣΥΝΔΡΟΜΗ 2" }, Values(doc, Pain008, "Ustrd"));
        }
    }
}

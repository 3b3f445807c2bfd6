/*
 * Builds payroll input files with the TestFiles helpers, runs them through Run, and checks that
 * Validate's returned text matches the expected refusal message exactly. No XML file should be
 * written for a refused file. The last test calls each detector's DetermineType directly and
 * expects it to throw instead of picking a type.
 */
using System;
using Xunit;
using XmlConverter1001;
using static XmlConverter.Tests.ConversionTests;
using static XmlConverter.Tests.TestFiles;

namespace XmlConverter.Tests
{
    /// <summary>
    /// What each collection's ValidateCollection and each detector refuse.
    /// </summary>
    public class RefusalTests
    {
        /// <summary>
        /// Each call gets a fresh folder, so Outputs sees only what this run wrote. An empty
        /// Outputs means GenerateXML was skipped because Validate returned non-blank text.
        /// </summary>
        static void AssertRefused(string category, string encoding, string expected, params string[] lines)
        {
            var dir = NewFolder();
            var cid = Cid(category, dir);
            Write(cid, encoding, lines);

            // The comparison is exact, so the wording, the amount format and any trailing newline
            // must match.
            Assert.Equal(expected, Run(cid, dir));
            Assert.Empty(Outputs(dir));
        }

        [Fact]
        public void Payroll_files_with_wrong_totals_counts_or_dates_are_refused()
        {
            var d1 = DirectDetail(Iban1, "ΠΑΠΑΔΟΠΟΥΛΟΣ", "0000012345", "ΜΙΣΘΟΣ");
            // The trailer total 0000000012346 is read as 123.46 and the detail amount 0000012345
            // as 123.45, so the totals differ by one cent.
            AssertRefused("1", "1253", "Το συνολικό ποσό που αναγράφεται στον trailer 123.46 δεν είναι ίσο με αυτό των αναλυτικών εγγραφών 123.45.",
                d1, DirectTrailer("000001", "0000000012346", "15032027"));
            // The trailer claims 000003 records, but only the one detail line is present.
            AssertRefused("1", "1253", "Το σύνολο των εγγραφών που αναγράφεται στον trailer 000003 δεν είναι ίσο με το πλήθος των αναλυτικών εγγραφών 1.",
                d1, DirectTrailer("000003", "0000000012345", "15032027"));
            // An all-zero date field counts as no execution date at all.
            AssertRefused("1", "1253", "Δεν βρέθηκε ημερομηνία εκτέλεσης.",
                d1, DirectTrailer("000001", "0000000012345", "00000000"));
            // The detail has a B amount 0005000, but the trailer's date field for the second half
            // is zeros.
            AssertRefused("1", "1253", "Δεν βρέθηκε ημερομηνία εκτέλεσης B' δεκαπενθήμερου, ενώ βρέθηκαν ποσά προς πίστωση.",
                NormalDetail(Iban1, "ΠΑΠΑΔΟΠΟΥΛΟΣ", "0010000", "0005000"), NormalTrailer("00000010000", "00000005000", "000000"));
            AssertRefused("1", "1253", "Το συνολικό ποσό Β που αναγράφεται στον trailer 60.00 δεν είναι ίσο με αυτό των αναλυτικών εγγραφών 50.00.",
                NormalDetail(Iban1, "ΠΑΠΑΔΟΠΟΥΛΟΣ", "0010000", "0005000"), NormalTrailer("00000010000", "00000006000"));
            // The detail is padded to 300 characters, and the Fixed widths also add up to 300.
            // Both date fields of the trailer are left blank.
            AssertRefused("2", "1253", "Δεν βρέθηκε ημερομηνία εκτέλεσης.",
                ObmeDetail("017", Iban1, "ΠΑΠΑΔΟΠΟΥΛΟΣ", "ΕΤΑΙΡΕΙΑ", "12500123006", "00000012345", "", "OUR", "01").PadRight(300),
                Fixed(("0", 1), ("123", 3), ("", 10), ("00001", 5), ("", 5), ("0000000012345", 13), ("", 8), ("", 8), ("", 247)));
        }

        [Fact]
        public void Bad_IBANs_reasons_and_amounts_are_each_reported()
        {
            // Messages for IBAN, reason and amount errors each end with a newline, unlike the
            // totals messages above.
            var nl = Environment.NewLine;
            const string broken = "GR8501101250000012500123007";
            AssertRefused("1", "1253", $"Το δεδομένο {broken} IBAN δεν είναι έγκυρο.{nl}",
                NormalDetail(broken, "ΠΑΠΑΔΟΠΟΥΛΟΣ", "0010000", "0000000"), NormalTrailer("00000010000", "00000000000"));
            // Both lines are checked, and every error from each line appears in input order in one
            // text.
            AssertRefused("3", "iso-8859-7",
                $"Η εγγραφή με IBAN δικαιούχου {Iban1} έχει στο πεδίο της αιτιολογίας μη επιτρεπτούς χαρακτήρες Salary.{nl}" +
                $"Το δεδομένο {broken} IBAN δεν είναι έγκυρο.{nl}" +
                $"Η εγγραφή με IBAN δικαιούχου {broken} έχει εσφαλμένο ποσό προς πίστωση.{nl}",
                Iban1 + ";100,50;EUR;Salary", broken + ";10.000,00;EUR;ΜΙΣΘΟΣ");
            // An empty amount field is refused as a wrong debit amount.
            AssertRefused("5", "iso-8859-7", $"Η εγγραφή με IBAN δικαιούχου {Iban1} έχει εσφαλμένο ποσό προς χρέωση.{nl}",
                Iban1 + ";;EUR;ΣΥΝΔΡΟΜΗ");
        }

        [Fact]
        public void Detectors_refuse_mixed_or_unknown_lines()
        {
            var dir = NewFolder();
            var cid = Cid("1", dir);

            Write(cid, "1253", DirectDetail(Iban1, "Α", "0000012345", ""), NormalTrailer("00000012345", "00000000000"));
            // Assert.Throws in xUnit needs the exact type Exception, so a subclass would fail this
            // check.
            Assert.Throws<Exception>(() => new FileTypeDetector().DetermineType(cid.FileName));

            Write(cid, "1253", "short line");
            Assert.Throws<Exception>(() => new FileTypeDetector().DetermineType(cid.FileName));

            Write(cid, "1253", ObmeDetail("017", Iban1, "Α", "Β", "12500123006", "00000012345", "", "OUR", "01"));
            Assert.Throws<Exception>(() => new FileTypeDetectorObmeLors().DetermineType(cid.FileName));

            Write(cid, "iso-8859-7", Iban1 + ";1,00;EUR;Α", "017;" + Iban1 + ";1,00;EUR;OUR;Α;Β");
            Assert.Throws<Exception>(() => new FileTypeDetectorIBAN().DetermineType(cid.FileName));

            Write(cid, "iso-8859-7", "017;" + Iban1 + ";1,00;EUR;OUR;Α;Β");
            Assert.Throws<Exception>(() => new FileTypeDetectorIBANdebits().DetermineType(cid.FileName));
        }
    }
}

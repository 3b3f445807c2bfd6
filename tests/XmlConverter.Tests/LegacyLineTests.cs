/*
 * Tests the pieces beneath the converter on their own: Validator.CheckDigitAccountIBAN, and
 * OldPayrollLine, which widens legacy 70- and 80-character payroll lines to the 222-character
 * NORMAL and 219-character DIRECT layouts. Detail lines get an IBAN in place of their bank and
 * account fields, and trailers keep their text and are padded. Unknown record codes give an empty
 * line, and lines of other lengths pass through unchanged.
 */
using IbanValidator;
using PayrollLegacyConverter;
using Xunit;
using static XmlConverter.Tests.TestFiles;

namespace XmlConverter.Tests
{
    public class LegacyLineTests
    {
        /// <summary>
        /// A correct IBAN, the same with its last digit changed, the same with zeros appended, and
        /// a blank string; only the first may pass.
        /// </summary>
        [Theory]
        [InlineData("GR1601101250000000012300695", true)]
        [InlineData("GR1601101250000000012300696", false)]
        [InlineData("GR160110125000000001230069500000000", false)]
        [InlineData("   ", false)]
        public void CheckDigitAccountIBAN_accepts_only_a_right_check_sum(string iban, bool valid)
        {
            Assert.Equal(valid, new Validator().CheckDigitAccountIBAN(iban));
        }

        [Fact]
        public void A_70_character_detail_becomes_a_NORMAL_line_with_an_NBG_IBAN()
        {
            // Bank 125, a 0 and account 00123006 stand where the new layout puts the IBAN.
            var line = Fixed(("123", 3), ("2", 1), ("125", 3), ("0", 1), ("00123006", 8), ("111111", 6), ("222222", 6),
                ("ΠΑΠΑΔΟΠΟΥΛΟΣ", 24), ("0010000", 7), ("0005000", 7), ("X", 1), ("ABC", 3));

            var converted = new OldPayrollLine(line).Convert();

            // Code and record code occupy 0–3 and the IBAN 4–30. The name starts at 43 = 4 + 27 +
            // 6 + 6, and from 67 the A and B amounts, flag and reference are copied unchanged.
            Assert.Equal(222, converted.Length);
            Assert.Equal("1232", converted.Substring(0, 4));
            var iban = converted.Substring(4, 27);
            Assert.Equal("GR8501101250000012500123006", iban);
            Assert.True(new Validator().CheckDigitAccountIBAN(iban));
            Assert.Equal("ΠΑΠΑΔΟΠΟΥΛΟΣ", converted.Substring(43, 24).Trim());
            Assert.Equal("00100000005000XABC", converted.Substring(67, 18));
        }

        [Fact]
        public void An_80_character_detail_becomes_a_DIRECT_line_with_an_NBG_IBAN()
        {
            var line = Fixed(("1", 1), ("123", 3), ("040", 3), ("12345678", 8), ("87654321", 8),
                ("ΝΙΚΟΛΑΟΥ ΜΑΡΙΑ", 30), ("0000012345", 10), ("REF", 17));

            var converted = new OldPayrollLine(line).Convert();

            // In the DIRECT layout the amount sits at 69 = 4 + 27 + 8 + 30, after the IBAN, the
            // eight-digit field and the 30-character name.
            Assert.Equal(219, converted.Length);
            Assert.Equal("1123", converted.Substring(0, 4));
            var iban = converted.Substring(4, 27);
            Assert.Equal("GR1701100400000004012345678", iban);
            Assert.True(new Validator().CheckDigitAccountIBAN(iban));
            Assert.Equal("0000012345", converted.Substring(69, 10));
        }

        [Fact]
        public void Trailers_keep_their_fields_and_are_padded_to_the_new_lengths()
        {
            var t70 = Fixed(("123", 3), ("1", 1), ("", 19), ("03", 2), ("000002", 6), ("150327", 6), ("300327", 6),
                ("00000030000", 11), ("00000012000", 11), ("", 5));
            var t80 = Fixed(("0", 1), ("123", 3), ("", 10), ("00002", 5), ("", 5), ("0000000112345", 13),
                ("15032027", 8), ("10:30:00", 8), ("", 27));

            var n70 = new OldPayrollLine(t70).Convert();
            var n80 = new OldPayrollLine(t80).Convert();

            Assert.Equal(222, n70.Length);
            // The first 70 or 80 characters match the old trailer exactly; only padding follows.
            Assert.Equal(t70, n70.Substring(0, 70));
            Assert.Equal(219, n80.Length);
            Assert.Equal(t80, n80.Substring(0, 80));
        }

        [Theory]
        [InlineData(70, 3, "9", "")]
        [InlineData(80, 0, "7", "")]
        [InlineData(219, 0, "1", null)]
        public void Unknown_record_codes_give_an_empty_line_and_other_lengths_pass_unchanged(int length, int codeAt, string code, string expected)
        {
            // Builds a line of zeros with the record code at index 3 for 70-character lines and
            // index 0 for 80-character ones. Codes 9 and 7 give an empty string, and a null
            // expected value means the 219-character input must come back unchanged.
            var line = new string('0', codeAt) + code + new string('0', length - codeAt - 1);

            Assert.Equal(expected ?? line, new OldPayrollLine(line).Convert());
        }
    }
}

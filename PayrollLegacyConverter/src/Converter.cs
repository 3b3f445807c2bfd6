/*
 * Converts one legacy fixed-width payroll line into a wider fixed-width record. OldPayrollLine
 * picks a layout by line length (70 or 80), and the layout class picks trailer or detail by a
 * one-character indicator. The record class cuts the line into fields with SplitByLengths and
 * joins them again, adding trailing spaces. Detail records replace their branch and account fields
 * with a 27-character IBAN built by CreateIban, while trailers copy every field. Lines of any
 * other length are returned unchanged, and an unknown indicator yields an empty string.
 */
using System.Linq;

namespace PayrollLegacyConverter;

public class OldPayrollLine
{
    public string oldline { get; set ; }
    // Ctor
    public OldPayrollLine(string inputline)
    {
        oldline = inputline;
    }

    public string Convert()
    {

        // Length alone selects the layout: a null line throws here, and a line of any other length
        // is returned as is, not converted.
        if (oldline.Length == 70)
        {
            Format70 s = new Format70(oldline);
            return s.Convert();
        }
        else if (oldline.Length == 80)
        {
            Format80 s = new Format80(oldline);
            return s.Convert();
        }
        else
        {
            return oldline;
        }
    }
    
}

class Format70
{
    public string line { get; set; }
    public string indication { get; set; }

    public Format70(string inputline)
    {
        line = inputline;
        // The 70-char layout keeps its record type at index 3, after the three-char orgcode, and
        // the length check in OldPayrollLine keeps this Substring in range.
        indication = line.Substring(3, 1);
    }

    public string Convert()
    {
        if (indication.Equals("1"))
        {
            Format70Trailer s = new Format70Trailer(line);
            return s.ToNewFormat();
        }
        else if (indication.Equals("2"))
        {
            Format70Detail s = new Format70Detail(line);
            return s.ToNewFormat();
        }
        else 
        {
            return "";
        }
    }
}

class Format80
{
    public string line { get; set; }
    public string indication { get; set; }

    public Format80(string inputline)
    {
        line = inputline;
        // The 80-char layout puts its record type first: "0" is a trailer and "1" is a detail.
        indication = line.Substring(0, 1);
    }

    public string Convert()
    {
        if (indication.Equals("0"))
        {
            Format80Trailer s = new Format80Trailer(line);
            return s.ToNewFormat();
        }
        else if (indication.Equals("1"))
        {
            Format80Detail s = new Format80Detail(line);
            return s.ToNewFormat();
        }
        else 
        {
            return "";
        }
    }
}

// Format70 "data detail"
class Format70Detail
{
    public string orgcode { get; set; }
    public string indication { get; set; }
    public string branch { get; set; }
    public string ind2 { get; set; }
    public string account { get; set; }
    public string regno { get; set; }
    public string payrollcd { get; set; }
    public string payrollfullname { get; set; }
    public string amount1 { get; set; }
    public string amount2 { get; set; }
    public string indicator { get; set; }
    public string reference { get; set; }

    // Ctor
    public Format70Detail(string line)
    {
        // The twelve widths add up to exactly 70, so the remainder element that SplitByLengths
        // also yields is empty and unused, and a shorter line would throw inside ToArray.
        var f = line.SplitByLengths(3, 1, 3, 1, 8, 6, 6, 24, 7, 7, 1, 3).ToArray();
        orgcode = f[0];
        indication = f[1];
        branch = f[2];
        ind2 = f[3];
        account = f[4];
        regno = f[5];
        payrollcd = f[6];
        payrollfullname = f[7];
        amount1 = f[8];
        amount2 = f[9];
        indicator = f[10];
        reference = f[11];
    }
    // serialization to new format
    public string ToNewFormat()
    {
        // ind2 is not written out. With the 27-char IBAN the fields total 85 chars, and 137 spaces
        // bring the record to 222, the same width as the Format70Trailer output. Branch and
        // account must be digits, or the IBAN check-digit parsing throws.
        return orgcode
        + indication
        + CreateIban.createNbgIban(branch, account)
        + regno
        + payrollcd
        + payrollfullname
        + amount1
        + amount2
        + indicator
        + reference
        + new string(' ', 137);
    }

}

// Format70 "trailer"
class Format70Trailer
{
    public string orgcode { get; set; }
    public string indication { get; set; }
    public string filler1 { get; set; }
    public string payrollMonth { get; set; }
    public string recordsCount { get; set; }
    public string creditDateA { get; set; }
    public string creditDateB { get; set; }
    public string totalAmountA { get; set; }
    public string totalAmountB { get; set; }
    public string filler2 { get; set; }

    // Ctor
    public Format70Trailer(string line)
    {
        // The widths 3+1+19+2+6+6+6+11+11+5 add up to 70, so f[10] is the empty remainder.
        var f = line.SplitByLengths(3, 1, 19, 2, 6, 6, 6, 11, 11, 5).ToArray();
        orgcode = f[0];
        indication = f[1];
        filler1 = f[2];
        payrollMonth = f[3];
        recordsCount = f[4];
        creditDateA = f[5];
        creditDateB = f[6];
        totalAmountA = f[7];
        totalAmountB = f[8];
        filler2 = f[9];

    }

    // serialization to new format
    public string ToNewFormat()
    {
        // All ten fields are copied as they are, and 70 + 152 spaces gives 222 chars.
        return orgcode
        + indication
        + filler1
        + payrollMonth
        + recordsCount
        + creditDateA
        + creditDateB
        + totalAmountA
        + totalAmountB
        + filler2
        + new string(' ', 152);
    }
}

// Format80 "detail"
class Format80Detail
{
    public string indication { get; set; }
    public string orgcode { get; set; }
    public string branch { get; set; }
    public string account { get; set; }
    public string regno { get; set; }
    public string payrollfname { get; set; }
    public string amount { get; set; }
    public string reference { get; set; }

    // Ctor
    public Format80Detail(string line)
    {
        // The widths 1+3+3+8+8+30+10+17 add up to 80, so no input character is left for the
        // remainder element.
        var f = line.SplitByLengths(1, 3, 3, 8, 8, 30, 10, 17).ToArray();
        indication = f[0];
        orgcode = f[1];
        branch = f[2];
        account = f[3];
        regno = f[4];
        payrollfname = f[5];
        amount = f[6];
        reference = f[7];
    }

    // serialization to new format
    public string ToNewFormat()
    {
        // Output is 1+3+27+8+30+10+17 = 96 chars plus 123 spaces, 219 in all, the same width as
        // the Format80Trailer output.
        return indication
        + orgcode
        + CreateIban.createNbgIban(branch, account)
        + regno
        + payrollfname
        + amount
        + reference
        + new string(' ', 123);
    }
}

// Format80 "trailer"
class Format80Trailer
{
    public string indication { get; set; }
    public string orgcode { get; set; }
    public string filler1 { get; set; }
    public string recordsCount { get; set; }
    public string filler2 { get; set; }
    public string totalAmount { get; set; }
    public string creditDate { get; set; }
    public string creditTime { get; set; }
    public string filler3 { get; set; }

    // Ctor
    public Format80Trailer(string line)
    {
        var f = line.SplitByLengths(1, 3, 10, 5, 5, 13, 8, 8, 27).ToArray();
        indication = f[0];
        orgcode = f[1];
        filler1 = f[2];
        recordsCount = f[3];
        filler2 = f[4];
        totalAmount = f[5];
        creditDate = f[6];
        creditTime = f[7];
        filler3 = f[8]; 
        // 1+3+10+5+5+13+8+8+27, // totals 80 chars

    }

    // serialization to new format
    public string ToNewFormat()
    {
        // The 80 input chars plus 139 spaces give 219, the same width as the Format80Detail
        // output.
        return indication
        + orgcode
        + filler1
        + recordsCount
        + filler2
        + totalAmount
        + creditDate
        + creditTime
        + filler3
        + new string(' ', 139);
    }
}

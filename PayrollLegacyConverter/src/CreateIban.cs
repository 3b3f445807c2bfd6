namespace PayrollLegacyConverter;

// Class for creating the iban of an nbg account code
public static class CreateIban
{
    /// <summary>
    /// This reduces the number one digit at a time, so digit strings far longer than an int can
    /// hold still work. Recursion depth equals the string length. A non-digit character makes
    /// int.Parse throw.
    /// </summary>
    private static int ModString(string number, int divisor)
    {
        if (number.Length == 0)
            return 0;
        else
        {
            var prefix = number.Substring(0, number.Length - 1);
            var last = int.Parse(number.Substring(number.Length - 1));
            return (ModString(prefix, divisor) * 10 + last) % divisor;
        }
    }

    public static string createNbgIban(string account)
    {
        // Φροντίζω να έχει μήκος συμβατό με το NBG: 3 για το κατάστημα + 8 ψηφία.
        return createNbgIban(account.Substring(0, 3), account.Substring(3, 8));
    }

    public static string createNbgIban(string branch, string account)
    {
        // Φροντίζω να έχει μήκος συμβατό με το NBG
        branch = branch.Substring(0, 3).PadLeft(4, '0');
        // The 4-digit branch plus the 8-digit account make 12 digits. Padding to 16 prefixes four
        // zeros.
        account = account.Substring(0, 8).PadLeft(8, '0');
        var shortenedAccountAndBranch = branch + account;

        var BankCode = "011"; // 011 = ΕθΝ
        var accountCompliantWithIban = shortenedAccountAndBranch.PadLeft(16, '0');  // συμπληρώνω με 0 ώστε να γίνουν 16 ψηφία
        // "162700" is the country code GR written as digits with "00" for the check digits, placed
        // at the end as the ISO 13616 mod-97 check requires.
        var accountAndBranchAndCheckDigits = BankCode + branch + accountCompliantWithIban + "162700";

        var modulusSection = ModString(accountAndBranchAndCheckDigits, 97);
        // The remainder is between 0 and 96, so the check digits fall between 2 and 98. The "00"
        // format keeps them two characters wide.
        var checkDigits = (98-modulusSection);

        var iban = "GR" + checkDigits.ToString("00") + BankCode + branch + accountCompliantWithIban;

        return iban;
    }

}

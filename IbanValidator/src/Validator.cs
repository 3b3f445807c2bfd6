using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace IbanValidator
{
    // iban

    public class Validator
    {

        public Validator()
        {
        }

        //converteix totes les lletres a numeros 
        private string ConvertLettersToNumeric(string account)
        {
            account = Strings.UCase(account);
            string numeric = "";
            string arContingut = "";
            for (int i = 1; i <= Strings.Len(account); i++)
            {
                arContingut = Strings.Mid(account, i, 1);
                if (string.CompareOrdinal(arContingut, "0") >= 0 && string.CompareOrdinal(arContingut, "9") <= 0)
                {
                    numeric = numeric + arContingut;
                }
                else
                {
                    // A letter becomes its character code minus 55, so 'A' gives 10 and 'Z' gives
                    // 35, always two digits. Any other non-digit character is converted by the
                    // same rule.
                    numeric = numeric + Strings.Trim(Conversions.ToString(Strings.Asc(arContingut) - 55));
                }
            }
            return numeric;
        }

        // comprova que el dígit de control del iban sigui correcte
        public bool CheckDigitAccountIBAN(string account)
        {

            account = Strings.Replace(account, " ", string.Empty);     //elimina els espais en blanc de la cadena

            // Empty or all-blank input is rejected here, as it would leave nothing to check.
            if (Strings.Len(account) == 0 || Strings.Len(account) > 34 || account == "1")     //comprovem la validesa del IBAN
            {
                return false;
            }
            // Moving the country code and check digits to the end is required before the modulo 97
            // test.
            string arContingut = Strings.Mid(account, 5) + Strings.Mid(account, 1, 4);             //separem els 4 primers números del iban i els afegim al final
            arContingut = ConvertLettersToNumeric(arContingut);
            string arControlIban = "";         //variable de control iban
            while (Strings.Len(arContingut) > 0)      //anem col·locant precedit de la variable de control per fer la operació de validació
            {
                arContingut = arControlIban + arContingut;
                // Taking nine digits at a time keeps the value within long range. The previous
                // remainder is at most two digits, so the "0#" format makes it always exactly two
                // characters when prefixed to the next chunk; 96 followed by seven more digits
                // stays below 10^9.
                arControlIban = Strings.Format(Conversions.ToLong(Strings.Mid(arContingut, 1, 9)) % 97L, "0#");
                arContingut = Strings.Mid(arContingut, 10);
            }
            if (Conversions.ToInteger(arControlIban) == 1)      //comprovem si és correcte
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

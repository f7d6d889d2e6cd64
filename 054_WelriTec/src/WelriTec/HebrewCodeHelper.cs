/*
 * Converts a decimal number given as text into a string of Hebrew letters. The 22 letters serve in
 * order as the values one through twenty-two, and the final letter is repeated once for each full
 * group of 22.
 */
using System;
using System.Linq;
using System.Text;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents;
using System.Numerics;

namespace WelriTec
{
    internal class HebrewCodeHelper
    {
        #region the field

        readonly char[] baseChar2 = new char[] { 'א', 'ב', 'ג', 'ד', 'ה', 'ו', 'ז', 'ח', 'ט', 'י', 'כ', 'ל', 'מ', 'נ', 'ס', 'ע', 'פ', 'צ', 'ק', 'ר', 'ש', 'ת' };

        #endregion

        #region the constructor
        public HebrewCodeHelper()
        {
        }
        #endregion
        #region the method


        public string ToHebrewNumeral(string input)
        {
            int inputNumber;
            try
            {
                // A format error is rethrown as a plain Exception with its own message, while
                // other parse failures pass through unchanged.
                inputNumber = Int32.Parse(input);
            }
            catch (FormatException)
            {
                throw new Exception("The input number format is not correct.");
            }
            string s2 = baseChar2[baseChar2.Length - 1].ToString();
            string output;
            // Values 1 to 22 map straight to the single letter at that position.
            if (inputNumber <= 22)
            {
                output = baseChar2[inputNumber - 1].ToString();
            }else
            {
                StringBuilder sb = new StringBuilder();
                int div = inputNumber % 22;
                int time = inputNumber / 22;
                for (int i = 0; i < time; i++)
                {
                    sb.Append(s2);
                }
                if (div != 0)
                {
                    sb.Append(baseChar2[div - 1].ToString());
                }
                var arrChar = sb.ToString().ToCharArray();
                // Reversing puts the remainder letter first: for 50, time is 2 and div is 6, so
                // the builder holds תתו and ותת is returned.
                Array.Reverse(arrChar);
                output = new string(arrChar);
            }

            return output;
        }
        #endregion
    }
}

/*
 * Computes a one-digit mod-10 check value for a digit string: the reversed string is split by
 * position, the even-position digits are read as one number and doubled, and the digit sums are
 * added to those of the odd-position digits. Blank or null data gives null.
 */
using System;
using GaldeVik.WebUI;

/// <summary>
/// Mod-10 check digit: the digits at even positions of the reversed data are
/// read as a number and doubled, then all digit sums are added.
/// </summary>
internal class CheckDigitCalculator4 : CheckDigitBase {
    private readonly string data;

    public CheckDigitCalculator4(string data) {
        this.data = data;
    }

    internal override string Compute() {
        if (data == null || data.Trim() == "") {
            return null;
        }
        return CalculateCheckDigit(data);
    }

    private string CalculateCheckDigit(string input) {
        char[] chars = input.ToCharArray();
        // Reversing makes index 0 the last character of the data, so positions count from the
        // right.
        Array.Reverse(chars);
        string reversed = new string(chars);

        string evenDigits = "";
        string oddDigits = "";
        for (int i = 0; i < reversed.Length; i++) {
            if (i % 2 != 0) {
                oddDigits = string.Concat(oddDigits, reversed[i]);
            } else {
                evenDigits = string.Concat(evenDigits, reversed[i]);
            }
        }

        // Worked example for "1234": reversed "4321" gives even "42" and odd "31"; 42*2=84 with
        // digit sum 12, odd sum 4, total 16, check digit 10-6=4.
        int doubled = int.Parse(evenDigits) * 2;
        evenDigits = doubled.ToString();

        int doubledSum = 0;
        foreach (char c in evenDigits) {
            doubledSum += c - 48;
        }

        int oddSum = 0;
        foreach (char c in oddDigits) {
            oddSum += c - 48;
        }

        int total = oddSum + doubledSum;
        // A total that is a multiple of ten does not give a digit here; the result comes from
        // BarCodeHtmlHelper.DecodeString instead.
        if (total % 10 == 0) {
            return BarCodeHtmlHelper.DecodeString("", 0);
        }
        int checkDigit = 10 - total % 10;
        return checkDigit.ToString();
    }
}

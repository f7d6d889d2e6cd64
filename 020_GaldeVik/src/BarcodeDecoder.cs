/*
 * Turns a string of '0' and '1' characters into text by reading it as a stream of fixed-width
 * codes, 5 bits wide in four of the five code sets and 4 bits wide in SetE. Decode builds a fresh
 * decoder whose DecodeText loop takes one code at a time and tries, in order, a flag code, a
 * binary shift, a switch of code set, and finally a lookup in the current set's table. The decoder
 * keeps a current and a previous code set and shift mode. A switch made in mode Normal lasts for
 * one looked-up code and then restores the previous pair, while mode Shifted stays until another
 * switch. A binary shift reads a length field and then raw 8-bit bytes that are appended as
 * characters.
 */
using System;
using System.Collections;
using System.Text;

internal class BarcodeDecoder
{
    /// <summary>
    /// Controls how long a set switch lasts: after a table lookup in mode Normal, DecodeText
    /// restores the previous set and mode, while Shifted keeps the current set until ApplyLatch
    /// changes it.
    /// </summary>
    private enum ShiftMode
    {
        Normal = 0,
        Shifted = 1,
    }

    /// <summary>
    /// Selects which of the five lookup tables and which switch rules apply; GetCodeLength gives
    /// SetE 4-bit codes and every other set 5-bit codes.
    /// </summary>
    private enum CodeSetId
    {
        SetA = 0,
        SetB = 1,
        SetC = 2,
        SetD = 3,
        SetE = 4,
    }

    /// <summary>
    /// Lookup table holding codes 1 to 27; in this set the values 0 and 28 to 31 never reach it
    /// because ApplyLatch or IsBinaryShift handles them first.
    /// </summary>
    private class CodeSetA
    {
        private ArrayList entries;

        public CodeSetA()
        {
            this.entries = new ArrayList();
            int key = 15;
            this.entries.Add(new BarcodeDecoder.TableEntry(1, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(2, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(3, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(4, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(5, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(6, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(7, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(8, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(9, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(10, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(11, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(12, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(13, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(14, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(15, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(16, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(17, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(18, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(19, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(20, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(21, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(22, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(23, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(24, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(25, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(26, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
            this.entries.Add(new BarcodeDecoder.TableEntry(27, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)));
        }

        /// <summary>
        /// Scans the list in insertion order and returns the first entry whose code matches, or
        /// null when none does, for example GetEntry(0) or GetEntry(28).
        /// </summary>
        public string GetEntry(int code)
        {
            foreach (BarcodeDecoder.TableEntry entry in this.entries)
            {
                if (entry.Code == code)
                {
                    return entry.Symbol;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Lookup table with the same code range as CodeSetA, 1 to 27; values 0 and 28 to 31 are
    /// switches or a binary shift in this set and are handled before any lookup.
    /// </summary>
    private class CodeSetB
    {
        private ArrayList entries;

        public CodeSetB()
        {
            this.entries = new ArrayList();
            this.entries.Add(new BarcodeDecoder.TableEntry(1, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(2, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(3, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(4, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(5, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(6, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(7, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(8, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(9, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(10, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(11, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(12, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(13, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(14, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(15, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(16, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(17, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(18, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(19, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(20, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(21, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(22, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(23, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(24, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(25, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(26, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
            this.entries.Add(new BarcodeDecoder.TableEntry(27, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8)));
        }

        /// <summary>
        /// Linear scan returning the first matching symbol, or null for a code with no entry.
        /// </summary>
        public string GetEntry(int code)
        {
            foreach (BarcodeDecoder.TableEntry entry in this.entries)
            {
                if (entry.Code == code)
                {
                    return entry.Symbol;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Lookup table mixing decoded strings with literal control characters: codes 2 to 14 map to
    /// the characters U+0001 to U+000D (code n gives char n-1), 15 to 19 map to U+001B to U+001F,
    /// and 27 maps to U+007F.
    /// </summary>
    private class CodeSetC
    {
        private ArrayList entries;

        public CodeSetC()
        {
            this.entries = new ArrayList();
            this.entries.Add(new BarcodeDecoder.TableEntry(1, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11)));
            this.entries.Add(new BarcodeDecoder.TableEntry(2, '\u0001'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(3, '\u0002'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(4, '\u0003'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(5, '\u0004'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(6, '\u0005'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(7, '\u0006'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(8, '\u0007'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(9, '\u0008'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(10, '\t'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(11, '\n'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(12, '\u000B'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(13, '\u000C'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(14, '\r'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(15, '\u001B'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(16, '\u001C'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(17, '\u001D'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(18, '\u001E'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(19, '\u001F'.ToString()));
            this.entries.Add(new BarcodeDecoder.TableEntry(20, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11)));
            this.entries.Add(new BarcodeDecoder.TableEntry(21, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11)));
            this.entries.Add(new BarcodeDecoder.TableEntry(22, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11)));
            this.entries.Add(new BarcodeDecoder.TableEntry(23, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11)));
            this.entries.Add(new BarcodeDecoder.TableEntry(24, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11)));
            this.entries.Add(new BarcodeDecoder.TableEntry(25, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11)));
            this.entries.Add(new BarcodeDecoder.TableEntry(26, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11)));
            this.entries.Add(new BarcodeDecoder.TableEntry(27, '\u007F'.ToString()));
        }

        /// <summary>
        /// Linear scan returning the first matching symbol, or null for a code with no entry.
        /// </summary>
        public string GetEntry(int code)
        {
            foreach (BarcodeDecoder.TableEntry entry in this.entries)
            {
                if (entry.Code == code)
                {
                    return entry.Symbol;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Lookup table holding codes 1 to 30; value 0 is a flag and 31 latches to SetA, so with those
    /// intercepted in DecodeText every 5-bit value in this set has a meaning.
    /// </summary>
    private class CodeSetD
    {
        private ArrayList entries;

        public CodeSetD()
        {
            this.entries = new ArrayList();
            this.entries.Add(new BarcodeDecoder.TableEntry(1, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(2, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(3, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(4, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(5, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(6, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(7, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(8, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(9, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(10, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(11, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(12, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(13, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(14, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(15, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(16, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(17, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(18, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(19, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(20, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(21, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(22, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(23, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(24, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(25, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(26, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(27, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(28, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(29, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
            this.entries.Add(new BarcodeDecoder.TableEntry(30, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1)));
        }

        /// <summary>
        /// Linear scan returning the first matching symbol, or null for a code with no entry.
        /// </summary>
        public string GetEntry(int code)
        {
            foreach (BarcodeDecoder.TableEntry entry in this.entries)
            {
                if (entry.Code == code)
                {
                    return entry.Symbol;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Lookup table for 4-bit codes 1 to 13; the remaining 4-bit values 0, 14 and 15 are set
    /// switches in ApplyLatch, so all 16 values are covered.
    /// </summary>
    private class CodeSetE
    {
        private ArrayList entries;

        public CodeSetE()
        {
            this.entries = new ArrayList();
            this.entries.Add(new BarcodeDecoder.TableEntry(1, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(2, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(3, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(4, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(5, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(6, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(7, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(8, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(9, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(10, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(11, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(12, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
            this.entries.Add(new BarcodeDecoder.TableEntry(13, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16)));
        }

        /// <summary>
        /// Linear scan returning the first matching symbol, or null for a code with no entry.
        /// </summary>
        public string GetEntry(int code)
        {
            foreach (BarcodeDecoder.TableEntry entry in this.entries)
            {
                if (entry.Code == code)
                {
                    return entry.Symbol;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Pairs a numeric code value with the string appended to the output when that code is read.
    /// </summary>
    private class TableEntry
    {
        public int Code;
        public string Symbol;

        public TableEntry(int code, string symbol)
        {
            this.Code = code;
            this.Symbol = symbol;
        }
    }

    /// <summary>
    /// Shares the value 0 with FlagCode; IsFlagCode treats 0 as a flag only in SetD, and in SetA,
    /// SetB, SetC and SetE ApplyLatch reads 0 as a one-shot shift into SetD.
    /// </summary>
    private const int PunctuationShiftCode = 0;

    private const int FlagCode = 0;

    /// <summary>
    /// Value 28 latches to SetB from SetA and SetC; in SetB the same value is UpperShiftCode, a
    /// one-shot shift to SetA.
    /// </summary>
    private const int LowerLatchCode = 28;

    /// <summary>
    /// Value 29 latches to SetC from SetA and SetB; in SetC the same value is UpperLatchCode.
    /// </summary>
    private const int MixedLatchCode = 29;

    /// <summary>
    /// Value 30 latches to SetE from SetA and SetB; in SetC the same value is PunctuationLatchCode,
    /// a lasting switch to SetD.
    /// </summary>
    private const int DigitLatchCode = 30;

    private const int PunctuationLatchCode = 30;

    private const int UpperLatchCode = 29;

    /// <summary>
    /// Value 31 starts a binary run only in SetA, SetB and SetC; in SetD the same value is
    /// PunctuationUpperLatchCode, a latch back to SetA.
    /// </summary>
    private const int BinaryShiftCode = 31;

    /// <summary>
    /// A 4-bit value read only while in SetE, where it latches to SetA; 15 does the same switch for
    /// one code only.
    /// </summary>
    private const int DigitUpperLatchCode = 14;

    private const int DigitUpperShiftCode = 15;

    private const int UpperShiftCode = 28;

    private const int PunctuationUpperLatchCode = 31;

    /// <summary>
    /// Width of each raw byte read by ReadBinary.
    /// </summary>
    private const int ByteBits = 8;

    /// <summary>
    /// Width of codes in SetA to SetD, of the short binary length field, and the minimum input
    /// length DecodeText accepts.
    /// </summary>
    private const int CodeBits = 5;

    /// <summary>
    /// Width of the extended binary length field read when the 5-bit length is zero; its value is
    /// offset by 31.
    /// </summary>
    private const int LongLengthBits = 11;

    /// <summary>
    /// Every switch in ApplyLatch copies the current mode here first so DecodeText can restore it
    /// after a one-shot switch.
    /// </summary>
    private BarcodeDecoder.ShiftMode previousShift;

    private BarcodeDecoder.ShiftMode currentShift;

    /// <summary>
    /// Every switch in ApplyLatch copies the current set here first, so a one-shot switch returns
    /// to the set that was active before it.
    /// </summary>
    private BarcodeDecoder.CodeSetId previousSet;

    private BarcodeDecoder.CodeSetId currentSet;

    /// <summary>
    /// Tables are built per decoder instance; Decode creates a new instance per call, so no table
    /// or state is shared between calls.
    /// </summary>
    private BarcodeDecoder.CodeSetA setA;

    private BarcodeDecoder.CodeSetB setB;

    private BarcodeDecoder.CodeSetC setC;

    private BarcodeDecoder.CodeSetD setD;

    private BarcodeDecoder.CodeSetE setE;

    /// <summary>
    /// Starts decoding in SetA with mode Shifted, so the first codes stay in SetA until a switch
    /// code appears.
    /// </summary>
    private BarcodeDecoder()
    {
        this.previousSet = BarcodeDecoder.CodeSetId.SetA;
        this.currentSet = BarcodeDecoder.CodeSetId.SetA;
        this.previousShift = BarcodeDecoder.ShiftMode.Shifted;
        this.currentShift = BarcodeDecoder.ShiftMode.Shifted;
        this.setA = new BarcodeDecoder.CodeSetA();
        this.setB = new BarcodeDecoder.CodeSetB();
        this.setC = new BarcodeDecoder.CodeSetC();
        this.setD = new BarcodeDecoder.CodeSetD();
        this.setE = new BarcodeDecoder.CodeSetE();
    }

    /// <summary>
    /// Consumes bits from the front in codes whose width depends on the current set, appending
    /// flags, binary runs and table symbols in the order read, and returns the accumulated text.
    /// </summary>
    private string DecodeText(string bits)
    {
        // Null input and input shorter than one 5-bit code both give null, while longer input that
        // yields no symbols gives an empty string.
        if (bits == null)
        {
            return null;
        }
        if (bits.Length < CodeBits)
        {
            return null;
        }
        StringBuilder stringBuilder = new StringBuilder();
        // The only exit is when fewer bits remain than the current code width; leftover bits are
        // dropped, so 7 bits in SetA decode one code and discard the last 2.
        while (true)
        {
            // Re-read each pass because a switch to or from SetE changes the width between 5 and 4
            // bits.
            int length = BarcodeDecoder.GetCodeLength(this.currentSet);
            if (bits.Length < length)
            {
                return stringBuilder.ToString();
            }
            string code = BarcodeDecoder.Take(length, ref bits);
            // The flag test runs before ApplyLatch, and IsFlagCode is true only in SetD, so in the
            // other sets value 0 falls through to ApplyLatch as a shift.
            if (BarcodeDecoder.IsFlagCode(this.currentSet, code))
            {
                stringBuilder.Append(BarcodeDecoder.ReadFlag(code));
                continue;
            }
            // A binary run consumes its own length field and bytes from bits, then decoding
            // resumes in the same set with the next code.
            if (BarcodeDecoder.IsBinaryShift(this.currentSet, code))
            {
                stringBuilder.Append(BarcodeDecoder.ReadBinary(ref bits));
                continue;
            }
            // A switch code produces no output; ApplyLatch has already updated the set and mode
            // through the ref arguments.
            if (BarcodeDecoder.ApplyLatch(ref this.previousSet, ref this.currentSet, ref this.previousShift, ref this.currentShift, code))
            {
                continue;
            }
            // Example: input 11101 then 00010 latches SetA to SetC on value 29, then looks up 2 in
            // SetC and appends U+0001.
            string symbol = this.GetSymbol(this.currentSet, code);
            if (symbol != null)
            {
                stringBuilder.Append(symbol);
            }
            // Runs after every lookup, including one that found no entry, so a one-shot switch is
            // used up by exactly one looked-up code; flag and binary branches continue earlier and
            // do not use it up.
            if (this.currentShift == BarcodeDecoder.ShiftMode.Normal)
            {
                this.currentSet = this.previousSet;
                this.currentShift = this.previousShift;
            }
        }
    }

    /// <summary>
    /// Parses the code as an unsigned binary number and dispatches to the table of the given set,
    /// returning that table's symbol or null.
    /// </summary>
    private string GetSymbol(BarcodeDecoder.CodeSetId codeSet, string code)
    {
        // Convert.ToInt32 with base 2 throws FormatException if the string holds anything other
        // than '0' and '1'.
        int value = Convert.ToInt32(code, 2);
        switch (codeSet)
        {
            case BarcodeDecoder.CodeSetId.SetA:
                return this.setA.GetEntry(value);
            case BarcodeDecoder.CodeSetId.SetB:
                return this.setB.GetEntry(value);
            case BarcodeDecoder.CodeSetId.SetC:
                return this.setC.GetEntry(value);
            case BarcodeDecoder.CodeSetId.SetD:
                return this.setD.GetEntry(value);
            case BarcodeDecoder.CodeSetId.SetE:
                return this.setE.GetEntry(value);
            default:
                throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 13));
        }
    }

    /// <summary>
    /// Decides whether a code switches code set, based on the current set and the code's value.
    /// When it does, it saves the current set and mode into the previous pair, installs the new set
    /// with Normal for a one-shot switch or Shifted for a lasting one, and returns true. It returns
    /// false for ordinary symbol codes.
    /// </summary>
    private static bool ApplyLatch(ref BarcodeDecoder.CodeSetId previousSet, ref BarcodeDecoder.CodeSetId currentSet, ref BarcodeDecoder.ShiftMode previousShift, ref BarcodeDecoder.ShiftMode currentShift, string code)
    {
        int value = Convert.ToInt32(code, 2);
        switch (currentSet)
        {
            case BarcodeDecoder.CodeSetId.SetA:
                // In SetA, 0 shifts into SetD for one code; 28, 29 and 30 latch to SetB, SetC and
                // SetE.
                if (value == PunctuationShiftCode)
                {
                    previousSet = currentSet;
                    currentSet = BarcodeDecoder.CodeSetId.SetD;
                    previousShift = currentShift;
                    currentShift = BarcodeDecoder.ShiftMode.Normal;
                    return true;
                }
                switch (value)
                {
                    case LowerLatchCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetB;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Shifted;
                        return true;
                    case MixedLatchCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetC;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Shifted;
                        return true;
                    case DigitLatchCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetE;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Shifted;
                        return true;
                }
                return false;
            case BarcodeDecoder.CodeSetId.SetB:
                if (value == PunctuationShiftCode)
                {
                    previousSet = currentSet;
                    currentSet = BarcodeDecoder.CodeSetId.SetD;
                    previousShift = currentShift;
                    currentShift = BarcodeDecoder.ShiftMode.Normal;
                    return true;
                }
                switch (value)
                {
                    // Unlike SetA and SetC, value 28 here switches to SetA only for the next
                    // looked-up code.
                    case UpperShiftCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetA;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Normal;
                        return true;
                    case MixedLatchCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetC;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Shifted;
                        return true;
                    case DigitLatchCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetE;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Shifted;
                        return true;
                }
                return false;
            case BarcodeDecoder.CodeSetId.SetC:
                if (value == PunctuationShiftCode)
                {
                    previousSet = currentSet;
                    currentSet = BarcodeDecoder.CodeSetId.SetD;
                    previousShift = currentShift;
                    currentShift = BarcodeDecoder.ShiftMode.Normal;
                    return true;
                }
                switch (value)
                {
                    case LowerLatchCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetB;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Shifted;
                        return true;
                    case UpperLatchCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetA;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Shifted;
                        return true;
                    case PunctuationLatchCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetD;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Shifted;
                        return true;
                }
                return false;
            // SetD has a single switch; its value 0 is caught earlier as a flag, so only 31
            // changes set here.
            case BarcodeDecoder.CodeSetId.SetD:
                if (value != PunctuationUpperLatchCode)
                {
                    return false;
                }
                previousSet = currentSet;
                currentSet = BarcodeDecoder.CodeSetId.SetA;
                previousShift = currentShift;
                currentShift = BarcodeDecoder.ShiftMode.Shifted;
                return true;
            // Values here are 4-bit: 0 shifts to SetD for one code, 14 latches to SetA, 15 shifts
            // to SetA for one code.
            case BarcodeDecoder.CodeSetId.SetE:
                if (value == PunctuationShiftCode)
                {
                    previousSet = currentSet;
                    currentSet = BarcodeDecoder.CodeSetId.SetD;
                    previousShift = currentShift;
                    currentShift = BarcodeDecoder.ShiftMode.Normal;
                    return true;
                }
                switch (value)
                {
                    case DigitUpperLatchCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetA;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Shifted;
                        return true;
                    case DigitUpperShiftCode:
                        previousSet = currentSet;
                        currentSet = BarcodeDecoder.CodeSetId.SetA;
                        previousShift = currentShift;
                        currentShift = BarcodeDecoder.ShiftMode.Normal;
                        return true;
                }
                return false;
            default:
                throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 2));
        }
    }

    /// <summary>
    /// A code is a flag only when it is 0 while in SetD; in every other set it returns false.
    /// </summary>
    private static bool IsFlagCode(BarcodeDecoder.CodeSetId codeSet, string code)
    {
        int value = Convert.ToInt32(code, 2);
        if (codeSet == BarcodeDecoder.CodeSetId.SetD)
        {
            return value == FlagCode;
        }
        return false;
    }

    /// <summary>
    /// Value 0 yields the single character U+001D. Values 1 to 6 yield the digits 1 up to the
    /// value, left-padded with zeros to six characters; for example, 3 gives "123" and then
    /// "000123". Values above 6 throw ReaderException.
    /// </summary>
    private static string ReadFlag(string code)
    {
        int value = Convert.ToInt32(code, 2);
        if (value > 6)
        {
            throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 15));
        }
        if (value == FlagCode)
        {
            return '\u001D'.ToString();
        }
        string text = "";
        for (int i = 1; i <= value; i++)
        {
            text += i.ToString();
        }
        return text.PadLeft(6, '0');
    }

    /// <summary>
    /// True only for value 31 while in SetA, SetB or SetC; SetD and SetE return false before the
    /// code is parsed.
    /// </summary>
    private static bool IsBinaryShift(BarcodeDecoder.CodeSetId codeSet, string code)
    {
        if (codeSet != BarcodeDecoder.CodeSetId.SetA && codeSet != BarcodeDecoder.CodeSetId.SetB && codeSet != BarcodeDecoder.CodeSetId.SetC)
        {
            return false;
        }
        int value = Convert.ToInt32(code, 2);
        return value == BinaryShiftCode;
    }

    /// <summary>
    /// Reads a 5-bit byte count and, when it is zero, an 11-bit count plus 31. It then takes that
    /// many 8-bit groups and turns each into one character with code 0 to 255. For example, 00011
    /// followed by 24 bits gives three characters, and 00000 followed by 00000000001 asks for 32
    /// bytes, or 256 bits.
    /// </summary>
    private static string ReadBinary(ref string bits)
    {
        // Too few bits for the length field gives an empty string without consuming anything.
        if (bits.Length < CodeBits)
        {
            return "";
        }
        string part = BarcodeDecoder.Take(CodeBits, ref bits);
        int count = Convert.ToInt32(part, 2);
        // A 5-bit unsigned parse is never negative, so this branch runs only when the count field
        // is all zeros.
        if (count <= 0)
        {
            if (bits.Length < LongLengthBits)
            {
                return "";
            }
            part = BarcodeDecoder.Take(LongLengthBits, ref bits);
            count = Convert.ToInt32(part, 2) + 31;
        }
        string text = "";
        // If the payload is shorter than the count demands, an empty string is returned after the
        // length fields were already removed; the caller then decodes the remaining bits as
        // ordinary codes.
        if (bits.Length < count * ByteBits)
        {
            return "";
        }
        // Each byte is cast straight to char, so byte values map one-to-one onto code points
        // U+0000 to U+00FF.
        for (int i = 0; i < count; i++)
        {
            part = BarcodeDecoder.Take(ByteBits, ref bits);
            int value = Convert.ToInt32(part, 2);
            text += ((char)value).ToString();
        }
        return text;
    }

    /// <summary>
    /// Returns the first length characters and replaces bits with the rest. Callers check the
    /// length first, since Substring throws ArgumentOutOfRangeException when length exceeds
    /// bits.Length.
    /// </summary>
    private static string Take(int length, ref string bits)
    {
        string result = bits.Substring(0, length);
        bits = bits.Remove(0, length);
        return result;
    }

    /// <summary>
    /// 5 bits for SetA to SetD and 4 for SetE; any other enum value throws ReaderException.
    /// </summary>
    private static int GetCodeLength(BarcodeDecoder.CodeSetId codeSet)
    {
        switch (codeSet)
        {
            case BarcodeDecoder.CodeSetId.SetA:
            case BarcodeDecoder.CodeSetId.SetB:
            case BarcodeDecoder.CodeSetId.SetC:
            case BarcodeDecoder.CodeSetId.SetD:
                return CodeBits;
            case BarcodeDecoder.CodeSetId.SetE:
                return 4;
            default:
                throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 7));
        }
    }

    /// <summary>
    /// Entry point. It takes a string of '0' and '1' characters and returns the decoded text, or
    /// null for null input or input shorter than 5 bits.
    /// </summary>
    public static string Decode(string bits)
    {
        return new BarcodeDecoder().DecodeText(bits);
    }
}

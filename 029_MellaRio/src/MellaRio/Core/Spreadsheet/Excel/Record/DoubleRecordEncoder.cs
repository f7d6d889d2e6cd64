/*
 * Packs five optional numeric settings from a ChartElementFormat into a fixed 42-byte record
 * tagged 0x101F. The record holds five 8-byte doubles at offsets 0, 8, 16, 24 and 32, then a flag
 * byte at 40 and one more byte at 41. The constructor presets the low five flag bits, and
 * EncodeCellValue clears each bit only when it writes the matching double. When IsHidden holds,
 * the values are stored as base-10 logarithms, and RoundDown and RoundUp round the first two
 * outward to whole numbers.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Formula.PtgArray;
using MellaRio.Core.Spreadsheet.Formula.PtgAttr;
using MellaRio.Core.Spreadsheet.Formula;
using MellaRio.Core.Spreadsheet.Formula.PtgArea;

namespace MellaRio.Core.Spreadsheet.Excel.Record
{
    internal class DoubleRecordEncoder : PacketBase
    {
        #region Constructors

        /// <summary>
        /// Bits 0x01 to 0x10 of data[40] start set, one per double slot, while every slot stays
        /// zero until written.
        /// </summary>
        internal DoubleRecordEncoder()
        {
            this.Tag(0x101F);
            this.Size(42);
            data = new byte[42];
            data[40] = 0x1F;
            data[41] = 0x01;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Any failure is rethrown as a new Exception with the original as its inner exception,
        /// including a value that is neither a double nor a DateTime.
        /// </summary>
        internal void EncodeCellValue(ChartElementFormat ptg)
        {
            try
            {
                double minimum_value = 0;
                double maximum_value = 0;
                double major_value = 0;
                double minor_value = 0;
                double cross_value = 0;

                if (!ptg.IsAutomaticInternal())
                {
                    if (ptg.NumericValue() is double)
                    {
                        minimum_value = (double)ptg.NumericValue();
                    }
                    else
                    {
                        // A DateTime is stored as an OLE Automation date, a day count held in a
                        // double.
                        DateTime dt = (DateTime)ptg.NumericValue();
                        minimum_value = dt.ToOADate();
                    }

                    if (ptg.IsHidden())
                    {
                        // Flooring the exponent keeps the lower bound from rising: a minimum of 50
                        // gives 1.699, stored as 1.
                        minimum_value = Math.Log10(minimum_value);
                        minimum_value = RoundDown(minimum_value);
                    }

                    var bits = BitConverter.GetBytes(minimum_value);
                    System.Array.Copy(bits, data, 8);
                    data[40] &= 0xFE;
                }

                if (!ptg.HasAlternate2())
                {
                    if (ptg.AlternateValue() is double)
                    {
                        maximum_value = (double)ptg.AlternateValue();
                    }
                    else
                    {
                        DateTime dt = (DateTime)ptg.AlternateValue();
                        maximum_value = dt.ToOADate();
                    }

                    if (ptg.IsHidden())
                    {
                        maximum_value = Math.Log10(maximum_value);
                        // Ceiling the exponent keeps the upper bound from falling: a maximum of
                        // 500 gives 2.699, stored as 3.
                        maximum_value = RoundUp(maximum_value);
                    }

                    var bits = BitConverter.GetBytes(maximum_value);
                    System.Array.Copy(bits, 0, data, 8, 8);
                    data[40] &= 0xFD;
                }

                if (!ptg.IsDefaultInternal())
                {
                    major_value = ptg.Width();
                    if (ptg.IsHidden())
                    {
                        major_value = Math.Log10(major_value);
                    }

                    var bits = BitConverter.GetBytes(major_value);
                    System.Array.Copy(bits, 0, data, 16, 8);
                    data[40] &= 0xFB;
                }

                if (!ptg.IsAutoSizeInternal())
                {
                    minor_value = ptg.MinimumSize();
                    if (ptg.IsHidden())
                    {
                        minor_value = Math.Log10(minor_value);
                    }

                    var bits = BitConverter.GetBytes(minor_value);
                    System.Array.Copy(bits, 0, data, 24, 8);
                    data[40] &= 0xF7;
                }

                // Only Custom fills the fifth slot; Maximum leaves it zero with its 0x10 bit still
                // set and adds 0x80 instead.
                if (ptg.ValueMode2() == ValueKind5.Custom)
                {
                    cross_value = ptg.Scale();
                    if (ptg.IsHidden())
                    {
                        cross_value = Math.Log10(cross_value);
                    }

                    var bits = BitConverter.GetBytes(cross_value);
                    System.Array.Copy(bits, 0, data, 32, 8);
                    data[40] &= 0xEF;
                }
                else if (ptg.ValueMode2() == ValueKind5.Maximum)
                {
                    data[40] |= 0x80;
                }

                // These two bits are set whichever values were written above.
                if (ptg.IsHidden())
                {
                    data[40] |= 0x20;
                }

                if (ptg.IsLocked())
                {
                    data[40] |= 0x40;
                }
            }
            catch (Exception _exception)
            {
                Exception _exception1 = new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), _exception);
                throw _exception1;
            }
        }

        /// <summary>
        /// Ceiling built on an int cast. For a negative input, truncating the magnitude and
        /// negating already rounds upward, so -2.3 gives -2. For a positive input, any fractional
        /// part adds one, so 2.3 gives 3.
        /// </summary>
        private double RoundUp(double d)
        {
            bool positive = true;
            if (d < 0)
            {
                positive = false;
            }
            d = Math.Abs(d);

            if (!positive)
            {
                double truncated = (int)Math.Floor(d);
                return -truncated;
            }

            double result = (int)Math.Floor(d);
            if (result != d)
            {
                result++;
            }
            return result;
        }

        /// <summary>
        /// Floor that mirrors RoundUp. Positives truncate, so 2.7 gives 2. Negatives round the
        /// magnitude up before negating, so -2.3 gives -3.
        /// </summary>
        private static double RoundDown(double d)
        {
            bool positive = true;
            if (d < 0)
            {
                positive = false;
            }
            d = Math.Abs(d);

            if (positive)
            {
                return (int)Math.Floor(d);
            }

            double result = (int)Math.Floor(d);
            if (result != d)
            {
                result++;
            }
            return -result;
        }
        #endregion
    }
}

/*
 * Measures text against fonts taken from the workbook's default font format and from each cell
 * format. The measure of a string becomes either a count of fill characters or a value scaled to
 * the current format. The constructor fills two parallel arrays, one font key and one measure per
 * format, with index 0 always the default entry. Formats whose font is missing or matches the
 * default reuse the default key. SetCurrentIndex picks which entry FindIndex, ComputeCount and
 * ComputeValue use, and SetScale replaces the target.
 */
using System;

    internal partial class SeriesCalculator : Formula3
    {
        internal SeriesCalculator(Workbook3 workbook, bool useFontUnits)
        {
            FontFormat NumberFormat = workbook.StyleSheet().amhc();
            FontCacheKey General = new FontCacheKey(NumberFormat.FontName(), NumberFormat.FontSizePoints(), NumberFormat.Style(), true, null);

            // numberConstraint is the default key's measure, and every other entry is expressed
            // against it.
            double numberConstraint = __n5feceb66ffc86f38d952786c(General);

            CellRecordCollection cellformats = workbook.acym().rff();


            // Both arrays get one entry per cell format, so the collection needs at least one
            // entry or the index-0 assignment below throws.
            seriesPoints = new FontCacheKey[cellformats.Count];
            seriesValues = new double[seriesPoints.Length];
            seriesPoints[0] = General;

            // In font units each entry holds its raw measure and baseValue is 1; otherwise entries
            // are ratios to the default and baseValue holds the default measure. For a default
            // measure of 7, scale times baseValue is 84 in both modes.
            if (useFontUnits)
            {
                seriesValues[0] = numberConstraint;
                baseValue = 1;
                scale = 12 * numberConstraint;
            }
            else
            {
                seriesValues[0] = 1.0;
                baseValue = numberConstraint;
                scale = 12.0;
            }

            for (int iloop1 = 1; iloop1 < seriesValues.Length; iloop1++)
            {
                var currentCellFormat = cellformats[iloop1];
                NumberFormat = currentCellFormat.amhb();
                if (NumberFormat == null)
                {
                    seriesPoints[iloop1] = General;
                    if (useFontUnits)
                    {
                        seriesValues[iloop1] = numberConstraint;
                    }
                    else
                    {
                        seriesValues[iloop1] = 1.0;
                    }
                }
                else
                {
                    if (General.Matches(NumberFormat.FontName(), NumberFormat.FontSizePoints(), NumberFormat.Style()))
                    {
                        seriesPoints[iloop1] = General;
                        if (useFontUnits)
                        {
                            seriesValues[iloop1] = numberConstraint;
                        }
                        else
                        {
                            seriesValues[iloop1] = 1.0;
                        }
                    }
                    else
                    {
                        seriesPoints[iloop1] = new FontCacheKey(NumberFormat.FontName(), NumberFormat.FontSizePoints(), NumberFormat.Style(), false, General);
                        if (useFontUnits)
                        {
                            seriesValues[iloop1] = __n5feceb66ffc86f38d952786c(seriesPoints[iloop1]);
                        }
                        else
                        {
                            // A format measuring 10.5 against a default of 7 gets 1.5 here.
                            seriesValues[iloop1] = __n5feceb66ffc86f38d952786c(seriesPoints[iloop1]) / numberConstraint;
                        }
                    }
                }
            }
        }

        public int FindIndex(string text)
        {
            return seriesPoints[currentIndex].MeasureText(text);
        }

        public int ComputeCount(string text, char fillChar)
        {
            // Unless SetScale has changed scale, the target is twelve default measures in either
            // mode.
            double target = scale * baseValue;
            double num;

            if (text == null)
            {
                num = 0;
            }
            else if (text.Equals(""))
            {
                num = 0;
            }
            else
            {
                num = seriesPoints[currentIndex].MeasureText(text);
            }

            // Subtracts the text's measure and divides by one fill character, truncating toward
            // zero; a target of 84, text measuring 30 and a fill character of 6 give 9.
            return (int)((target - num) / seriesPoints[currentIndex].MeasureChar(fillChar));
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetCurrentIndex(int index)
        {
            // Out-of-range indexes fall back to the default entry rather than throwing.
            if (index <= -1 || index >= seriesPoints.Length)
            {
                currentIndex = 0;
                return;
            }

            currentIndex = index;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetScale(double value)
        {
            scale = value;
        }
        protected override int ComputeValue(string text)
        {
            double num;

            if (text == null)
            {
                num = 0.0;
            }
            else if (text.Equals(""))
            {
                num = 0.0;
            }
            else
            {
                num = seriesPoints[currentIndex].MeasureText(text) / baseValue;
            }

            // Without font units, for a default measure of 7, text measuring 21 and a format ratio
            // of 1.5: 21 / 7 = 3, 12 - 3 = 9, and 9 / 1.5 = 6.
            return (int)((scale - num) / seriesValues[currentIndex]);
        }
    }

/*
 * Defines the Code128Barcode symbology. The private constructor fills the static Patterns
 * collection from a seven-row int table and passes its first row to Initialize. It then installs
 * fixed start and stop patterns and ten data patterns. GetInstance creates the object lazily on
 * its first call, and that is when Patterns is rebuilt. The other overrides return fixed numbers.
 * EncodeCharacter treats two characters apart and sends every other character to a default.
 */
using System.Collections.Generic;

namespace GaldeVik
{
    internal partial class Code128Barcode : BarcodeSymbologyBase
    {
        /// <summary>
        /// Returns the cached Instance and constructs it only while the field is still null, so
        /// later calls get the same object.
        /// </summary>
        internal static Code128Barcode GetInstance()
        {
            if (Instance == null)
            {
                Instance = new Code128Barcode();
            }
            return Instance;
        }

        /// <summary>
        /// Returns the static Patterns collection, which holds data only after the constructor has
        /// run at least once.
        /// </summary>
        internal override BarCollection GetPatternSets()
        {
            return Patterns;
        }

        private Code128Barcode()
        {
            // Seven rows, one for each BarPattern in Patterns. Rows 3 and 5 are null in the
            // initializer and are set right after it, before the copy loop reads them.
            int[][] array = new int[][]
			{
				new int[]
				{
					13, 
					8, 
					4, 
					4, 
					1, 
					1, 
					1, 
					1
				}, 
				new int[]
				{
					-1098453424, 
					-1096487116, 
					-1096421581, 
					-325885205, 
					-323918897, 
					-323853362, 
					1173539136, 
					1173604671, 
					1181433307, 
					1181498842
				}, 
				new int[]
				{
					57, 
					51, 
					49, 
					56, 
					50, 
					48, 
					54, 
					52, 
					55, 
					53
				}, 
				null, 
				new int[]
				{
					128
				}, 
				null, 
				new int[]
				{
					129
				}
			};
            array[3] = new int[]
			{
				-839272498
			};
            array[5] = new int[]
			{
				-1337219772
			};
            int[][] array2 = array;
            Code128Barcode.Patterns = new BarCollection();
            // Copies row i into the i-th new BarPattern. The bound 7 must match the number of rows
            // in array2, or GetItem and the array index go out of range.
            for (int i = 0; i < 7; i++)
            {
                Code128Barcode.Patterns.Add(new BarPattern());
                Code128Barcode.Patterns.GetItem(i).AddRange(array2[i]);
            }
            // Row 0 of the table goes to Initialize with the three float arguments. Each pattern
            // list below is cleared before it is filled, so entries already present are replaced.
            this.Initialize(Code128Barcode.Patterns.GetItem(0), 6f, 1.8f, 3.2f);
            this.StartPatterns().Clear();
            this.StartPatterns().Add(new BarPattern(new int[]
			{
				2, 
				1
			}));
            this.StopPatterns().Clear();
            this.StopPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				1
			}));
            // Ten data patterns of eight widths each. Pattern n writes n as four binary digits,
            // most significant first, with 0 as 1,2 and 1 as 2,1. For example, n = 5 = 0101 gives
            // 1,2,2,1,1,2,2,1. Every pattern sums to 12.
            this.DataPatterns().Clear();
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				1, 
				2, 
				1, 
				2, 
				1, 
				2
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				1, 
				2, 
				1, 
				2, 
				2, 
				1
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				1, 
				2, 
				2, 
				1, 
				1, 
				2
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				1, 
				2, 
				2, 
				1, 
				2, 
				1
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				2, 
				1, 
				1, 
				2, 
				1, 
				2
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				2, 
				1, 
				1, 
				2, 
				2, 
				1
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				2, 
				1, 
				2, 
				1, 
				1, 
				2
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				2, 
				1, 
				2, 
				1, 
				2, 
				1
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				2, 
				1, 
				1, 
				2, 
				1, 
				2, 
				1, 
				2
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				2, 
				1, 
				1, 
				2, 
				1, 
				2, 
				2, 
				1
			}));
        }

        /// <summary>
        /// The layout constants are module width 2, guard length 3, check digit count 8 and start
        /// value 0. Each is a plain constant with no dependence on input.
        /// </summary>
        internal override int GetModuleWidth()
        {
            return 2;
        }

        internal override int GetGuardLength()
        {
            return 3;
        }

        internal override int GetCheckDigitCount()
        {
            return 8;
        }

        internal override Placement GetSymbology()
        {
            return Placement.Code128;
        }

        internal override int GetStartValue()
        {
            return 0;
        }

        internal override int EncodeCharacter(char A_0)
        {
            if (A_0 == '\u0080')
            {
                return 2;
            }
            if (A_0 == '\u0081')
            {
                return 3;
            }
            return this.GetDefaultCharacterWidth();
        }

        /// <summary>
        /// Bar count 3 and space count 2 are fixed for every character.
        /// </summary>
        internal override int GetBarCount()
        {
            return 3;
        }

        internal override int GetSpaceCount()
        {
            return 2;
        }
    }
}

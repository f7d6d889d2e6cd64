/*
 * Defines the Code39Barcode symbology. Code11Barcode and MsiBarcode derive from it, so building
 * either one runs a Code39Barcode constructor. The constructor fills the static Patterns
 * collection from a seven-row int table and passes row 0 to Initialize. It then clears and refills
 * the right, start, separator, stop, left and data pattern lists in that order. GetInstance
 * creates the object lazily on its first call. The remaining overrides return fixed numbers, with
 * -1 for both length limits, and EncodeCharacter singles out two characters.
 */
using System.Collections.Generic;

namespace GaldeVik
{
    internal partial class Code39Barcode : BarcodeSymbologyBase
    {
        /// <summary>
        /// Returns the cached Instance and constructs it only while the field is still null.
        /// Repeated calls therefore run the constructor once.
        /// </summary>
        internal static Code39Barcode GetInstance()
        {
            if (Instance == null)
            {
                Instance = new Code39Barcode();
            }
            return Instance;
        }

        /// <summary>
        /// Patterns is static and is reassigned on every constructor run, including one started by
        /// a derived class. The collection returned here can therefore be replaced when a
        /// Code11Barcode or MsiBarcode is built.
        /// </summary>
        internal override BarCollection GetPatternSets()
        {
            return Patterns;
        }

        /// <summary>
        /// Protected internal, so the derived Code11Barcode and MsiBarcode can chain to this
        /// constructor.
        /// </summary>
        protected internal Code39Barcode()
        {
            // The count of 9 is passed to every CreatePattern call below. It equals the width sum
            // of each data pattern: two 3s and three 1s give 3+3+1+1+1 = 9.
            int count = 9;
            int[][] array = new int[][]
			{
				new int[]
				{
					17, 
					10, 
					4, 
					4, 
					0, 
					0, 
					1, 
					1
				}, 
				new int[]
				{
					-2127993365, 
					-2127993337, 
					-2127985777, 
					-2081820337, 
					-2081812749, 
					-2081812721, 
					-2071072433, 
					-2071064845, 
					-2071064817, 
					-2062981653, 
					-2062981625, 
					-2062974065, 
					-2001997489, 
					-2001989901, 
					-2001989873, 
					-1996003861, 
					-1996003833, 
					-1995996273, 
					-1994168853, 
					-1994168825, 
					-1994161265, 
					-1226585253, 
					-1226577665, 
					-1226577637, 
					-1215837349, 
					-1215829761, 
					-1215829733, 
					-1146762405, 
					-1146754817, 
					-1146754789, 
					-1081750693, 
					-1081743105, 
					-1081743077, 
					-1014772901, 
					-1014765313, 
					-1014765285, 
					-1012937893, 
					-1012930305, 
					-1012930277, 
					-641732273, 
					-641724685, 
					-641724657, 
					-630984369, 
					-630976781, 
					-630976753, 
					-561909425, 
					-561901837, 
					-561901809, 
					-496897713, 
					-496890125, 
					-496890097, 
					-453812809, 
					-429919921, 
					-429912333, 
					-429912305, 
					-428084913, 
					-428077325, 
					-428077297, 
					62217655, 
					72965559, 
					131032555, 
					131032583, 
					131040143, 
					142040503, 
					647063019, 
					647063047, 
					647070607, 
					657810923, 
					657810951, 
					657818511, 
					726885867, 
					726885895, 
					726893455, 
					1112263515, 
					1112271103, 
					1112271131, 
					1502305719, 
					1513053623, 
					1582128567, 
					1628293979, 
					1628301567, 
					1628301595, 
					1639041883, 
					1639049471, 
					1639049499, 
					1647140279, 
					1697116495, 
					1697124083, 
					1697124111, 
					1708116827, 
					1708124415, 
					1708124443, 
					1714118071, 
					1715953079, 
					2087151083, 
					2087151111, 
					2087158671, 
					2097898987, 
					2097899015, 
					2097906575
				}, 
				new int[]
				{
					13, 
					53, 
					43, 
					87, 
					7, 
					77, 
					80, 
					0, 
					70, 
					14, 
					54, 
					44, 
					88, 
					8, 
					78, 
					15, 
					55, 
					45, 
					11, 
					51, 
					41, 
					32, 
					62, 
					22, 
					36, 
					66, 
					26, 
					33, 
					63, 
					23, 
					34, 
					64, 
					24, 
					35, 
					65, 
					25, 
					31, 
					61, 
					21, 
					82, 
					2, 
					72, 
					86, 
					6, 
					76, 
					83, 
					3, 
					73, 
					84, 
					4, 
					74, 
					99, 
					85, 
					5, 
					75, 
					81, 
					1, 
					71, 
					97, 
					90, 
					19, 
					59, 
					49, 
					98, 
					17, 
					57, 
					47, 
					10, 
					50, 
					40, 
					18, 
					58, 
					48, 
					39, 
					69, 
					29, 
					92, 
					96, 
					93, 
					37, 
					67, 
					27, 
					30, 
					60, 
					20, 
					94, 
					89, 
					9, 
					79, 
					38, 
					68, 
					28, 
					95, 
					91, 
					12, 
					52, 
					42, 
					16, 
					56, 
					46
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
				1205314884
			};
            array[5] = new int[]
			{
				-1337154237
			};
            int[][] array2 = array;
            Code39Barcode.Patterns = new BarCollection();
            // Copies each of the seven rows into its own BarPattern. Index i in Patterns matches
            // row i of array2, so reordering the table moves every entry.
            for (int i = 0; i < 7; i++)
            {
                Code39Barcode.Patterns.Add(new BarPattern());
                Code39Barcode.Patterns.GetItem(i).AddRange(array2[i]);
            }
            // Row 0 drives Initialize together with the three float arguments. Every list touched
            // afterwards is cleared first, so only the patterns added below remain in it.
            this.Initialize(Code39Barcode.Patterns.GetItem(0), 6f, 1.8f, 3.2f);
            this.RightPatterns().Clear();
            // The right list, the separator list and all ten left entries come from CreatePattern
            // with identical arguments.
            this.RightPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.StartPatterns().Clear();
            this.StartPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				1, 
				1
			}));
            this.SeparatorPatterns().Clear();
            this.SeparatorPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.StopPatterns().Clear();
            // The stop pattern 3,1,1 differs from the start pattern 1,1,1,1 in length and in width
            // sum (5 against 4).
            this.StopPatterns().Add(new BarPattern(new int[]
			{
				3, 
				1, 
				1
			}));
            // Ten left entries are added, so the left list is as long as the ten-entry data list
            // below.
            this.LeftPatterns().Clear();
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            this.LeftPatterns().Add(GaldeVik.Forms.BarCodeControl.CreatePattern("", count));
            // Ten five-element patterns, each with exactly two 3s among 1s. Together they are the
            // ten distinct ways to place two 3s in five positions. For example, entry 0 =
            // 1,1,3,3,1 puts them at positions 2 and 3, and entry 7 = 1,1,1,3,3 puts them at
            // positions 3 and 4.
            this.DataPatterns().Clear();
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				3, 
				3, 
				1
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				3, 
				1, 
				1, 
				1, 
				3
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				3, 
				1, 
				1, 
				3
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				3, 
				3, 
				1, 
				1, 
				1
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				3, 
				1, 
				3
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				3, 
				1, 
				3, 
				1, 
				1
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				3, 
				3, 
				1, 
				1
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				1, 
				3, 
				3
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				3, 
				1, 
				1, 
				3, 
				1
			}));
            this.DataPatterns().Add(new BarPattern(new int[]
			{
				1, 
				3, 
				1, 
				3, 
				1
			}));
        }

        /// <summary>
        /// The fixed layout values are module width 4, guard length 3, check digit count 5 and
        /// start value 0. Code11Barcode and MsiBarcode inherit these unless they override them.
        /// </summary>
        internal override int GetModuleWidth()
        {
            return 4;
        }

        internal override int GetGuardLength()
        {
            return 3;
        }

        internal override int GetCheckDigitCount()
        {
            return 5;
        }

        /// <summary>
        /// Both length limits return -1, unlike the positive limits of 4 and 7 in the EAN classes.
        /// </summary>
        internal override int GetMaxLength()
        {
            return -1;
        }

        internal override int GetMinLength()
        {
            return -1;
        }

        internal override Placement GetSymbology()
        {
            return Placement.Code39;
        }

        internal override int GetStartValue()
        {
            return 0;
        }

        internal override int EncodeCharacter(char A_0)
        {
            if (A_0 == '\u0080')
            {
                return 4;
            }
            if (A_0 == '\u0081')
            {
                return 3;
            }
            return 10;
        }

        /// <summary>
        /// Bar count 3 and space count 4, fixed for every character.
        /// </summary>
        internal override int GetBarCount()
        {
            return 3;
        }

        internal override int GetSpaceCount()
        {
            return 4;
        }
    }
}

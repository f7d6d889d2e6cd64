/*
 * Defines the Ean13Barcode symbology, which Ean8Barcode derives from. The constructor passes a
 * fixed eight-value array and three floats to the BarcodeBase constructor. It then replaces the
 * start, center and stop guards and fills twenty left and ten right four-element patterns. All
 * thirty are appended to DataPatterns, left ones first, without clearing that list beforehand. The
 * remaining overrides return fixed constants, and GetInstance creates the object lazily on its
 * first call.
 */
namespace GaldeVik
{
    internal partial class Ean13Barcode : BarcodeBase
    {
        /// <summary>
        /// Returns the cached Instance and builds it only while the field is null, so the
        /// constructor runs once for repeated calls.
        /// </summary>
        internal static Ean13Barcode GetInstance()
        {
            if (Instance == null)
            {
                Instance = new Ean13Barcode();
            }
            return Instance;
        }

        /// <summary>
        /// The array and the three floats go straight to the BarcodeBase constructor, which runs
        /// before any list below is touched.
        /// </summary>
        protected internal Ean13Barcode()
            : base(new int[]
			{
				59, 
				4, 
				1, 
				3, 
				3, 
				3, 
				3, 
				3
			}, 4f, 1.7f, 5.2f)
        {
            // Each guard list is cleared before its single pattern is added, so any entry the base
            // constructor placed there is dropped.
            this.StartPatterns().Clear();
            this.StartPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				1
			}));
            this.CenterPatterns().Clear();
            this.CenterPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				1, 
				1, 
				1
			}));
            this.StopPatterns().Clear();
            this.StopPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				1
			}));
            // Every left and right pattern has four widths summing to 7. Entries 10 to 19 are
            // entries 0 to 9 in reverse order. For example, entry 0 = 3,2,1,1 and entry 10 =
            // 1,1,2,3.
            this.LeftPatterns().Clear();
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				3, 
				2, 
				1, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				2, 
				2, 
				2, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				2, 
				1, 
				2, 
				2
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				4, 
				1, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				3, 
				2
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				3, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				1, 
				4
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				3, 
				1, 
				2
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				1, 
				3
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				3, 
				1, 
				1, 
				2
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				2, 
				3
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				2, 
				2
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				2, 
				2, 
				1, 
				2
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				4, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				2, 
				3, 
				1, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				1, 
				3, 
				2, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				4, 
				1, 
				1, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				2, 
				1, 
				3, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				3, 
				1, 
				2, 
				1
			}));
            this.LeftPatterns().Add(new BarPattern(new int[]
			{
				2, 
				1, 
				1, 
				3
			}));
            // The ten right patterns repeat left entries 0 to 9 width for width.
            this.RightPatterns().Clear();
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				3, 
				2, 
				1, 
				1
			}));
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				2, 
				2, 
				2, 
				1
			}));
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				2, 
				1, 
				2, 
				2
			}));
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				1, 
				4, 
				1, 
				1
			}));
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				3, 
				2
			}));
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				3, 
				1
			}));
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				1, 
				1, 
				1, 
				4
			}));
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				1, 
				3, 
				1, 
				2
			}));
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				1, 
				2, 
				1, 
				3
			}));
            this.RightPatterns().Add(new BarPattern(new int[]
			{
				3, 
				1, 
				1, 
				2
			}));
            // DataPatterns is not cleared first, so these thirty entries follow whatever it
            // already held. Left entries go in before right ones, so the twenty left patterns take
            // the lower positions and the ten right patterns follow them.
            foreach (BarPattern current2 in this.LeftPatterns())
            {
                this.DataPatterns().Add(current2);
            }
            foreach (BarPattern current in this.RightPatterns())
            {
                this.DataPatterns().Add(current);
            }
        }

        /// <summary>
        /// The constants are module width 3, quiet zone 5, guard length 3, check digit count 4 and
        /// lengths from 4 to 7. Ean8Barcode overrides each of these with the same value.
        /// </summary>
        internal override int GetModuleWidth()
        {
            return 3;
        }

        internal override int GetQuietZone()
        {
            return 5;
        }

        internal override int GetGuardLength()
        {
            return 3;
        }

        internal override int GetCheckDigitCount()
        {
            return 4;
        }

        internal override int GetMaxLength()
        {
            return 7;
        }

        internal override int GetMinLength()
        {
            return 4;
        }

        internal override Placement GetSymbology()
        {
            return Placement.Ean13;
        }
    }
}

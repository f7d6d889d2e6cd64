/*
 * Maps a width-height size to a string key by scanning a fixed table of size pairs and returning
 * the key of the first pair that falls within a shared tolerance of the query. The static
 * constructor fills the table and the tolerance once, before GetPaperName is first used, and
 * nothing changes them afterwards. GetPaperName walks the entries and passes each stored size, the
 * query, the orientation flag and the tolerance to DataUtilities.SizesApproximatelyEqual. When no
 * entry is accepted, it returns a separate string instead.
 */
using System.Drawing;
using LanvoDex.Actions;

internal class PaperSizes
{
	/// <summary>
	/// Keys are strings built by PdfNamedAction.b, and values are boxed SizeF width-height pairs.
	/// The key is cast back to string on return, so any non-string key would throw
	/// InvalidCastException there. Hashtable enumerates in bucket order, not insertion order, so
	/// the order of the Add calls below does not set the search order.
	/// </summary>
	private static readonly System.Collections.Hashtable sizes;

	/// <summary>
	/// One match distance is shared by every lookup. It is fixed at two centimetres, converted
	/// through UnitConverter.CentimetersToPoints, so the table sizes are read in whatever unit that
	/// converter returns.
	/// </summary>
	private static readonly double tolerance;

	/// <summary>
	/// Runs once, before the first static access to PaperSizes, so both readonly fields are fully
	/// set before any lookup can read them.
	/// </summary>
	static PaperSizes()
	{
		// Every key below is built with this same second argument.
		int value = 2;
		sizes = new System.Collections.Hashtable();
		tolerance = UnitConverter.CentimetersToPoints(2.0);
		// Hashtable.Add throws ArgumentException when the key is already present. Every key
		// produced here must therefore differ from all earlier ones, or type initialization fails
		// and every later use of PaperSizes throws TypeInitializationException.
		sizes.Add(PdfNamedAction.b("", value), new SizeF(841.85f, 1190.55f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(595.25f, 841.85f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(419.5f, 595.25f));
		// This entry and the later 708.66 x 1000.63 entry differ only by hundredths, as do the
		// 311.8 x 623.6 and 311.81 x 623.62 pairs. A query such as 709 x 1001 is as near to one as
		// to the other, so which key comes back depends on Hashtable enumeration order rather than
		// on listing order.
		sizes.Add(PdfNamedAction.b("", value), new SizeF(708.65f, 1000.6f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(498.85f, 708.65f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(311.8f, 623.6f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(522f, 756f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(576f, 936f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(792f, 1224f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(612f, 1008f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(612f, 792f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(720f, 1008f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(576f, 720f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(396f, 612f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(311.81f, 623.62f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(493.23f, 666.14f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(87.87f, 124.72f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(124.72f, 175.75f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(175.75f, 249.45f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(73.7f, 104.88f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(104.88f, 147.4f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(249.45f, 354.33f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(2004.09f, 2834.65f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(2834.65f, 4008.19f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1000.63f, 1417.32f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1417.32f, 2004.09f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(297.64f, 419.53f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1683.78f, 2383.94f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(2383.94f, 3370.39f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1190.55f, 1683.78f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(667.56f, 913.61f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(229.61f, 323.15f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(323.15f, 459.21f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(147.4f, 209.76f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(209.76f, 297.64f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(569.76f, 782.36f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(708.66f, 1000.63f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(912.76f, 1261.42f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(323.15f, 649.13f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(907.09f, 1275.59f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(79.37f, 113.39f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(113.39f, 161.57f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(161.57f, 229.61f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(459.21f, 649.13f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(649.13f, 918.43f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1836.85f, 2599.37f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(2599.37f, 3676.54f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(918.43f, 1298.27f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1298.27f, 1836.85f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(360f, 828f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(864.57f, 1380.47f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(684f, 864f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1584f, 2448f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(342f, 792f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(288f, 432f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(288f, 576f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(279f, 504f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(720f, 792f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(261f, 468f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(609.45f, 779.53f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(297f, 684f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(324f, 747f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1224f, 1584f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(648f, 792f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(720f, 864f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(612f, 864f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1728f, 2592f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(643.46f, 1009.13f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(648f, 864f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(279f, 639f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(841.68f, 1296f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(612f, 913.68f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1008f, 1224f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(360f, 504f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(864f, 1296f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1296f, 1728f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(612f, 936f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(2592f, 3456f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(2448f, 3168f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(289.13f, 498.9f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(453.54f, 651.97f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(340.16f, 875.91f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(340.16f, 651.97f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(311.81f, 589.61f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(289.13f, 467.72f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(413.86f, 609.45f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(274.96f, 428.03f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(274.96f, 428.03f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(354.33f, 498.9f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(252.28f, 360f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(277.8f, 419.53f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(283.46f, 419.53f));
		// Most entries put the smaller side first, but this one lists the larger value as width.
		// With ignoreOrientation false, whether a query given the other way round still matches it
		// is decided entirely by SizesApproximatelyEqual.
		sizes.Add(PdfNamedAction.b("", value), new SizeF(566.93f, 419.53f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(340.16f, 498.9f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(566.93f, 839.06f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(360f, 504.57f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(297.64f, 666.14f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(680.31f, 941.1f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(255.12f, 581.1f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(612.28f, 785.2f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(340.16f, 666.14f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(277.8f, 538.58f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(90.71f, 127.56f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(181.42f, 257.95f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(127.56f, 181.42f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1459.84f, 2063.62f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(1031.81f, 1459.84f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(2919.69f, 4127.24f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(2063.62f, 2919.69f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(362.83f, 515.91f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(257.95f, 362.83f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(728.5f, 1031.81f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(515.91f, 728.5f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(155.91f, 257.95f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(595.28f, 935.43f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(153.07f, 243.78f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(623.62f, 623.62f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(932.6f, 1369.13f));
		sizes.Add(PdfNamedAction.b("", value), new SizeF(311.81f, 651.97f));
	}

	/// <summary>
	/// Returns the key of the first enumerated entry that SizesApproximatelyEqual accepts for size,
	/// passing ignoreOrientation and the shared tolerance straight through. The scan is linear over
	/// the table and stops at the first accepted entry. A query close to several entries therefore
	/// gets just one key, chosen by enumeration order, and repeated calls with the same input
	/// return the same key as long as the table is unchanged.
	/// </summary>
	internal static string GetPaperName(SizeF size, bool ignoreOrientation)
	{
		foreach (System.Collections.DictionaryEntry dictionaryEntry in sizes)
		{
			// Every value was stored as a SizeF in the constructor, so this unboxing cast holds
			// for each entry.
			SizeF paperSize = (SizeF)dictionaryEntry.Value;
			if (DataUtilities.SizesApproximatelyEqual(paperSize, size, ignoreOrientation, tolerance))
			{
				return (string)dictionaryEntry.Key;
			}
		}
		// Reached only when no entry is accepted. The fallback key comes from the same builder
		// with a different second argument, so a caller that needs to tell a miss from a match
		// must compare against that value.
		return PdfNamedAction.b("", 16);
	}
}

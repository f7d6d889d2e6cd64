/*
 * Exposes named-color pens as static properties of the partial PdfPens class, one for each
 * System.Drawing.KnownColor from MidnightBlue through PaleVioletRed. Every getter follows the same
 * path. It locks the shared penCache object, looks up the color by its KnownColor key, and returns
 * the entry when it is a PdfPen. If the key is absent or the stored value is not a PdfPen, it
 * falls back to GetPen for that color. Because all these getters lock the same penCache instance,
 * reads from different threads run one at a time.
 */
namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represents all the standard <see cref="PdfPen"/> object.
	/// </summary>
	public sealed partial class PdfPens
	{
		/// <summary>
		/// Gets midnight blue.
		/// </summary>
		/// <value>Midnight blue.</value>
		public static PdfPen MidnightBlue
		{
			// The lookup runs again on every read, because the property keeps no backing field of
			// its own.
			get
			{
				// Locking penCache keeps the ContainsKey check and the indexer read together, so
				// no other getter here that locks the same object can change the cache between the
				// two lookups.
				lock (penCache)
				{
					// Starting from null lets a single check below cover both a missing key and an
					// entry of the wrong type.
					PdfPen pen = null;
					// Testing ContainsKey first means the indexer is only read for a key that is
					// present.
					if (penCache.ContainsKey(System.Drawing.KnownColor.MidnightBlue))
						pen = penCache[System.Drawing.KnownColor.MidnightBlue] as PdfPen;
					// The as cast gives null for a stored value that is not a PdfPen, so such an
					// entry is treated like an absent key and GetPen supplies the pen instead.
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.MidnightBlue);
					// The return happens inside the lock, so a GetPen call made above also runs
					// while penCache is held.
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets mint cream.
		/// </summary>
		/// <value>Mint cream.</value>
		public static PdfPen MintCream
		{
			get
			{
				// This is the same lock object as every other color getter, so a slow GetPen call
				// for one color delays lookups for all the others.
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.MintCream))
						pen = penCache[System.Drawing.KnownColor.MintCream] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.MintCream);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets misty rose.
		/// </summary>
		/// <value>Misty rose.</value>
		public static PdfPen MistyRose
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.MistyRose))
						pen = penCache[System.Drawing.KnownColor.MistyRose] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.MistyRose);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets moccasin.
		/// </summary>
		/// <value>Moccasin.</value>
		public static PdfPen Moccasin
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					// The key is the KnownColor enum value rather than a Color, so only an entry
					// stored under this named color is found here.
					if (penCache.ContainsKey(System.Drawing.KnownColor.Moccasin))
						pen = penCache[System.Drawing.KnownColor.Moccasin] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.Moccasin);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets navajo white.
		/// </summary>
		/// <value>Navajo white.</value>
		public static PdfPen NavajoWhite
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.NavajoWhite))
						pen = penCache[System.Drawing.KnownColor.NavajoWhite] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.NavajoWhite);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets navy.
		/// </summary>
		/// <value>Navy.</value>
		public static PdfPen Navy
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					// For example, if penCache holds a PdfPen under KnownColor.Navy, that object
					// is returned and GetPen is not called. If nothing is stored under Navy,
					// GetPen(KnownColor.Navy) produces the result.
					if (penCache.ContainsKey(System.Drawing.KnownColor.Navy))
						pen = penCache[System.Drawing.KnownColor.Navy] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.Navy);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets old lace.
		/// </summary>
		/// <value>Old lace.</value>
		public static PdfPen OldLace
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.OldLace))
						pen = penCache[System.Drawing.KnownColor.OldLace] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.OldLace);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets olive.
		/// </summary>
		/// <value>Olive.</value>
		public static PdfPen Olive
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.Olive))
						pen = penCache[System.Drawing.KnownColor.Olive] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.Olive);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets olive drab.
		/// </summary>
		/// <value>Olive drab.</value>
		public static PdfPen OliveDrab
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.OliveDrab))
						pen = penCache[System.Drawing.KnownColor.OliveDrab] as PdfPen;
					// The getter itself only reads penCache and never adds the pen it gets from
					// GetPen.
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.OliveDrab);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets orange.
		/// </summary>
		/// <value>Orange.</value>
		public static PdfPen Orange
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.Orange))
						pen = penCache[System.Drawing.KnownColor.Orange] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.Orange);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets orange red.
		/// </summary>
		/// <value>Orange red.</value>
		public static PdfPen OrangeRed
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.OrangeRed))
						pen = penCache[System.Drawing.KnownColor.OrangeRed] as PdfPen;
					// An entry stored under OrangeRed whose type is not PdfPen is left in the
					// cache untouched, and only the returned value comes from GetPen.
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.OrangeRed);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets orchid.
		/// </summary>
		/// <value>Orchid.</value>
		public static PdfPen Orchid
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.Orchid))
						pen = penCache[System.Drawing.KnownColor.Orchid] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.Orchid);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets pale goldenrod.
		/// </summary>
		/// <value>Pale goldenrod.</value>
		public static PdfPen PaleGoldenrod
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.PaleGoldenrod))
						pen = penCache[System.Drawing.KnownColor.PaleGoldenrod] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.PaleGoldenrod);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets pale green.
		/// </summary>
		/// <value>Pale green.</value>
		public static PdfPen PaleGreen
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.PaleGreen))
						pen = penCache[System.Drawing.KnownColor.PaleGreen] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.PaleGreen);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets pale turquoise.
		/// </summary>
		/// <value>Pale turquoise.</value>
		public static PdfPen PaleTurquoise
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(System.Drawing.KnownColor.PaleTurquoise))
						pen = penCache[System.Drawing.KnownColor.PaleTurquoise] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.PaleTurquoise);
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets pale violet red.
		/// </summary>
		/// <value>Pale violet red.</value>
		public static PdfPen PaleVioletRed
		{
			get
			{
				lock (penCache)
				{
					PdfPen pen = null;
					// As in the other getters, whatever GetPen returns is passed straight to the
					// caller without any further check, including null.
					if (penCache.ContainsKey(System.Drawing.KnownColor.PaleVioletRed))
						pen = penCache[System.Drawing.KnownColor.PaleVioletRed] as PdfPen;
					if (pen == null)
						pen = GetPen(System.Drawing.KnownColor.PaleVioletRed);
					return pen;
				}
			}
		}
	}
}

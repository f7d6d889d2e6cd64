/*
 * Exposes named-color pens for PDF drawing as static properties, each keyed by a System.Drawing
 * KnownColor value. Every getter takes the lock on the shared penCache, looks up its color and
 * returns the cached entry if it is a PdfPen; otherwise it returns what GetPen gives for the same
 * color. The lookup and the fallback run under one lock, so calls to these getters are serialized
 * against each other and against any other code that locks penCache.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
	public sealed partial class PdfPens
	{
		/// <summary>
		/// Getter for the MidnightBlue pen; the other properties repeat this body with only the
		/// KnownColor changed, so a change to the lookup logic must be made in each of them.
		/// </summary>
		public static PdfPen MidnightBlue
		{
			get
			{
				// The lock covers both the lookup and the GetPen call, so no other thread that
				// locks penCache can change it between the ContainsKey check and the read below.
				lock (penCache)
				{
					PdfPen result = null;
					// The ContainsKey check guards the indexer read, so a color with no entry goes
					// on to GetPen instead of reading a missing key.
					if (penCache.ContainsKey(KnownColor.MidnightBlue))
					{
						// The as-cast gives null rather than throwing when the stored entry is not
						// a PdfPen, so an entry of another type counts as a miss.
						result = penCache[KnownColor.MidnightBlue] as PdfPen;
					}
					// Null here means either that the color had no entry or that its entry was not
					// a PdfPen; both cases go to GetPen.
					if (result == null)
					{
						// Whatever GetPen returns goes straight to the caller; this getter itself
						// never writes to penCache.
						result = GetPen(KnownColor.MidnightBlue);
					}
					return result;
				}
			}
		}

		public static PdfPen MintCream
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.MintCream))
					{
						result = penCache[KnownColor.MintCream] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.MintCream);
					}
					return result;
				}
			}
		}

		public static PdfPen MistyRose
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.MistyRose))
					{
						result = penCache[KnownColor.MistyRose] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.MistyRose);
					}
					return result;
				}
			}
		}

		public static PdfPen Moccasin
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.Moccasin))
					{
						result = penCache[KnownColor.Moccasin] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.Moccasin);
					}
					return result;
				}
			}
		}

		public static PdfPen NavajoWhite
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.NavajoWhite))
					{
						result = penCache[KnownColor.NavajoWhite] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.NavajoWhite);
					}
					return result;
				}
			}
		}

		/// <summary>
		/// Uses the same cached lookup, keyed by KnownColor.Navy; two calls return the same
		/// instance only if the cache holds a PdfPen for Navy by the second call.
		/// </summary>
		public static PdfPen Navy
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.Navy))
					{
						result = penCache[KnownColor.Navy] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.Navy);
					}
					return result;
				}
			}
		}

		public static PdfPen OldLace
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.OldLace))
					{
						result = penCache[KnownColor.OldLace] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.OldLace);
					}
					return result;
				}
			}
		}

		public static PdfPen Olive
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.Olive))
					{
						result = penCache[KnownColor.Olive] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.Olive);
					}
					return result;
				}
			}
		}

		public static PdfPen OliveDrab
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.OliveDrab))
					{
						result = penCache[KnownColor.OliveDrab] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.OliveDrab);
					}
					return result;
				}
			}
		}

		public static PdfPen Orange
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.Orange))
					{
						result = penCache[KnownColor.Orange] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.Orange);
					}
					return result;
				}
			}
		}

		/// <summary>
		/// OrangeRed has its own KnownColor key, separate from Orange, so the two are looked up and
		/// created independently.
		/// </summary>
		public static PdfPen OrangeRed
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.OrangeRed))
					{
						result = penCache[KnownColor.OrangeRed] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.OrangeRed);
					}
					return result;
				}
			}
		}

		public static PdfPen Orchid
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.Orchid))
					{
						result = penCache[KnownColor.Orchid] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.Orchid);
					}
					return result;
				}
			}
		}

		public static PdfPen PaleGoldenrod
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.PaleGoldenrod))
					{
						result = penCache[KnownColor.PaleGoldenrod] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.PaleGoldenrod);
					}
					return result;
				}
			}
		}

		public static PdfPen PaleGreen
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.PaleGreen))
					{
						result = penCache[KnownColor.PaleGreen] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.PaleGreen);
					}
					return result;
				}
			}
		}

		/// <summary>
		/// The last property, with the same lock, lookup and fallback order as the rest.
		/// </summary>
		public static PdfPen PaleTurquoise
		{
			get
			{
				lock (penCache)
				{
					PdfPen result = null;
					if (penCache.ContainsKey(KnownColor.PaleTurquoise))
					{
						result = penCache[KnownColor.PaleTurquoise] as PdfPen;
					}
					if (result == null)
					{
						result = GetPen(KnownColor.PaleTurquoise);
					}
					return result;
				}
			}
		}
	}
}

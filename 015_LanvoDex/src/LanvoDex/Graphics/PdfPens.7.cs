/*
 * Exposes fourteen named colors, from MediumVioletRed to PaleGreen, as static PdfPen properties
 * that all follow one pattern. Each getter locks PdfPens.penCache and looks up the entry keyed by
 * its own System.Drawing.KnownColor value. If that entry holds a PdfPen, the getter returns it.
 * Otherwise it passes the same KnownColor to PdfPens.blh and returns the result, still inside the
 * lock. The getters differ only in their key, so any change to the pattern has to be repeated in
 * each one.
 */
using System.Drawing;
namespace LanvoDex.Graphics
{
	public sealed partial class PdfPens
	{
		/// <summary>
		/// The KnownColor used in the lookup, the read and the fallback call must be the same
		/// value, or the property could return a pen found under one color but produced from
		/// another.
		/// </summary>
		public static PdfPen MediumVioletRed
		{
			get
			{
				// The monitor on penCache is held across the check, the read and the blh call. So
				// two callers of these getters that both miss run blh one after the other, never
				// at once.
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.MediumVioletRed))
					{
						// The as cast turns a stored value of any other type into null, so such an
						// entry is handled exactly like a missing key.
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.MediumVioletRed] as PdfPen;
					}
					// A null here covers three cases: an absent key, a stored null and a stored
					// value that is not a PdfPen.
					if (pdfPen != null)
					{
						return pdfPen;
					}
					return PdfPens.blh(System.Drawing.KnownColor.MediumVioletRed);
				}
			}
		}
		public static PdfPen MidnightBlue
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.MidnightBlue))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.MidnightBlue] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					// Whatever blh returns is passed straight to the caller with no null check of
					// its own here.
					return PdfPens.blh(System.Drawing.KnownColor.MidnightBlue);
				}
			}
		}
		public static PdfPen MintCream
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					// The key test and the indexed read are two separate lookups, and they run
					// back to back inside the lock taken above.
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.MintCream))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.MintCream] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					return PdfPens.blh(System.Drawing.KnownColor.MintCream);
				}
			}
		}
		public static PdfPen MistyRose
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.MistyRose))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.MistyRose] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					// Returning from inside the lock block releases the monitor on the way out, on
					// both the hit and the miss path.
					return PdfPens.blh(System.Drawing.KnownColor.MistyRose);
				}
			}
		}
		public static PdfPen Moccasin
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Moccasin))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.Moccasin] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					return PdfPens.blh(System.Drawing.KnownColor.Moccasin);
				}
			}
		}
		public static PdfPen NavajoWhite
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.NavajoWhite))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.NavajoWhite] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					return PdfPens.blh(System.Drawing.KnownColor.NavajoWhite);
				}
			}
		}
		public static PdfPen Navy
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Navy))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.Navy] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					// For example, if penCache has no Navy key, pdfPen stays null, the check above
					// fails and this call receives KnownColor.Navy.
					return PdfPens.blh(System.Drawing.KnownColor.Navy);
				}
			}
		}
		public static PdfPen OldLace
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.OldLace))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.OldLace] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					return PdfPens.blh(System.Drawing.KnownColor.OldLace);
				}
			}
		}
		public static PdfPen Olive
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Olive))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.Olive] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					// A cached Olive pen is returned without calling blh, so after a hit this
					// getter only costs the two lookups under the lock.
					return PdfPens.blh(System.Drawing.KnownColor.Olive);
				}
			}
		}
		public static PdfPen OliveDrab
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.OliveDrab))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.OliveDrab] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					return PdfPens.blh(System.Drawing.KnownColor.OliveDrab);
				}
			}
		}
		public static PdfPen Orange
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Orange))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.Orange] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					return PdfPens.blh(System.Drawing.KnownColor.Orange);
				}
			}
		}
		public static PdfPen OrangeRed
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.OrangeRed))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.OrangeRed] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					// An exception thrown by blh leaves the getter while the lock is released, and
					// no pen is returned to the caller.
					return PdfPens.blh(System.Drawing.KnownColor.OrangeRed);
				}
			}
		}
		public static PdfPen Orchid
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Orchid))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.Orchid] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					return PdfPens.blh(System.Drawing.KnownColor.Orchid);
				}
			}
		}
		public static PdfPen PaleGoldenrod
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.PaleGoldenrod))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.PaleGoldenrod] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					// Each getter takes the lock, so a caller already holding penCache can enter
					// it again on the same thread.
					return PdfPens.blh(System.Drawing.KnownColor.PaleGoldenrod);
				}
			}
		}
		public static PdfPen PaleGreen
		{
			get
			{
				lock (PdfPens.penCache)
				{
					PdfPen pdfPen = null;
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.PaleGreen))
					{
						pdfPen = PdfPens.penCache[System.Drawing.KnownColor.PaleGreen] as PdfPen;
					}
					if (pdfPen != null)
					{
						return pdfPen;
					}
					// PaleGreen ends this run of getters and uses the same lookup, cast and
					// fallback steps as every property above.
					return PdfPens.blh(System.Drawing.KnownColor.PaleGreen);
				}
			}
		}
	}
}

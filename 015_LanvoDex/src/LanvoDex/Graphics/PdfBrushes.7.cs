/*
 * Exposes named colour brushes as static properties, each keyed by a System.Drawing.KnownColor
 * value from MediumVioletRed to PaleGreen. Every getter takes the same path: lock the shared
 * brushCache, look the colour up, and call CreateCachedBrush when no usable PdfBrush is found. The
 * lock is held across both the lookup and the fallback, so code that locks brushCache sees one
 * check-then-create step rather than two separate ones. The getters share only that cache and can
 * be called in any order.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
	public sealed partial class PdfBrushes
	{
		/// <summary>
		/// Each getter below repeats this pattern with only the KnownColor key changed, so a change
		/// to the lookup rule has to be made in every property to keep them alike.
		/// </summary>
		public static PdfBrush MediumVioletRed
		{
			get
			{
				// The lock covers the lookup and the creation together; without it, two threads
				// could both find the key missing and each call CreateCachedBrush for the same
				// colour.
				lock (PdfBrushes.brushCache)
				{
					// Starting at null is what sends the getter to CreateCachedBrush whenever the
					// lookup below does not produce a brush.
					PdfBrush pdfBrush = null;
					// The key is tested before the indexer is read, so the indexer is only reached
					// for a colour that already has an entry.
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.MediumVioletRed))
					{
						// The entry is cast with 'as', so a stored value that is null or not a
						// PdfBrush leaves pdfBrush null instead of throwing.
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.MediumVioletRed] as PdfBrush;
					}
					// This covers both a missing key and an entry that failed the cast; in either
					// case the getter falls back to creating a brush.
					if (pdfBrush == null)
					{
						// Trace for a first call with an empty cache: ContainsKey returns false,
						// pdfBrush stays null, and the brush returned is whatever
						// CreateCachedBrush(KnownColor.MediumVioletRed) gives.
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.MediumVioletRed);
					}
					// Returning inside the lock block still releases the lock when the getter
					// exits.
					return pdfBrush;
				}
			}
		}

		/// <summary>
		/// MidnightBlue uses the same lock object as every other getter here, so calls for
		/// different colours also wait on each other.
		/// </summary>
		public static PdfBrush MidnightBlue
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.MidnightBlue))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.MidnightBlue] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.MidnightBlue);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush MintCream
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.MintCream))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.MintCream] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.MintCream);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush MistyRose
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.MistyRose))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.MistyRose] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.MistyRose);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush Moccasin
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.Moccasin))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.Moccasin] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.Moccasin);
					}
					return pdfBrush;
				}
			}
		}

		/// <summary>
		/// NavajoWhite follows the same lookup; only the key passed to ContainsKey, the indexer and
		/// CreateCachedBrush differs, and all three must name the same colour.
		/// </summary>
		public static PdfBrush NavajoWhite
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.NavajoWhite))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.NavajoWhite] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.NavajoWhite);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush Navy
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.Navy))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.Navy] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.Navy);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush OldLace
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.OldLace))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.OldLace] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.OldLace);
					}
					return pdfBrush;
				}
			}
		}

		/// <summary>
		/// Olive and OliveDrab are separate KnownColor keys, so each gets its own cache entry and
		/// its own brush.
		/// </summary>
		public static PdfBrush Olive
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.Olive))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.Olive] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.Olive);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush OliveDrab
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.OliveDrab))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.OliveDrab] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.OliveDrab);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush Orange
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.Orange))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.Orange] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.Orange);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush OrangeRed
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.OrangeRed))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.OrangeRed] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.OrangeRed);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush Orchid
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.Orchid))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.Orchid] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.Orchid);
					}
					return pdfBrush;
				}
			}
		}

		public static PdfBrush PaleGoldenrod
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.PaleGoldenrod))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.PaleGoldenrod] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.PaleGoldenrod);
					}
					return pdfBrush;
				}
			}
		}

		/// <summary>
		/// PaleGreen is the last property here; its getter, like the others, never returns a value
		/// that failed the PdfBrush cast, only a cached brush or the result of CreateCachedBrush.
		/// </summary>
		public static PdfBrush PaleGreen
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush pdfBrush = null;
					if (PdfBrushes.brushCache.ContainsKey(System.Drawing.KnownColor.PaleGreen))
					{
						pdfBrush = PdfBrushes.brushCache[System.Drawing.KnownColor.PaleGreen] as PdfBrush;
					}
					if (pdfBrush == null)
					{
						pdfBrush = PdfBrushes.CreateCachedBrush(System.Drawing.KnownColor.PaleGreen);
					}
					return pdfBrush;
				}
			}
		}
	}
}

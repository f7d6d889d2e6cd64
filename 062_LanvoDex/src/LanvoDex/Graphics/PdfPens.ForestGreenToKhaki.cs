/*
 * Supplies ready-made pens for named system colors from ForestGreen through Khaki, one static
 * property per color. Each getter locks the shared penCache, looks up its KnownColor key, and
 * returns the stored pen when one is present. If the key is absent, or its entry is not a PdfPen,
 * the getter falls back to PdfPens.Create for that color. Both the lookup and the fallback run
 * while the lock is held.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents a collection of built-in PdfPen objects.
    /// </summary>
    public sealed partial class PdfPens
	{
		/// <summary>
		/// The getter runs the shared cache-or-create steps with KnownColor.ForestGreen as the key,
		/// and every other property below repeats those steps with its own color.
		/// </summary>
		public static PdfPen ForestGreen
		{
			get
			{
				// The null start value means a missing key and a wrongly typed entry both lead to
				// Create.
				PdfPen pen = null;
				// Locking penCache makes the ContainsKey check and the following indexer read one
				// step, so other getters that lock the same object cannot interleave with it.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.ForestGreen))
					{
						// The as cast gives null, not an exception, when the stored object is not
						// a PdfPen, so such an entry is treated like a missing one.
						pen = PdfPens.penCache[KnownColor.ForestGreen] as PdfPen;
					}
					if (pen == null)
					{
						// Create is called while the lock is still held, so callers of these
						// getters wait on the same lock until it returns.
						pen = PdfPens.Create(KnownColor.ForestGreen);
					}
				}
				// Whichever pen was found or created is returned after the lock is released.
				return pen;
			}
		}
		public static PdfPen Fuchsia
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Fuchsia))
					{
						pen = PdfPens.penCache[KnownColor.Fuchsia] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.Fuchsia);
					}
				}
				return pen;
			}
		}
		public static PdfPen Gainsboro
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Gainsboro))
					{
						pen = PdfPens.penCache[KnownColor.Gainsboro] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.Gainsboro);
					}
				}
				return pen;
			}
		}
		public static PdfPen GhostWhite
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.GhostWhite))
					{
						pen = PdfPens.penCache[KnownColor.GhostWhite] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.GhostWhite);
					}
				}
				return pen;
			}
		}
		public static PdfPen Gold
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Gold))
					{
						pen = PdfPens.penCache[KnownColor.Gold] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.Gold);
					}
				}
				return pen;
			}
		}
		public static PdfPen Goldenrod
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Goldenrod))
					{
						pen = PdfPens.penCache[KnownColor.Goldenrod] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.Goldenrod);
					}
				}
				return pen;
			}
		}
		/// <summary>
		/// Gray uses KnownColor.Gray as both its cache key and its Create argument, as each
		/// property pairs the two values for one color.
		/// </summary>
		public static PdfPen Gray
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Gray))
					{
						pen = PdfPens.penCache[KnownColor.Gray] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.Gray);
					}
				}
				return pen;
			}
		}
		/// <summary>
		/// When a color is added, the key in ContainsKey, the indexer and Create must all name the
		/// same KnownColor, or the cache lookup and the fallback will disagree.
		/// </summary>
		public static PdfPen Green
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Green))
					{
						pen = PdfPens.penCache[KnownColor.Green] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.Green);
					}
				}
				return pen;
			}
		}
		public static PdfPen GreenYellow
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.GreenYellow))
					{
						pen = PdfPens.penCache[KnownColor.GreenYellow] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.GreenYellow);
					}
				}
				return pen;
			}
		}
		public static PdfPen Honeydew
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Honeydew))
					{
						pen = PdfPens.penCache[KnownColor.Honeydew] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.Honeydew);
					}
				}
				return pen;
			}
		}
		public static PdfPen HotPink
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.HotPink))
					{
						pen = PdfPens.penCache[KnownColor.HotPink] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.HotPink);
					}
				}
				return pen;
			}
		}
		public static PdfPen IndianRed
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.IndianRed))
					{
						pen = PdfPens.penCache[KnownColor.IndianRed] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.IndianRed);
					}
				}
				return pen;
			}
		}
		public static PdfPen Indigo
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Indigo))
					{
						pen = PdfPens.penCache[KnownColor.Indigo] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.Indigo);
					}
				}
				return pen;
			}
		}
		public static PdfPen Ivory
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Ivory))
					{
						pen = PdfPens.penCache[KnownColor.Ivory] as PdfPen;
					}
					if (pen == null)
					{
						pen = PdfPens.Create(KnownColor.Ivory);
					}
				}
				return pen;
			}
		}
		/// <summary>
		/// Khaki follows the same lock, lookup, cast and fallback order as ForestGreen above.
		/// </summary>
		public static PdfPen Khaki
		{
			get
			{
				PdfPen pen = null;
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(KnownColor.Khaki))
					{
						pen = PdfPens.penCache[KnownColor.Khaki] as PdfPen;
					}
					if (pen == null)
					{
						// Reached only when Khaki has no usable PdfPen in penCache.
						pen = PdfPens.Create(KnownColor.Khaki);
					}
				}
				return pen;
			}
		}
	}
}

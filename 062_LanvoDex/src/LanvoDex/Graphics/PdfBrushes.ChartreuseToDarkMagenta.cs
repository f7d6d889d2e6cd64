/*
 * Exposes named solid-colour brushes as static properties, each keyed by a
 * System.Drawing.KnownColor value. Every getter follows the same pattern: under a lock on the
 * shared brushCache, it looks the colour up, keeps the entry only if it is a PdfBrush, and
 * otherwise asks CreateSolidBrush for one. The class is partial, so brushCache and
 * CreateSolidBrush belong to the same class. All getters here share that one dictionary and its
 * lock, so lookups and creation for different colours run one at a time.
 */
using LanvoDex;
using LanvoDex.Graphics;

namespace LanvoDex.Graphics
{
	public sealed partial class PdfBrushes
	{
		/// <summary>
		/// Returns the brush stored under KnownColor.Chartreuse, or a newly created one; the
		/// remaining properties repeat this sequence with only the colour changed.
		/// </summary>
		public static PdfBrush Chartreuse
		{
			get
			{
				// Holding the lock keeps the ContainsKey check and the indexer read consistent
				// against other code that takes the same lock, and it also keeps the
				// CreateSolidBrush call inside the lock.
				lock (brushCache)
				{
					PdfBrush obj = null;
					// Checking ContainsKey first avoids reading a missing key through the indexer.
					if (brushCache.ContainsKey(System.Drawing.KnownColor.Chartreuse))
					{
						// The as cast yields null instead of throwing when the stored entry is not
						// a PdfBrush, which sends control to the creation branch below.
						obj = brushCache[System.Drawing.KnownColor.Chartreuse] as PdfBrush;
					}
					// Reached when the key is absent or the entry failed the cast. Whatever
					// CreateSolidBrush returns goes to the caller, and this getter itself writes
					// nothing into brushCache.
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.Chartreuse);
					}
					return obj;
				}
			}
		}

		public static PdfBrush Chocolate
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.Chocolate))
					{
						obj = brushCache[System.Drawing.KnownColor.Chocolate] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.Chocolate);
					}
					return obj;
				}
			}
		}

		public static PdfBrush Coral
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.Coral))
					{
						obj = brushCache[System.Drawing.KnownColor.Coral] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.Coral);
					}
					return obj;
				}
			}
		}

		public static PdfBrush CornflowerBlue
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.CornflowerBlue))
					{
						obj = brushCache[System.Drawing.KnownColor.CornflowerBlue] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.CornflowerBlue);
					}
					return obj;
				}
			}
		}

		public static PdfBrush Cornsilk
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.Cornsilk))
					{
						obj = brushCache[System.Drawing.KnownColor.Cornsilk] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.Cornsilk);
					}
					return obj;
				}
			}
		}

		public static PdfBrush Crimson
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.Crimson))
					{
						obj = brushCache[System.Drawing.KnownColor.Crimson] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.Crimson);
					}
					return obj;
				}
			}
		}

		public static PdfBrush Cyan
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.Cyan))
					{
						obj = brushCache[System.Drawing.KnownColor.Cyan] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.Cyan);
					}
					return obj;
				}
			}
		}

		public static PdfBrush DarkBlue
		{
			get
			{
				// DarkBlue copies the brush into result and returns only after the lock is
				// released. The caller gets the same brush as with the return-inside-lock form the
				// other properties use, because leaving a lock block by return also releases it.
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkBlue))
					{
						obj = brushCache[System.Drawing.KnownColor.DarkBlue] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.DarkBlue);
					}
					result = obj;
				}
				return result;
			}
		}

		public static PdfBrush DarkCyan
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkCyan))
					{
						obj = brushCache[System.Drawing.KnownColor.DarkCyan] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.DarkCyan);
					}
					return obj;
				}
			}
		}

		public static PdfBrush DarkGoldenrod
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkGoldenrod))
					{
						obj = brushCache[System.Drawing.KnownColor.DarkGoldenrod] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.DarkGoldenrod);
					}
					return obj;
				}
			}
		}

		public static PdfBrush DarkGray
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkGray))
					{
						obj = brushCache[System.Drawing.KnownColor.DarkGray] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.DarkGray);
					}
					return obj;
				}
			}
		}

		public static PdfBrush DarkGreen
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkGreen))
					{
						obj = brushCache[System.Drawing.KnownColor.DarkGreen] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.DarkGreen);
					}
					return obj;
				}
			}
		}

		public static PdfBrush DarkKhaki
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkKhaki))
					{
						obj = brushCache[System.Drawing.KnownColor.DarkKhaki] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.DarkKhaki);
					}
					return obj;
				}
			}
		}

		/// <summary>
		/// DarkMagenta follows the same lookup-then-create order, so a key mapped to a value that
		/// is not a brush is bypassed on every call rather than replaced here.
		/// </summary>
		public static PdfBrush DarkMagenta
		{
			get
			{
				lock (brushCache)
				{
					PdfBrush obj = null;
					if (brushCache.ContainsKey(System.Drawing.KnownColor.DarkMagenta))
					{
						obj = brushCache[System.Drawing.KnownColor.DarkMagenta] as PdfBrush;
					}
					if (obj == null)
					{
						obj = CreateSolidBrush(System.Drawing.KnownColor.DarkMagenta);
					}
					return obj;
				}
			}
		}
	}
}

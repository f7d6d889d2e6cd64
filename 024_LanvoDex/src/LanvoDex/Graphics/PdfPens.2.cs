/*
 * Provides static pens, one property per named color, and every getter follows the same steps:
 * take the monitor on the shared penCache, look up the color's KnownColor key, and call CreatePen
 * when no PdfPen is found. Each getter holds that single lock for both the lookup and the
 * creation, so calls for any color from different threads run one at a time. These getters never
 * write to penCache themselves; whatever CreatePen does with the cache is up to it.
 */
using System.Threading;

namespace LanvoDex.Graphics
{
	public sealed partial class PdfPens
	{
		/// <summary>
		/// Returns the pen for KnownColor.Chocolate; the other getters below repeat this body with
		/// only the color changed.
		/// </summary>
		public static PdfPen Chocolate
		{
			get
			{
// Starts null so that a missing key and an entry that is not a PdfPen both reach the same
// CreatePen branch.
PdfPen pen = null;
object obj = null;
// Monitor.Enter sets this to true only once the lock is actually taken, so if Enter throws first,
// the finally skips Exit and doesn't release a lock it never held.
bool flag = false;
try
{
	// Assigning obj inside the call records the exact object locked, and the finally exits that
	// object rather than reading penCache again.
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Chocolate))
	{
		// The as cast yields null instead of throwing when the stored value is some other type, so
		// such an entry falls through to CreatePen below.
		pen = (PdfPens.penCache[System.Drawing.KnownColor.Chocolate] as PdfPen);
	}
	if (pen == null)
	{
		// Runs while the lock is still held, so two threads asking for Chocolate at once cannot
		// both be inside this branch together.
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.Chocolate);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
// Reached only after the finally has released the lock; if CreatePen throws, the exception leaves
// the getter after the release and nothing is returned.
return pen;
			}
		}

		/// <summary>
		/// Same locked lookup as Chocolate, keyed by KnownColor.Coral.
		/// </summary>
		public static PdfPen Coral
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Coral))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.Coral] as PdfPen);
	}
	if (pen == null)
	{
		// A key that is present but maps to null also lands here, because the indexer result is
		// null after the cast.
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.Coral);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		/// <summary>
		/// Same locked lookup, keyed by KnownColor.CornflowerBlue.
		/// </summary>
		public static PdfPen CornflowerBlue
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.CornflowerBlue))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.CornflowerBlue] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.CornflowerBlue);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen Cornsilk
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Cornsilk))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.Cornsilk] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.Cornsilk);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen Crimson
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	// ContainsKey and the indexer run as two separate reads, which is only consistent because both
	// happen inside the same monitor.
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Crimson))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.Crimson] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.Crimson);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen Cyan
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	// Cyan uses its own KnownColor key, so a pen cached for any other color is never returned
	// here.
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Cyan))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.Cyan] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.Cyan);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen DarkBlue
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	// A new color property needs a distinct KnownColor value here and in the two lines after it,
	// or it would return another color's pen.
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.DarkBlue))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.DarkBlue] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.DarkBlue);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen DarkCyan
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.DarkCyan))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.DarkCyan] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.DarkCyan);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen DarkGoldenrod
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.DarkGoldenrod))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.DarkGoldenrod] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.DarkGoldenrod);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen DarkGray
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.DarkGray))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.DarkGray] as PdfPen);
	}
	if (pen == null)
	{
		// The creation happens inside the lock, so a slow CreatePen delays every other color
		// getter until it returns.
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.DarkGray);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen DarkGreen
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.DarkGreen))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.DarkGreen] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.DarkGreen);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen DarkKhaki
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.DarkKhaki))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.DarkKhaki] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.DarkKhaki);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen DarkMagenta
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.DarkMagenta))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.DarkMagenta] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.DarkMagenta);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		public static PdfPen DarkOliveGreen
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.DarkOliveGreen))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.DarkOliveGreen] as PdfPen);
	}
	if (pen == null)
	{
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.DarkOliveGreen);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
return pen;
			}
		}

		/// <summary>
		/// Same locked lookup, keyed by KnownColor.DarkOrange.
		/// </summary>
		public static PdfPen DarkOrange
		{
			get
			{
PdfPen pen = null;
object obj = null;
bool flag = false;
try
{
	Monitor.Enter(obj = PdfPens.penCache, ref flag);
	if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.DarkOrange))
	{
		pen = (PdfPens.penCache[System.Drawing.KnownColor.DarkOrange] as PdfPen);
	}
	if (pen == null)
	{
		// Called only when the lookup above found no usable PdfPen for DarkOrange.
		pen = PdfPens.CreatePen(System.Drawing.KnownColor.DarkOrange);
	}
}
finally
{
	if (flag)
	{
		Monitor.Exit(obj);
	}
}
// The returned pen is whatever the cache held or CreatePen produced; this getter does not copy it.
return pen;
			}
		}
	}
}

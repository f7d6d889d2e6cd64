/*
 * Exposes named pens for the known colours from PapayaWhip to SeaShell as static properties that
 * all read one shared cache. Each getter locks penCache and reads the entry for its KnownColor.
 * When no entry exists, or the stored object is not a PdfPen, it asks GetPensFromKnownColor for
 * one. The lock covers both the lookup and the fallback call, so other threads locking penCache
 * wait until this getter has its pen.
 */
using System.Drawing;

namespace LanvoDex.Graphics
{
	public sealed partial class PdfPens
	{
		/// <summary>
		/// The getter returns whatever the cache or the factory yields. When neither gives a
		/// PdfPen, the result is null rather than an exception.
		/// </summary>
		public static PdfPen PapayaWhip
		{
			get
			{
				// result is assigned inside the lock and returned after it, so the lock is
				// released before the caller receives the pen.
				PdfPen result = default(PdfPen);
				// penCache itself is the lock object, so every getter in this class is serialized
				// against the others and against any other code that locks the same cache.
				lock (penCache)
				{
					PdfPen pdfPen = null;
					// ContainsKey guards the indexer read. A missing key, as on a first request
					// for PapayaWhip when no entry exists yet, leaves pdfPen null and goes to the
					// fallback below.
					if (penCache.ContainsKey(KnownColor.PapayaWhip))
					{
						// The as cast turns a stored value of another type into null. That case
						// also goes to the factory instead of throwing an InvalidCastException.
						pdfPen = penCache[KnownColor.PapayaWhip] as PdfPen;
					}
					// A null here covers two cases: the key was absent, or its value was not a
					// PdfPen.
					if (pdfPen == null)
					{
						// The factory result is also cast with as, so a return value that is not a
						// PdfPen becomes null and is returned as such.
						pdfPen = (GetPensFromKnownColor(KnownColor.PapayaWhip) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		/// <summary>
		/// PeachPuff repeats the PapayaWhip steps with only the KnownColor key changed. Any change
		/// to the lookup has to be repeated in each property of this file to keep them consistent.
		/// </summary>
		public static PdfPen PeachPuff
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.PeachPuff))
					{
						pdfPen = penCache[KnownColor.PeachPuff] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.PeachPuff) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen Peru
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.Peru))
					{
						pdfPen = penCache[KnownColor.Peru] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.Peru) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen Pink
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.Pink))
					{
						pdfPen = penCache[KnownColor.Pink] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.Pink) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen Plum
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.Plum))
					{
						pdfPen = penCache[KnownColor.Plum] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.Plum) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen PowderBlue
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.PowderBlue))
					{
						pdfPen = penCache[KnownColor.PowderBlue] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.PowderBlue) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen Purple
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.Purple))
					{
						pdfPen = penCache[KnownColor.Purple] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.Purple) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		/// <summary>
		/// KnownColor.Red serves as the cache key and as the factory argument. The two must name
		/// the same colour, or a cached pen and a newly made one would disagree.
		/// </summary>
		public static PdfPen Red
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.Red))
					{
						pdfPen = penCache[KnownColor.Red] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.Red) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen RosyBrown
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.RosyBrown))
					{
						pdfPen = penCache[KnownColor.RosyBrown] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.RosyBrown) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen RoyalBlue
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.RoyalBlue))
					{
						pdfPen = penCache[KnownColor.RoyalBlue] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.RoyalBlue) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen SaddleBrown
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.SaddleBrown))
					{
						pdfPen = penCache[KnownColor.SaddleBrown] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.SaddleBrown) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen Salmon
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.Salmon))
					{
						pdfPen = penCache[KnownColor.Salmon] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.Salmon) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen SandyBrown
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.SandyBrown))
					{
						pdfPen = penCache[KnownColor.SandyBrown] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.SandyBrown) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		public static PdfPen SeaGreen
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.SeaGreen))
					{
						pdfPen = penCache[KnownColor.SeaGreen] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.SeaGreen) as PdfPen);
					}
					result = pdfPen;
				}
				return result;
			}
		}
		/// <summary>
		/// SeaShell, the last property here, behaves like the others. It returns the cached value
		/// when the entry for KnownColor.SeaShell holds a PdfPen and calls the factory otherwise.
		/// </summary>
		public static PdfPen SeaShell
		{
			get
			{
				PdfPen result = default(PdfPen);
				lock (penCache)
				{
					PdfPen pdfPen = null;
					if (penCache.ContainsKey(KnownColor.SeaShell))
					{
						pdfPen = penCache[KnownColor.SeaShell] as PdfPen;
					}
					if (pdfPen == null)
					{
						pdfPen = (GetPensFromKnownColor(KnownColor.SeaShell) as PdfPen);
					}
					result = pdfPen;
				}
				// The getter returns the stored reference, not a new pen, so repeated cache hits
				// hand the same PdfPen object to every caller.
				return result;
			}
		}
	}
}

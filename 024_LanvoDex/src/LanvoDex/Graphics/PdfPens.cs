/*
 * Hands out a PdfPen for each named system color, one static property per KnownColor value, all
 * built on the same pattern. Each getter locks the shared static penCache, looks the color up, and
 * returns the stored pen when one is found. Otherwise it falls back to GetPen with that same
 * color. The lookup and the fallback both happen under one lock, so concurrent getters on
 * different colors run one after another rather than in parallel.
 */
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.Graphics
{
	public sealed partial class PdfPens
	{
		/// <summary>
		/// Every property below follows this sequence: lock the cache, look up the color, fall back
		/// to GetPen, then return after the lock is released.
		/// </summary>
		public static PdfPen AliceBlue
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				// The lock is taken on the dictionary object itself; the local only holds that
				// reference. Since penCache is private and static, every color getter in this
				// class shares the one lock.
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					// The key is passed as object, so the KnownColor enum is boxed; boxed enums
					// compare and hash by value, so separate boxes of AliceBlue find the same
					// entry.
					if (PdfPens.penCache.ContainsKey(KnownColor.AliceBlue))
					{
						// The as cast turns a stored value of any type other than PdfPen into
						// null, so that case falls through to GetPen just like a missing key.
						pdfPen2 = (PdfPens.penCache[KnownColor.AliceBlue] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						// With an empty cache, reading AliceBlue finds no key, pdfPen2 stays null,
						// and this call supplies the result; it runs while the lock is still held.
						pdfPen2 = GetPen(KnownColor.AliceBlue);
					}
					pdfPen = pdfPen2;
				}
				// The pen is returned only after the lock block ends, so a caller never uses the
				// result while holding the cache lock.
				return pdfPen;
			}
		}

		public static PdfPen AntiqueWhite
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.AntiqueWhite))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.AntiqueWhite] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.AntiqueWhite);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen Aqua
		{
			get
			{
				Dictionary<object, object> dictionary;
				PdfPen pdfPen;
				lock (dictionary = PdfPens.penCache)
				{
					// This conditional expression does the same two steps as the if blocks in the
					// other getters: a missing key and a non-PdfPen value both yield null.
					PdfPen pdfPen2 = PdfPens.penCache.ContainsKey(KnownColor.Aqua) ? (PdfPens.penCache[KnownColor.Aqua] as PdfPen) : null;
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.Aqua);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen Aquamarine
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.Aquamarine))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.Aquamarine] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.Aquamarine);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen Azure
		{
			get
			{
				Dictionary<object, object> dictionary;
				PdfPen pdfPen;
				lock (dictionary = PdfPens.penCache)
				{
					// As with Aqua, the check and the cast are folded into one expression, and the
					// behavior matches the longer form.
					PdfPen pdfPen2 = PdfPens.penCache.ContainsKey(KnownColor.Azure) ? (PdfPens.penCache[KnownColor.Azure] as PdfPen) : null;
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.Azure);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen Beige
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.Beige))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.Beige] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.Beige);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen Bisque
		{
			get
			{
				Dictionary<object, object> dictionary;
				PdfPen pdfPen;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.Bisque))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.Bisque] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.Bisque);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		/// <summary>
		/// The cache is checked first and GetPen runs only on a miss, the same as for every other
		/// color.
		/// </summary>
		public static PdfPen Black
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.Black))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.Black] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.Black);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen BlanchedAlmond
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.BlanchedAlmond))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.BlanchedAlmond] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.BlanchedAlmond);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen Blue
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					// Blue uses the compact lookup form; a stored non-PdfPen value is replaced
					// here by the GetPen result.
					PdfPen pdfPen2 = PdfPens.penCache.ContainsKey(KnownColor.Blue) ? (PdfPens.penCache[KnownColor.Blue] as PdfPen) : null;
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.Blue);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen BlueViolet
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.BlueViolet))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.BlueViolet] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.BlueViolet);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen Brown
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.Brown))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.Brown] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.Brown);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen BurlyWood
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.BurlyWood))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.BurlyWood] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.BurlyWood);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen CadetBlue
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					// The compact lookup form again; the result comes either from the cache or
					// from GetPen(KnownColor.CadetBlue).
					PdfPen pdfPen2 = PdfPens.penCache.ContainsKey(KnownColor.CadetBlue) ? (PdfPens.penCache[KnownColor.CadetBlue] as PdfPen) : null;
					if (pdfPen2 == null)
					{
						pdfPen2 = GetPen(KnownColor.CadetBlue);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		public static PdfPen Chartreuse
		{
			get
			{
				PdfPen pdfPen;
				Dictionary<object, object> dictionary;
				lock (dictionary = PdfPens.penCache)
				{
					PdfPen pdfPen2 = null;
					if (PdfPens.penCache.ContainsKey(KnownColor.Chartreuse))
					{
						pdfPen2 = (PdfPens.penCache[KnownColor.Chartreuse] as PdfPen);
					}
					if (pdfPen2 == null)
					{
						// The fallback is called with the same color that was used as the lookup
						// key, so the cache lookup and GetPen always agree on Chartreuse.
						pdfPen2 = GetPen(KnownColor.Chartreuse);
					}
					pdfPen = pdfPen2;
				}
				return pdfPen;
			}
		}

		private int penCount;

		/// <summary>
		/// Shared by all instances and all threads. Keys are boxed KnownColor values and the values
		/// are expected to be PdfPen. Any code that touches this dictionary should hold its lock,
		/// as every getter above does.
		/// </summary>
		private static Dictionary<object, object> penCache = new Dictionary<object, object>();
	}
}

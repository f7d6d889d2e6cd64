/*
 * Exposes one static PdfBrush property per named system colour. Each getter locks the shared
 * brushCache dictionary, looks up its KnownColor, and either returns the cached entry or falls
 * back to CreateSolidBrush for that colour. Every property follows the same three-step pattern and
 * differs only in the KnownColor key, so a change to the lookup rule has to be repeated in each
 * getter.
 */
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.Graphics
{
	public sealed partial class PdfBrushes
	{
		/// <summary>
		/// Keeping the constructor private stops code outside the class from creating instances, so
		/// brushes are reached only through the static properties.
		/// </summary>
		private PdfBrushes()
		{
		}

		public static PdfBrush AliceBlue
		{
			get
			{
				// Every getter locks the same dictionary object, so the ContainsKey check and the
				// indexed read that follows act as one step against other code locking that
				// object.
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.AliceBlue))
					{
						// A missing key does not reach the indexer, so no KeyNotFoundException can
						// be thrown here; the fallback brush is returned instead.
						return CreateSolidBrush(KnownColor.AliceBlue);
					}
					// The as cast yields null when the stored value is null or is not a PdfBrush,
					// and ?? then falls back to CreateSolidBrush. For example, an entry of any
					// other type under KnownColor.AliceBlue still produces a freshly created
					// brush.
					return brushCache[KnownColor.AliceBlue] as PdfBrush ?? CreateSolidBrush(KnownColor.AliceBlue);
				}
			}
		}

		public static PdfBrush AntiqueWhite
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.AntiqueWhite))
					{
						return CreateSolidBrush(KnownColor.AntiqueWhite);
					}
					return brushCache[KnownColor.AntiqueWhite] as PdfBrush ?? CreateSolidBrush(KnownColor.AntiqueWhite);
				}
			}
		}

		public static PdfBrush Aqua
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.Aqua))
					{
						return CreateSolidBrush(KnownColor.Aqua);
					}
					return brushCache[KnownColor.Aqua] as PdfBrush ?? CreateSolidBrush(KnownColor.Aqua);
				}
			}
		}

		public static PdfBrush Aquamarine
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.Aquamarine))
					{
						return CreateSolidBrush(KnownColor.Aquamarine);
					}
					return brushCache[KnownColor.Aquamarine] as PdfBrush ?? CreateSolidBrush(KnownColor.Aquamarine);
				}
			}
		}

		public static PdfBrush Azure
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.Azure))
					{
						return CreateSolidBrush(KnownColor.Azure);
					}
					return brushCache[KnownColor.Azure] as PdfBrush ?? CreateSolidBrush(KnownColor.Azure);
				}
			}
		}

		public static PdfBrush Beige
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.Beige))
					{
						return CreateSolidBrush(KnownColor.Beige);
					}
					return brushCache[KnownColor.Beige] as PdfBrush ?? CreateSolidBrush(KnownColor.Beige);
				}
			}
		}

		public static PdfBrush Bisque
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.Bisque))
					{
						return CreateSolidBrush(KnownColor.Bisque);
					}
					return brushCache[KnownColor.Bisque] as PdfBrush ?? CreateSolidBrush(KnownColor.Bisque);
				}
			}
		}

		/// <summary>
		/// This getter repeats the AliceBlue pattern exactly, with KnownColor.Black as the key for
		/// both the lookup and the fallback.
		/// </summary>
		public static PdfBrush Black
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.Black))
					{
						return CreateSolidBrush(KnownColor.Black);
					}
					return brushCache[KnownColor.Black] as PdfBrush ?? CreateSolidBrush(KnownColor.Black);
				}
			}
		}

		public static PdfBrush BlanchedAlmond
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.BlanchedAlmond))
					{
						return CreateSolidBrush(KnownColor.BlanchedAlmond);
					}
					return brushCache[KnownColor.BlanchedAlmond] as PdfBrush ?? CreateSolidBrush(KnownColor.BlanchedAlmond);
				}
			}
		}

		public static PdfBrush Blue
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.Blue))
					{
						return CreateSolidBrush(KnownColor.Blue);
					}
					return brushCache[KnownColor.Blue] as PdfBrush ?? CreateSolidBrush(KnownColor.Blue);
				}
			}
		}

		public static PdfBrush BlueViolet
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.BlueViolet))
					{
						return CreateSolidBrush(KnownColor.BlueViolet);
					}
					return brushCache[KnownColor.BlueViolet] as PdfBrush ?? CreateSolidBrush(KnownColor.BlueViolet);
				}
			}
		}

		public static PdfBrush Brown
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.Brown))
					{
						return CreateSolidBrush(KnownColor.Brown);
					}
					return brushCache[KnownColor.Brown] as PdfBrush ?? CreateSolidBrush(KnownColor.Brown);
				}
			}
		}

		public static PdfBrush BurlyWood
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.BurlyWood))
					{
						return CreateSolidBrush(KnownColor.BurlyWood);
					}
					return brushCache[KnownColor.BurlyWood] as PdfBrush ?? CreateSolidBrush(KnownColor.BurlyWood);
				}
			}
		}

		public static PdfBrush CadetBlue
		{
			get
			{
				lock (brushCache)
				{
					if (!brushCache.ContainsKey(KnownColor.CadetBlue))
					{
						return CreateSolidBrush(KnownColor.CadetBlue);
					}
					return brushCache[KnownColor.CadetBlue] as PdfBrush ?? CreateSolidBrush(KnownColor.CadetBlue);
				}
			}
		}

		/// <summary>
		/// Keys and values are typed as object, so KnownColor keys are boxed. Boxed enums compare
		/// by value, so any boxed KnownColor.Aqua matches the stored key. Values need the as cast
		/// on each read.
		/// </summary>
		private static Dictionary<object, object> brushCache;
	}
}

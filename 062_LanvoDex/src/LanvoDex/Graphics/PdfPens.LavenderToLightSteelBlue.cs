/*
 * Supplies one static pen getter per named color, Lavender through LightSteelBlue, as part of the
 * PdfPens class. Every getter follows the same path. It locks the shared penCache, looks up its
 * own KnownColor key, and falls back to GetDefaultPen when the key is absent or maps to something
 * that is not a PdfPen. All getters lock the same object, so these lookups run one at a time
 * across threads.
 */
using System.Web;
using System.Drawing;

namespace LanvoDex.Graphics
{	
	/// <summary>Class encapsulated a standard PDF pen collection.</summary>
	public sealed partial class PdfPens
	{
		#region Properties
		/// <summary>Gets the standard RGB Lavender pen.</summary>
		public static PdfPen Lavender
		{
			get
			{
				// The pen starts as null so that a missing key and a non-PdfPen entry both reach
				// the same fallback below.
				PdfPen pen = null;
				// Holding the lock on penCache keeps the ContainsKey test and the indexer read
				// together, so no other getter in the class can interleave between them.
				lock(penCache)
				{
					// The key test comes first, so the indexer is only read for a color that is
					// already present in penCache.
					if (penCache.ContainsKey(KnownColor.Lavender))
					{
						// The "as" cast yields null instead of throwing when the stored value is
						// not a PdfPen, which sends control into the fallback branch.
						pen = penCache[KnownColor.Lavender] as PdfPen;
					}
					// This branch covers three cases: the color was never cached, its entry is
					// null, or its entry is of another type.
					if (pen == null)
					{
						// GetDefaultPen runs while the lock is still held. This getter does not
						// write the returned pen back into penCache.
						pen = GetDefaultPen(KnownColor.Lavender);
					}
				}
				// The return comes after the lock is released, handing back the cached instance or
				// the one GetDefaultPen produced.
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LavenderBlush pen.</summary>
		public static PdfPen LavenderBlush
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LavenderBlush))
					{
						pen = penCache[KnownColor.LavenderBlush] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LavenderBlush);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LawnGreen pen.</summary>
		public static PdfPen LawnGreen
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LawnGreen))
					{
						pen = penCache[KnownColor.LawnGreen] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LawnGreen);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LemonChiffon pen.</summary>
		public static PdfPen LemonChiffon
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LemonChiffon))
					{
						pen = penCache[KnownColor.LemonChiffon] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LemonChiffon);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightBlue pen.</summary>
		public static PdfPen LightBlue
		{
			// This getter repeats the Lavender lookup-then-fallback pattern with only the
			// KnownColor key changed, so any change to that pattern has to be made in every
			// getter.
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightBlue))
					{
						pen = penCache[KnownColor.LightBlue] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightBlue);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightCoral pen.</summary>
		public static PdfPen LightCoral
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightCoral))
					{
						pen = penCache[KnownColor.LightCoral] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightCoral);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightCyan pen.</summary>
		public static PdfPen LightCyan
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightCyan))
					{
						pen = penCache[KnownColor.LightCyan] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightCyan);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightGoldenrodYellow pen.</summary>
		public static PdfPen LightGoldenrodYellow
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightGoldenrodYellow))
					{
						pen = penCache[KnownColor.LightGoldenrodYellow] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightGoldenrodYellow);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightGray pen.</summary>
		public static PdfPen LightGray
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightGray))
					{
						pen = penCache[KnownColor.LightGray] as PdfPen;
					}
					if (pen == null)
					{
						// For a color missing from penCache, each read of this property calls
						// GetDefaultPen again, because nothing in this getter caches the result.
						pen = GetDefaultPen(KnownColor.LightGray);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightGreen pen.</summary>
		public static PdfPen LightGreen
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightGreen))
					{
						pen = penCache[KnownColor.LightGreen] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightGreen);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightPink pen.</summary>
		public static PdfPen LightPink
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightPink))
					{
						pen = penCache[KnownColor.LightPink] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightPink);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightSalmon pen.</summary>
		public static PdfPen LightSalmon
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightSalmon))
					{
						pen = penCache[KnownColor.LightSalmon] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightSalmon);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightSeaGreen pen.</summary>
		public static PdfPen LightSeaGreen
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightSeaGreen))
					{
						pen = penCache[KnownColor.LightSeaGreen] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightSeaGreen);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightSkyBlue pen.</summary>
		public static PdfPen LightSkyBlue
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightSkyBlue))
					{
						pen = penCache[KnownColor.LightSkyBlue] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightSkyBlue);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightSlateGray pen.</summary>
		public static PdfPen LightSlateGray
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightSlateGray))
					{
						// With the as cast, an entry stored under the wrong type acts the same as
						// a missing key and does not raise an error here.
						pen = penCache[KnownColor.LightSlateGray] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightSlateGray);
					}
				}
				return pen;
			}
		}
		/// <summary>Gets the standard RGB LightSteelBlue pen.</summary>
		public static PdfPen LightSteelBlue
		{
			get
			{
				PdfPen pen = null;
				lock(penCache)
				{
					if (penCache.ContainsKey(KnownColor.LightSteelBlue))
					{
						// Worked case: if penCache maps LightSteelBlue to a PdfPen, that same
						// reference is returned. If the key is missing,
						// GetDefaultPen(KnownColor.LightSteelBlue) supplies the pen instead.
						pen = penCache[KnownColor.LightSteelBlue] as PdfPen;
					}
					if (pen == null)
					{
						pen = GetDefaultPen(KnownColor.LightSteelBlue);
					}
				}
				// The caller gets a shared reference whenever the pen came from penCache, so all
				// callers reading this color then hold the same instance.
				return pen;
			}
		}
		#endregion
	}
}

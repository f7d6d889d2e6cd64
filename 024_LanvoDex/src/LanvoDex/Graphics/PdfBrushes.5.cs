using System.Drawing;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represents the brushes of the 'known' colors.
	/// </summary>
	public sealed partial class PdfBrushes
	{
		// Properties
		//
		// Summary:
		//     Gets a brush with the system-defined color LightYellow.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush LightYellow
		{
			// Each getter below follows this same pattern and differs only in the KnownColor key,
			// so a change made to one getter should be made to all of them.
			get
			{
				// The cache itself is the lock object, so the check and the creation below run as
				// one step against any other code that locks the same cache. Access to the cache
				// without this lock is not covered.
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					// Testing the key first means the indexer below is only reached for a colour
					// already present.
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.LightYellow))
					{
						// A stored value that is null or not a PdfBrush gives null here instead of
						// an exception, and is then handled like a missing entry.
						brush = PdfBrushes.brushCache[KnownColor.LightYellow] as PdfBrush;
					}
					// Null covers both cases: the key was absent, or its value was not a usable
					// brush.
					if (brush == null)
					{
						// CreateBrush runs while the lock is still held. C# locks are reentrant,
						// so it can take the same lock again on this thread without blocking, but
						// any slow work inside it delays every other brush lookup.
						brush = PdfBrushes.CreateBrush(KnownColor.LightYellow);
					}
					// Returning from inside the lock releases it, and so does an exception thrown
					// by CreateBrush.
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color Lime.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush Lime
		{
			get
			{
				// This is the same locked lookup and fallback as LightYellow, keyed by
				// KnownColor.Lime.
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					// The key here and the one passed to CreateBrush must both match the property
					// name. A mismatch would hand out another colour's brush with no error.
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.Lime))
					{
						brush = PdfBrushes.brushCache[KnownColor.Lime] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.Lime);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color LimeGreen.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush LimeGreen
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.LimeGreen))
					{
						brush = PdfBrushes.brushCache[KnownColor.LimeGreen] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.LimeGreen);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color Linen.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush Linen
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.Linen))
					{
						brush = PdfBrushes.brushCache[KnownColor.Linen] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.Linen);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color Magenta.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush Magenta
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.Magenta))
					{
						brush = PdfBrushes.brushCache[KnownColor.Magenta] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.Magenta);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color Maroon.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush Maroon
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.Maroon))
					{
						brush = PdfBrushes.brushCache[KnownColor.Maroon] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.Maroon);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color MediumAquamarine.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush MediumAquamarine
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.MediumAquamarine))
					{
						brush = PdfBrushes.brushCache[KnownColor.MediumAquamarine] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.MediumAquamarine);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color MediumBlue.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush MediumBlue
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.MediumBlue))
					{
						brush = PdfBrushes.brushCache[KnownColor.MediumBlue] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.MediumBlue);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color MediumOrchid.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush MediumOrchid
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.MediumOrchid))
					{
						brush = PdfBrushes.brushCache[KnownColor.MediumOrchid] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.MediumOrchid);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color MediumPurple.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush MediumPurple
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.MediumPurple))
					{
						brush = PdfBrushes.brushCache[KnownColor.MediumPurple] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.MediumPurple);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color MediumSeaGreen.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush MediumSeaGreen
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.MediumSeaGreen))
					{
						brush = PdfBrushes.brushCache[KnownColor.MediumSeaGreen] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.MediumSeaGreen);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color MediumSlateBlue.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush MediumSlateBlue
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.MediumSlateBlue))
					{
						brush = PdfBrushes.brushCache[KnownColor.MediumSlateBlue] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.MediumSlateBlue);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color MediumSpringGreen.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush MediumSpringGreen
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.MediumSpringGreen))
					{
						brush = PdfBrushes.brushCache[KnownColor.MediumSpringGreen] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.MediumSpringGreen);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color MediumTurquoise.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush MediumTurquoise
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.MediumTurquoise))
					{
						brush = PdfBrushes.brushCache[KnownColor.MediumTurquoise] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.MediumTurquoise);
					}
					return brush;
				}
			}
		}

		//
		// Summary:
		//     Gets a brush with the system-defined color MediumVioletRed.
		// Returns:
		//     A PdfBrush of that color.
		public static PdfBrush MediumVioletRed
		{
			get
			{
				lock (PdfBrushes.brushCache)
				{
					PdfBrush brush = null;
					if (PdfBrushes.brushCache.ContainsKey(KnownColor.MediumVioletRed))
					{
						brush = PdfBrushes.brushCache[KnownColor.MediumVioletRed] as PdfBrush;
					}
					if (brush == null)
					{
						brush = PdfBrushes.CreateBrush(KnownColor.MediumVioletRed);
					}
					return brush;
				}
			}
		}
	}
}

using System.Drawing;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Predefined pens.
	/// </summary>
	public sealed partial class PdfPens
	{
		#region Properties

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of Lavender.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of Lavender.</returns>
		public static PdfPen Lavender
		{
			get
			{
				PdfPen result = null;
				// All access to penCache, reads and the creation of a missing pen alike, runs
				// under a lock on the cache object itself, so two threads asking for the same
				// colour cannot both build a pen. Every getter in this class must take this same
				// lock for that to hold.
				lock (PdfPens.penCache)
				{
					// ContainsKey is checked first because reading a missing key through the
					// indexer may throw or return null, depending on the collection type.
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.Lavender))
					{
						// The cache holds entries as a general object type, so the value is cast
						// back with "as" rather than a hard cast, which avoids an exception on a
						// wrong type.
						result = (PdfPens.penCache[System.Drawing.KnownColor.Lavender] as PdfPen);
					}
					// The null check covers two cases: the colour is not in the cache yet, or the
					// entry is there but is not a PdfPen, since the "as" cast yields null. Either
					// way a pen is requested from GetPen instead of returning null.
					if (result == null)
					{
						// GetPen is called while the lock is still held, so a second caller waits
						// here and then finds the pen the first caller made. Nothing in this
						// getter adds the pen to penCache, so the cache stays correct only if
						// GetPen stores what it creates; if it did not, every call would build a
						// new pen.
						result = PdfPens.GetPen(System.Drawing.KnownColor.Lavender);
					}
				}
				// The result is returned after the lock is released. The same pen object goes to
				// every caller, so changing its width or colour would affect all later users of
				// this colour.
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LavenderBlush.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LavenderBlush.</returns>
		public static PdfPen LavenderBlush
		{
			get
			{
				PdfPen result = null;
				// Same pattern as Lavender: look up, then create under one lock, keyed by
				// LavenderBlush.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LavenderBlush))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LavenderBlush] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LavenderBlush);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LawnGreen.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LawnGreen.</returns>
		public static PdfPen LawnGreen
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LawnGreen.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LawnGreen))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LawnGreen] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LawnGreen);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LemonChiffon.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LemonChiffon.</returns>
		public static PdfPen LemonChiffon
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LemonChiffon.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LemonChiffon))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LemonChiffon] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LemonChiffon);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightBlue.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightBlue.</returns>
		public static PdfPen LightBlue
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightBlue.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightBlue))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightBlue] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightBlue);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightCoral.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightCoral.</returns>
		public static PdfPen LightCoral
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightCoral.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightCoral))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightCoral] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightCoral);
					}
				}
				return result;
			}
        }

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightCyan.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightCyan.</returns>
		public static PdfPen LightCyan
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightCyan.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightCyan))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightCyan] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightCyan);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightGoldenrodYellow.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightGoldenrodYellow.</returns>
		public static PdfPen LightGoldenrodYellow
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightGoldenrodYellow.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightGoldenrodYellow))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightGoldenrodYellow] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightGoldenrodYellow);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightGray.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightGray.</returns>
		public static PdfPen LightGray
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightGray.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightGray))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightGray] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightGray);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightGreen.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightGreen.</returns>
		public static PdfPen LightGreen
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightGreen.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightGreen))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightGreen] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightGreen);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightPink.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightPink.</returns>
		public static PdfPen LightPink
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightPink.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightPink))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightPink] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightPink);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightSalmon.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightSalmon.</returns>
		public static PdfPen LightSalmon
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightSalmon.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightSalmon))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightSalmon] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightSalmon);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightSeaGreen.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightSeaGreen.</returns>
		public static PdfPen LightSeaGreen
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightSeaGreen.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightSeaGreen))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightSeaGreen] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightSeaGreen);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightSkyBlue.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightSkyBlue.</returns>
		public static PdfPen LightSkyBlue
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightSkyBlue.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightSkyBlue))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightSkyBlue] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightSkyBlue);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a PdfPen that has the System.Drawing.KnownColor
		/// value of LightSlateGray.
		/// </summary>
		/// <returns>A PdfPen that has the System.Drawing.KnownColor
		/// value of LightSlateGray.</returns>
		public static PdfPen LightSlateGray
		{
			get
			{
				PdfPen result = null;
				// Same cached lookup as above, keyed by LightSlateGray. The key and the colour
				// passed to GetPen must name the same KnownColor, or the lookup and the created
				// pen would not match.
				lock (PdfPens.penCache)
				{
					if (PdfPens.penCache.ContainsKey(System.Drawing.KnownColor.LightSlateGray))
					{
						result = (PdfPens.penCache[System.Drawing.KnownColor.LightSlateGray] as PdfPen);
					}
					if (result == null)
					{
						result = PdfPens.GetPen(System.Drawing.KnownColor.LightSlateGray);
					}
				}
				return result;
			}
		}

		#endregion

	}
}

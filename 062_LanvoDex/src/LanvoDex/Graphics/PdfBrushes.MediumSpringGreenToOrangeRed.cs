/*
 * Exposes fourteen static PdfBrush properties on the partial PdfBrushes class, one for each
 * KnownColor from MediumSpringGreen to OrangeRed. Each getter locks the shared brushCache and
 * looks up its own color key. It returns the stored entry when that entry is a non-null PdfBrush;
 * otherwise it calls CreateSolidBrush with the same color while still holding the lock. The
 * getters share only brushCache and need no particular call order.
 */
using System.Drawing;
using LanvoDex;

namespace LanvoDex.Graphics
{
	public sealed partial class PdfBrushes
	{
		/// <summary>
		/// Returns the brush for KnownColor.MediumSpringGreen; every property below repeats the
		/// same lookup-then-create steps with only the color changed.
		/// </summary>
		public static PdfBrush MediumSpringGreen
		{
			get
			{
				PdfBrush result;
				// Locking on brushCache itself joins the ContainsKey check and the indexer read
				// into one step, so a thread holding the same lock cannot change the entry between
				// them.
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.MediumSpringGreen))
					{
						// The as cast gives null instead of throwing when the stored value is not
						// a PdfBrush, which sends that case to the creation branch below.
						pdfBrush = (brushCache[KnownColor.MediumSpringGreen] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						// Reached when the key is missing, the entry is null, or the entry has
						// another type.
						pdfBrush = CreateSolidBrush(KnownColor.MediumSpringGreen);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush MediumTurquoise
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.MediumTurquoise))
					{
						pdfBrush = (brushCache[KnownColor.MediumTurquoise] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						// CreateSolidBrush runs inside the lock, so any other getter here that
						// locks brushCache waits until it returns.
						pdfBrush = CreateSolidBrush(KnownColor.MediumTurquoise);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush MediumVioletRed
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.MediumVioletRed))
					{
						pdfBrush = (brushCache[KnownColor.MediumVioletRed] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						pdfBrush = CreateSolidBrush(KnownColor.MediumVioletRed);
					}
					// The result is assigned inside the lock and returned after the lock is
					// released; the getter returns the brush reference as it was found or created.
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush MidnightBlue
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.MidnightBlue))
					{
						pdfBrush = (brushCache[KnownColor.MidnightBlue] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						pdfBrush = CreateSolidBrush(KnownColor.MidnightBlue);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush MintCream
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					// The getter takes no argument, so MintCream always reads the single
					// KnownColor.MintCream key.
					if (brushCache.ContainsKey(KnownColor.MintCream))
					{
						pdfBrush = (brushCache[KnownColor.MintCream] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						pdfBrush = CreateSolidBrush(KnownColor.MintCream);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush MistyRose
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.MistyRose))
					{
						pdfBrush = (brushCache[KnownColor.MistyRose] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						pdfBrush = CreateSolidBrush(KnownColor.MistyRose);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush Moccasin
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.Moccasin))
					{
						pdfBrush = (brushCache[KnownColor.Moccasin] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						pdfBrush = CreateSolidBrush(KnownColor.Moccasin);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush NavajoWhite
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.NavajoWhite))
					{
						pdfBrush = (brushCache[KnownColor.NavajoWhite] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						pdfBrush = CreateSolidBrush(KnownColor.NavajoWhite);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush Navy
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.Navy))
					{
						pdfBrush = (brushCache[KnownColor.Navy] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						// If CreateSolidBrush throws, the lock statement releases brushCache
						// before the exception leaves the getter.
						pdfBrush = CreateSolidBrush(KnownColor.Navy);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush OldLace
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.OldLace))
					{
						pdfBrush = (brushCache[KnownColor.OldLace] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						pdfBrush = CreateSolidBrush(KnownColor.OldLace);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush Olive
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.Olive))
					{
						pdfBrush = (brushCache[KnownColor.Olive] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						// Olive and OliveDrab use distinct KnownColor keys, so their lookups never
						// read each other's entry.
						pdfBrush = CreateSolidBrush(KnownColor.Olive);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush OliveDrab
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.OliveDrab))
					{
						pdfBrush = (brushCache[KnownColor.OliveDrab] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						pdfBrush = CreateSolidBrush(KnownColor.OliveDrab);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush Orange
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.Orange))
					{
						pdfBrush = (brushCache[KnownColor.Orange] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						// A cached Orange entry that is not a PdfBrush is passed over, and
						// CreateSolidBrush supplies the returned brush instead.
						pdfBrush = CreateSolidBrush(KnownColor.Orange);
					}
					result = pdfBrush;
				}
				return result;
			}
		}

		public static PdfBrush OrangeRed
		{
			get
			{
				PdfBrush result;
				lock (brushCache)
				{
					PdfBrush pdfBrush = null;
					if (brushCache.ContainsKey(KnownColor.OrangeRed))
					{
						pdfBrush = (brushCache[KnownColor.OrangeRed] as PdfBrush);
					}
					if (pdfBrush == null)
					{
						// This is the same path as every property above: a cached non-null
						// PdfBrush wins, and otherwise CreateSolidBrush decides the returned
						// brush.
						pdfBrush = CreateSolidBrush(KnownColor.OrangeRed);
					}
					result = pdfBrush;
				}
				return result;
			}
		}
	}
}

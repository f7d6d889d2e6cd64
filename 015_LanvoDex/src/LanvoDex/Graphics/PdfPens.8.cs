#if WPF
namespace LanvoDex.Graphics
{
    using System.Drawing;

    /// <summary>
    /// Specified Pens.
    /// </summary>
    public sealed partial class PdfPens
	{

		/// <summary>
		/// Gets a PaleTurquoise Pen.
		/// </summary>
		/// <value>The pale turquoise.</value>
		public static PdfPen PaleTurquoise
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.PaleTurquoise))
					{
						pen = penCache[KnownColor.PaleTurquoise] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.PaleTurquoise);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a PaleVioletRed Pen.
		/// </summary>
		/// <value>The pale violet red.</value>
		public static PdfPen PaleVioletRed
		{
			get
			{
				lock (penCache)  
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.PaleVioletRed))
					{
						pen = penCache[KnownColor.PaleVioletRed] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.PaleVioletRed);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a PapayaWhip Pen.
		/// </summary>
		/// <value>The papaya whip.</value>
		public static PdfPen PapayaWhip
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.PapayaWhip))
					{
						pen = penCache[KnownColor.PapayaWhip] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.PapayaWhip);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a PeachPuff Pen.
		/// </summary>
		/// <value>The peach puff.</value>
		public static PdfPen PeachPuff
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.PeachPuff))
					{
						pen = penCache[KnownColor.PeachPuff] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.PeachPuff);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a Peru Pen.
		/// </summary>
		/// <value>The peru.</value>
		public static PdfPen Peru
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.Peru))
					{
						pen = penCache[KnownColor.Peru] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.Peru);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a Pink Pen.
		/// </summary>
		/// <value>The pink.</value>
		public static PdfPen Pink
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.Pink))
					{
						pen = penCache[KnownColor.Pink] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.Pink);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a Plum Pen.
		/// </summary>
		/// <value>The plum.</value>
		public static PdfPen Plum
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.Plum))
					{
						pen = penCache[KnownColor.Plum] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.Plum);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a PowderBlue Pen.
		/// </summary>
		/// <value>The powder blue.</value>
		public static PdfPen PowderBlue
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.PowderBlue))
					{
						pen = penCache[KnownColor.PowderBlue] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.PowderBlue);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a Purple Pen.
		/// </summary>
		/// <value>The purple.</value>
		public static PdfPen Purple
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.Purple))
					{
						pen = penCache[KnownColor.Purple] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.Purple);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a Red Pen.
		/// </summary>
		/// <value>The red.</value>
		public static PdfPen Red
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.Red))
					{
						pen = penCache[KnownColor.Red] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.Red);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a RosyBrown Pen.
		/// </summary>
		/// <value>The rosy brown.</value>
		public static PdfPen RosyBrown
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.RosyBrown))
					{
						pen = penCache[KnownColor.RosyBrown] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.RosyBrown);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a RoyalBlue Pen.
		/// </summary>
		/// <value>The royal blue.</value>
		public static PdfPen RoyalBlue
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.RoyalBlue))
					{
						pen = penCache[KnownColor.RoyalBlue] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.RoyalBlue);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a SaddleBrown Pen.
		/// </summary>
		/// <value>The saddle brown.</value>
		public static PdfPen SaddleBrown
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.SaddleBrown))
					{
						pen = penCache[KnownColor.SaddleBrown] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.SaddleBrown);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a Salmon Pen.
		/// </summary>
		/// <value>The salmon.</value>
		public static PdfPen Salmon
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.Salmon))
					{
						pen = penCache[KnownColor.Salmon] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.Salmon);
					}
					return pen;
				}
			}
		}

		/// <summary>
		/// Gets a SandyBrown Pen.
		/// </summary>
		/// <value>The sandy brown.</value>
		public static PdfPen SandyBrown
		{
			get
			{
				lock (penCache) 
				{
					PdfPen pen = null;
					if (penCache.ContainsKey(KnownColor.SandyBrown))
					{
						pen = penCache[KnownColor.SandyBrown] as PdfPen;
					}
					if (pen == null)
					{
						pen = Specified(KnownColor.SandyBrown);
					}
					return pen;
				}
			}
		}
	}
}
#endif

using System;
using System.Linq.Expressions;
using MellaRio.Core.Compatibility;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet.Shapes
{
	public class PicTile
	{
		public double OffsetX
		{
			get
			{
				// Stored in 1/12700 units, so 1.0 round-trips as 12700; the getter divides by a
				// double literal.
				return OX / 12700d;
			}
			set
			{
				// Adding 0.5 before flooring rounds half up for all values; -1.0
				// stores -12700.
				OX = (int)Math.Floor(value * 12700 + 0.5);
			}
		}
		
		public double OffsetY
		{
			get
			{
				return OY / 12700d;
			}
			set
			{
				OY = (int)Math.Floor(value * 12700 + 0.5);
			}
		}
		
		public double ScaleX
		{
			get
			{
				// Stored in thousandths, so the default 100000 reads back as 100.0 and 1.5 stores
				// 1500.
				return SX / 1000d;
			}
			set
			{
				SX = (int)(value * 1000 + 0.5);
			}
		}
		
		public double ScaleY
		{
			get
			{
				return SY / 1000d;
			}
			set
			{
				SY = (int)(value * 1000 + 0.5);
			}
		}
		
		public TileFlipMode TileFlipMode
		{
			get
			{
				return flipMode;
			}
			set
			{
				flipMode = value;
			}
		}
		
		public RectAlignmentType RectAlignmentType
		{
			get
			{
				return rectAligment;
			}
			set
			{
				rectAligment = value;
			}
		}		
		
		/// <summary>
		/// Copies every stored field, including flip mode and alignment, so the copy renders
		/// identically.
		/// </summary>
		internal void CopyFrom(PicTile tile)
		{
			OX = tile.OX;
			SX = tile.SX;
			OY = tile.OY;
			SY = tile.SY;
			flipMode = tile.flipMode;
			rectAligment = tile.rectAligment;			
		}		
		
		// Одинарные одинаковые прямые смещения по горизонтали.
		private int OX = 0;
		// Горизонтальный масштабный коэффициент.
		private int SX = 100000;
		// Одинарные одинаковые прямые смещения по вертикали.
		private int OY = 0;
		// Вертикальный масштабный коэффициент.
		private int SY = 100000;
		private TileFlipMode flipMode;
		/// <summary>
		/// Alignment defaults to TopLeft while flip mode keeps its enum default.
		/// </summary>
		private RectAlignmentType rectAligment = RectAlignmentType.TopLeft;
	}
}

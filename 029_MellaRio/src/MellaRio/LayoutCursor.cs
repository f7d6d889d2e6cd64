/*
 * Holds a layout position for a sheet context: two offsets derived from the styled cell's pixel
 * size, a step, a font index and an extent. Measure fills the offsets and extent, CopyFrom clones
 * every field except Host, and IsSameAs compares the offsets, step and resolved font.
 */
namespace MellaRio
{
	internal class LayoutCursor
	{
		internal ushort OffsetX;

		internal ushort OffsetY;

		internal ushort Step;

		internal int FontIndex;

		internal ushort Extent;

		internal SheetContext Host;

		internal LayoutCursor(SheetContext host, int extent, bool measure)
		{
			// A font index of -1 means no font is set, so GetCurrent returns null.
			this.FontIndex = -1;
			this.Host = host;
			this.Step = 1;
			if (measure)
			{
				this.Measure(extent);
			}
		}

		internal void Measure(int extent)
		{
			// Multiplies by 1440 and divides by rii(), adds 0.5 to round and subtracts 135. With
			// GetWidthPixels() = 100 and rii() = 96: 100 × 1440 / 96 = 1500, then 1500 + 0.5 − 135 = 1365.5,
			// which the cast truncates to 1365.
			this.OffsetX = (ushort)(this.Host.StyledCell.GetWidthPixels() * 20 * 72f / this.Host.Workbook.rii() + 0.5 - 135.0);
			this.OffsetY = (ushort)(this.Host.StyledCell.GetHeightPixels() * 20 * 72f / this.Host.Workbook.rii() + 0.5 - 135.0);
			// If either converted offset exceeds 32767, both are reset to zero.
			if (this.OffsetY > 32767 || this.OffsetX > 32767)
			{
				this.OffsetX = 0;
				this.OffsetY = 0;
			}
			// Extent is stored multiplied by 20, so 12 becomes 240.
			this.Extent = (ushort)(extent * 20);
		}

		internal void CopyFrom(LayoutCursor other)
		{
			this.OffsetX = other.OffsetX;
			this.OffsetY = other.OffsetY;
			this.Step = other.Step;
			this.FontIndex = other.FontIndex;
			this.Extent = other.Extent;
		}

		internal bool IsSameAs(LayoutCursor other, FontInfo2 font)
		{
			// With no font set, the result is false even if all other fields match.
			if (this.FontIndex == -1)
			{
				return false;
			}
			if (this.OffsetX != other.OffsetX)
			{
				return false;
			}
			if (this.OffsetY != other.OffsetY)
			{
				return false;
			}
			if (this.Step != other.Step)
			{
				return false;
			}
			return this.GetCurrent().IsFormatEqual(font);
		}

		internal FontInfo2 GetCurrent()
		{
			if (this.FontIndex != -1)
			{
				// Indexes above 4 are shifted down by one, so index 6 reads entry 5, while indexes
				// 0 to 4 are used as they are.
				return (FontInfo2)this.Host.Workbook.rht()[(this.FontIndex > 4) ? (this.FontIndex - 1) : this.FontIndex];
			}
			return null;
		}
	}
}

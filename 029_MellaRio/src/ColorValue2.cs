/*
 * Stores a color as a kind code, a 24-bit value and an optional list of effect entries, and turns
 * it into a concrete Color, a BGR int or a palette index. The low nibble of flags selects Auto,
 * Rgb, Theme, Indexed or SystemColor, bit 0x10 marks the value as theme-based, and the low 24 bits
 * of colorData hold the RGB value, theme index, palette index or system id. ResolveColor is the
 * core: the BGR, ARGB, palette-search and cross-workbook comparisons go through it, and it applies
 * the effect list last. Depending on the theme-based bit, tint is kept either as luminance entries
 * or as one scaled Tint entry.
 */
using System;
using System.Drawing;

internal partial class ColorValue2
{
	/// <summary>
	/// Only the low 24 bits are read as the color value; SetColor keeps the top byte unchanged.
	/// </summary>
	private uint colorData;

	/// <summary>
	/// Low nibble is the kind code (codes 5 to 15 read as Auto), bit 0x10 is the theme-based flag.
	/// </summary>
	private byte flags;

	/// <summary>
	/// Null and empty lists are treated alike by every reader here; Effects creates the list on
	/// first use.
	/// </summary>
	private EntryList4 effects;

	/// <summary>
	/// Only the theme bit is set, so a new value starts with kind code 0, which is Auto.
	/// </summary>
	internal ColorValue2(bool isThemeBased)
	{
		IsThemeBased = isThemeBased;
	}

	/// <summary>
	/// Auto returns defaultIndex, and SystemColor and Indexed return their stored value directly.
	/// Rgb and Theme colors are converted to BGR and searched in palette slots 8 to 63 first, then
	/// 0 to 7, so a color present in both ranges yields the higher slot. With no exact match, found
	/// is false and defaultIndex comes back.
	/// </summary>
	internal int ResolveComponent(WorkbookContext context, int defaultIndex, out bool found)
	{
		found = true;
		FormulaErrorKind kind = Kind();
		switch (kind)
		{
		case FormulaErrorKind.Auto:
			return defaultIndex;
		case FormulaErrorKind.SystemColor:
			return Rgb();
		case FormulaErrorKind.Indexed:
			return Rgb();
		default:
		{
			int bgr = ToBgr(context.GetWorkbook());
			ColorPalette2 palette = context.GetPalette();
			for (int i = 8; i <= 63; i++)
			{
				int paletteColor = (int)palette.IndexedColors()[i];
				if (bgr == paletteColor)
				{
					return i;
				}
			}
			for (int i = 0; i < 8; i++)
			{
				int paletteColor = (int)palette.IndexedColors()[i];
				if (bgr == paletteColor)
				{
					return i;
				}
			}
			found = false;
			return defaultIndex;
		}
		}
	}

	/// <summary>
	/// Same lookup as ResolveComponent, but when no slot matches exactly it returns the palette's
	/// closest index instead of the default, still with found set to false.
	/// </summary>
	internal int ResolveSetting(WorkbookContext context, int defaultIndex, out bool found)
	{
		found = true;
		FormulaErrorKind kind = Kind();
		switch (kind)
		{
		case FormulaErrorKind.Auto:
			return defaultIndex;
		case FormulaErrorKind.SystemColor:
			return Rgb();
		case FormulaErrorKind.Indexed:
			return Rgb();
		default:
		{
			int bgr = ToBgr(context.GetWorkbook());
			ColorPalette2 palette = context.GetPalette();
			for (int i = 8; i <= 63; i++)
			{
				int paletteColor = (int)palette.IndexedColors()[i];
				if (bgr == paletteColor)
				{
					return i;
				}
			}
			for (int i = 0; i < 8; i++)
			{
				int paletteColor = (int)palette.IndexedColors()[i];
				if (bgr == paletteColor)
				{
					return i;
				}
			}
			found = false;
			return palette.FindClosestIndex(bgr);
		}
		}
	}

	/// <summary>
	/// Auto and SystemColor both count as system colors.
	/// </summary>
	internal bool IsSystem()
	{
		if (Kind() != FormulaErrorKind.Auto)
		{
			return Kind() == FormulaErrorKind.SystemColor;
		}
		return true;
	}

	/// <summary>
	/// Clears only the kind nibble, keeping the theme bit. True leaves kind code 0 (Auto), false
	/// sets code 1 (Rgb).
	/// </summary>
	internal void IsSystem(bool value)
	{
		flags &= 240;
		if (value)
		{
			return;
		}
		flags |= 1;
	}

	internal FormulaErrorKind Kind()
	{
		byte b = (byte)(flags & 0xF);
		switch (b)
		{
		case 0:
			return FormulaErrorKind.Auto;
		case 1:
			return FormulaErrorKind.Rgb;
		case 2:
			return FormulaErrorKind.Theme;
		case 3:
			return FormulaErrorKind.Indexed;
		case 4:
			return FormulaErrorKind.SystemColor;
		default:
			return FormulaErrorKind.Auto;
		}
	}

	internal bool IsThemeBased
	{
		get
		{
			return (byte)(flags & 0x10) != 0;
		}
		set
		{
			flags &= 239;
			if (!value)
			{
				return;
			}
			flags |= 16;
		}
	}

	/// <summary>
	/// Raw stored value, whatever the kind: an RGB value, a theme or palette index, or a system id.
	/// </summary>
	internal int Rgb()
	{
		return (int)colorData & 0xFFFFFF;
	}

	/// <summary>
	/// Returns -1 for Auto and SystemColor. Otherwise red and blue are swapped in the resolved
	/// color, so 0x112233 becomes 0x332211.
	/// </summary>
	internal int ToBgr(Workbook2 workbook)
	{
		int kindFlags = flags & 0xF;
		if (kindFlags == 0)
		{
			return -1;
		}
		if (kindFlags == 4)
		{
			return -1;
		}
		int argb = ResolveArgb(workbook);
		int blue = argb & 0xFF;
		int green = (argb & 0xFF00) >> 8;
		int red = (argb & 0xFF0000) >> 16;
		return (blue << 16) + (green << 8) + red;
	}

	/// <summary>
	/// Auto, SystemColor and codes read as Auto yield Color.Empty before any lookup. Rgb builds the
	/// color from the 24 bits, Theme indexes the workbook color scheme, and Indexed indexes the
	/// sheets' palette.
	/// </summary>
	internal Color ResolveColor(Workbook2 workbook)
	{
		Color result = Color.Empty;
		int rgb = (int)colorData & 0xFFFFFF;
		int kindFlags = flags & 0xF;
		switch (Kind())
		{
		case FormulaErrorKind.Auto:
		case FormulaErrorKind.SystemColor:
			return Color.Empty;
		}
		switch (kindFlags)
		{
		case 0:
			return Color.Empty;
		case 1:
			result = Color.FromArgb(rgb);
			break;
		case 2:
			result = workbook.colorScheme.GetColor(rgb);
			break;
		case 3:
			result = workbook.Sheets().GetPalette().GetColor(rgb);
			break;
		case 4:
			return Color.Empty;
		}
		// Effects apply to every resolved kind, and the theme bit tells the list how to apply
		// them.
		if (effects == null || effects.Count == 0)
		{
			return result;
		}
		return effects.ApplyEffects(result, IsThemeBased);
	}

	/// <summary>
	/// Alpha is masked off, so an empty color gives 0 and the result is always between 0 and
	/// 0xFFFFFF.
	/// </summary>
	internal int ResolveArgb(Workbook2 workbook)
	{
		Color color = ResolveColor(workbook);
		return color.ToArgb() & 0xFFFFFF;
	}

	internal void ClearEffects()
	{
		effects = null;
	}

	/// <summary>
	/// Resets the kind code but keeps the theme bit and any effects. Auto still stores the value,
	/// yet Kind keeps reporting Auto.
	/// </summary>
	internal void SetColor(FormulaErrorKind kind, int color)
	{
		flags &= 240;
		colorData &= 4278190080u;
		switch (kind)
		{
		case FormulaErrorKind.Theme:
			colorData |= (uint)color;
			flags |= 2;
			break;
		case FormulaErrorKind.Rgb:
			colorData |= (uint)color;
			flags |= 1;
			break;
		case FormulaErrorKind.Indexed:
			colorData |= (uint)color;
			flags |= 3;
			break;
		case FormulaErrorKind.Auto:
			colorData |= (uint)color;
			break;
		case FormulaErrorKind.SystemColor:
			colorData |= (uint)color;
			flags |= 4;
			break;
		}
	}

	/// <summary>
	/// Positive tint moves toward white, negative toward black, and the result is truncated.
	/// Channel 100 with tint 0.5 gives 50 + 127.5 = 177; with tint -0.25 it gives 75.
	/// </summary>
	internal static int ShadeChannel(int channel, double tint)
	{
		if (tint > 0.0)
		{
			double shaded = channel * (1.0 - tint) + (255.0 - 255.0 * (1.0 - tint));
			return (int)shaded;
		}
		if (tint < 0.0)
		{
			double shaded = channel * (1.0 + tint);
			return (int)shaded;
		}
		return channel;
	}

	/// <summary>
	/// Compares stored values only and never resolves through a workbook. Any two system colors
	/// match even if their ids differ.
	/// </summary>
	internal bool IsSameAs(ColorValue2 other)
	{
		if (IsSystem())
		{
			return other.IsSystem();
		}
		if (other.IsSystem())
		{
			return false;
		}
		if (Kind() != other.Kind())
		{
			return false;
		}
		if ((colorData & 0xFFFFFFu) != (other.colorData & 0xFFFFFFu))
		{
			return false;
		}
		return HasSameEffects(other);
	}

	/// <summary>
	/// Rgb against Indexed and Indexed across two workbooks compare the resolved RGB, because a
	/// palette index means different colors in different workbooks. Indexed comparisons ignore
	/// effects, while Rgb against Rgb and Theme against Theme also need equal effects.
	/// </summary>
	internal bool IsEqualTo(ColorValue2 other, Workbook2 workbook, Workbook2 otherWorkbook)
	{
		FormulaErrorKind kind = Kind();
		FormulaErrorKind otherKind = other.Kind();
		switch (kind)
		{
		case FormulaErrorKind.Auto:
		case FormulaErrorKind.SystemColor:
			switch (otherKind)
			{
			case FormulaErrorKind.Auto:
			case FormulaErrorKind.SystemColor:
				return true;
			default:
				return false;
			}
		case FormulaErrorKind.Rgb:
			switch (otherKind)
			{
			case FormulaErrorKind.Rgb:
				if ((colorData & 0xFFFFFFu) != (other.colorData & 0xFFFFFFu))
				{
					return false;
				}
				return HasSameEffects(other);
			case FormulaErrorKind.Indexed:
				return ResolveArgb(workbook) == other.ResolveArgb(otherWorkbook);
			default:
				return false;
			}
		case FormulaErrorKind.Indexed:
			switch (otherKind)
			{
			case FormulaErrorKind.Rgb:
				return ResolveArgb(workbook) == other.ResolveArgb(otherWorkbook);
			case FormulaErrorKind.Indexed:
				if ((object)workbook != (object)otherWorkbook)
				{
					return ResolveArgb(workbook) == other.ResolveArgb(otherWorkbook);
				}
				return (colorData & 0xFFFFFFu) == (other.colorData & 0xFFFFFFu);
			default:
				return false;
			}
		case FormulaErrorKind.Theme:
			if (otherKind != FormulaErrorKind.Theme)
			{
				return false;
			}
			if ((colorData & 0xFFFFFFu) != (other.colorData & 0xFFFFFFu))
			{
				return false;
			}
			return HasSameEffects(other);
		default:
			return true;
		}
	}

	/// <summary>
	/// A null list equals an empty one, so clearing the effects never makes two colors differ.
	/// </summary>
	internal bool HasSameEffects(ColorValue2 other)
	{
		if (effects == null || effects.Count == 0)
		{
			return other.effects == null || other.effects.Count == 0;
		}
		if (other.effects == null || other.effects.Count == 0)
		{
			return false;
		}
		return effects.HasSameEntries(other.effects);
	}

	/// <summary>
	/// For non-system colors, an empty color is replaced by fallback, and only the RGB bits are
	/// compared. A system color matches an empty color, and otherwise it matches only when that
	/// color equals fallback exactly.
	/// </summary>
	internal bool ColorsMatch(Color color, Color fallback, Workbook2 workbook)
	{
		if (!IsSystem())
		{
			Color resolved = ResolveColor(workbook);
			if (color.IsEmpty)
			{
				return (resolved.ToArgb() & 0xFFFFFF) == (fallback.ToArgb() & 0xFFFFFF);
			}
			return (resolved.ToArgb() & 0xFFFFFF) == (color.ToArgb() & 0xFFFFFF);
		}
		if (color.IsEmpty)
		{
			return true;
		}
		return color == fallback;
	}

	/// <summary>
	/// Exact negation of IsSameAs.
	/// </summary>
	internal bool IsDifferentFrom(ColorValue2 other)
	{
		if (IsSystem())
		{
			return !other.IsSystem();
		}
		if (other.IsSystem())
		{
			return true;
		}
		if (Kind() != other.Kind())
		{
			return true;
		}
		if ((colorData & 0xFFFFFFu) != (other.colorData & 0xFFFFFFu))
		{
			return true;
		}
		return !HasSameEffects(other);
	}

	/// <summary>
	/// Exact negation of IsEqualTo, with the same resolution rules.
	/// </summary>
	internal bool DiffersFrom(ColorValue2 other, Workbook2 workbook, Workbook2 otherWorkbook)
	{
		FormulaErrorKind kind = Kind();
		FormulaErrorKind otherKind = other.Kind();
		switch (kind)
		{
		case FormulaErrorKind.Auto:
		case FormulaErrorKind.SystemColor:
			switch (otherKind)
			{
			case FormulaErrorKind.Auto:
			case FormulaErrorKind.SystemColor:
				return false;
			default:
				return true;
			}
		case FormulaErrorKind.Rgb:
			switch (otherKind)
			{
			case FormulaErrorKind.Rgb:
				if ((colorData & 0xFFFFFFu) != (other.colorData & 0xFFFFFFu))
				{
					return true;
				}
				return !HasSameEffects(other);
			case FormulaErrorKind.Indexed:
				return ResolveArgb(workbook) != other.ResolveArgb(otherWorkbook);
			default:
				return true;
			}
		case FormulaErrorKind.Indexed:
			switch (otherKind)
			{
			case FormulaErrorKind.Rgb:
				return ResolveArgb(workbook) != other.ResolveArgb(otherWorkbook);
			case FormulaErrorKind.Indexed:
				if ((object)workbook != (object)otherWorkbook)
				{
					return ResolveArgb(workbook) != other.ResolveArgb(otherWorkbook);
				}
				return (colorData & 0xFFFFFFu) != (other.colorData & 0xFFFFFFu);
			default:
				return true;
			}
		case FormulaErrorKind.Theme:
			if (otherKind != FormulaErrorKind.Theme)
			{
				return true;
			}
			if ((colorData & 0xFFFFFFu) != (other.colorData & 0xFFFFFFu))
			{
				return true;
			}
			return !HasSameEffects(other);
		default:
			return false;
		}
	}

	internal double Tint()
	{
		if (effects == null)
		{
			return 0.0;
		}
		// A non-theme tint is stored in 1/100000 units, so 0.25 is stored as 25000. The setter
		// rounds to the nearest unit.
		return IsThemeBased ? ComputeTint() : (Effects.GetValue(OptionKind2.Tint) / 100000f);
	}

	/// <summary>
	/// A theme-based color stores the tint as luminance entries, and any other color stores it as
	/// one Tint entry.
	/// </summary>
	internal void Tint(double value)
	{
		if (IsThemeBased)
		{
			SetTint(value);
			return;
		}
		Effects.SetValue(OptionKind2.Tint, (int)Math.Round(value * 100000.0, MidpointRounding.AwayFromZero));
	}

	/// <summary>
	/// Reading through Effects creates an empty list when none exists. One LumMod entry gives a
	/// tint of zero or below. A LumMod and LumOff pair summing to CentiUnitsPerUnit gives a
	/// positive tint equal to LumOff over that constant. Any other list layout reads as 0.
	/// </summary>
	internal double ComputeTint()
	{
		EntryList4 entries = Effects;
		if (entries.Count == 1)
		{
			CacheSlot entry = entries[0];
			if (entry.Source != OptionKind2.LumMod)
			{
				return 0.0;
			}
			return (double)(entry.Index - ExcelConstants.CentiUnitsPerUnit) * 1.0 / (double)ExcelConstants.CentiUnitsPerUnit;
		}
		if (entries.Count == 2)
		{
			CacheSlot lumMod = null;
			CacheSlot lumOff = null;
			for (int i = 0; i < entries.Count; i++)
			{
				CacheSlot entry = entries[i];
				switch (entry.Source)
				{
				case OptionKind2.LumMod:
					lumMod = entry;
					break;
				case OptionKind2.LumOff:
					lumOff = entry;
					break;
				}
			}
			if (lumMod != null && lumOff != null && lumMod.Index + lumOff.Index == ExcelConstants.CentiUnitsPerUnit)
			{
				return (double)(ExcelConstants.CentiUnitsPerUnit - lumMod.Index) * 1.0 / (double)ExcelConstants.CentiUnitsPerUnit;
			}
		}
		return 0.0;
	}

	/// <summary>
	/// Removes every luminance, saturation, shade and tint entry first; the i-- keeps the loop from
	/// skipping the entry that slides into the removed slot. Tint 0.25 adds LumMod 75000 and LumOff
	/// 25000, tint -0.25 adds only LumMod 75000, and 0 leaves neither.
	/// </summary>
	internal void SetTint(double tint)
	{
		IsThemeBased = true;
		EntryList4 entries = Effects;
		for (int i = 0; i < entries.Count; i++)
		{
			CacheSlot entry = entries[i];
			if (entry.Source == OptionKind2.Lum || entry.Source == OptionKind2.Sat || entry.Source == OptionKind2.LumMod || entry.Source == OptionKind2.LumOff || entry.Source == OptionKind2.Shade || entry.Source == OptionKind2.Tint)
			{
				entries.RemoveAt(i--);
			}
		}
		if (tint > 0.0)
		{
			entries.CreateEntry(OptionKind2.LumMod, 100000 - (int)(tint * 100000.0));
			entries.CreateEntry(OptionKind2.LumOff, (int)(tint * 100000.0));
		}
		else if (tint != 0.0)
		{
			entries.CreateEntry(OptionKind2.LumMod, 100000 - (int)(Math.Abs(tint) * 100000.0));
		}
	}

	/// <summary>
	/// Unlike Effects, this returns null when no list exists.
	/// </summary>
	internal EntryList4 GetEffects()
	{
		return effects;
	}

	internal EntryList4 Effects
	{
		get
		{
			while (effects == null)
			{
				effects = new EntryList4();
			}
			return effects;
		}
	}

	/// <summary>
	/// A new list is built for a non-empty source, so later adding or removing entries on one color
	/// does not change the other's list.
	/// </summary>
	internal void CopyFrom(ColorValue2 other)
	{
		colorData = other.colorData;
		flags = other.flags;
		if (other.effects != null)
		{
			effects = new EntryList4();
			effects.CopyEntriesFrom(other.effects);
		}
		else
		{
			effects = null;
		}
	}
}

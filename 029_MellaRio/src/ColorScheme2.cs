/*
 * Holds a named set of twelve color slots and builds, copies and looks up their colors. The
 * parameterless constructor fills every slot with a built-in default through ResetColors and
 * CreateDefaultColor, which in turn uses CreateColor. The constructor that takes a color array
 * fills only as many slots as the array has entries and names each slot by its position. Lookups
 * by index or by name return Color.Empty instead of failing when the index falls outside the
 * array.
 */
using System;
using System.Drawing;

internal partial class ColorScheme2
{
	internal string Name = string.Empty;

	/// <summary>
	/// Twelve slots; constructors and CopyFrom all rebuild it at this size.
	/// </summary>
	internal ColorSetting2[] Colors = new ColorSetting2[12];

	internal ColumnWidthCalculator WidthCalculator = new ColumnWidthCalculator();

	internal ColorScheme2(string name, Color[] colors)
	{
        int i;
        ColorSetting2 setting;
		this.Name = name;
		this.Colors = new ColorSetting2[12];
		// The array must have at most twelve entries, or the store into Colors throws
		// IndexOutOfRangeException; slots past its length stay null here because ResetColors is
		// not called.
		for (i = 0; i < colors.Length; i++)
		{
			setting = new ColorSetting2();
			setting.SetColor(colors[i]);
			this.Colors[i] = setting;
			setting.Name = EnumTextConverter2.FormatIndex(i);
		}
	}

	internal void CopyFrom(ColorScheme2 source)
	{
        int i;
        ColorSetting2 setting;
		this.Name = source.Name;
		// Each slot gets a new ColorSetting2, so later changes to this scheme do not touch the
		// source's settings; only Name and color are copied, and WidthCalculator is kept as it is.
		this.Colors = new ColorSetting2[12];
		for (i = 0; i < source.Colors.Length; i++)
		{
			setting = new ColorSetting2();

			setting.Name = source.Colors[i].Name;
			setting.SetColor(source.Colors[i].GetColor());
			this.Colors[i] = setting;
		}

    }

	internal bool HasCustomName()
	{
        // Case-insensitive compare, so any casing of the no-theme name counts as not custom.
        if (String.Compare(this.Name, theme.NOTHEME_NAME, true) != 0)
        {
            return true;
        }
		return false;
	}

    internal ColorScheme2()
    {
        this.Name = string.Empty;
        this.Colors = new ColorSetting2[12];
        this.WidthCalculator = new ColumnWidthCalculator();

        // The array is freshly allocated, so every slot is null and all twelve receive defaults.
        this.ResetColors();
    }

	internal Color GetColor(int index)
	{
        if (index < 0)
            return Color.Empty;

		// For example, index 12 exceeds the last index 11 and yields Color.Empty.
		if (index > this.Colors.Length - 1)
		{
			return Color.Empty;
		}

        return Colors[index].GetColor();
	}

	internal Color GetColorByName(string name)
	{
        if (name == null)
        {
			return Color.Empty;
		}

		// An unmatched name reaches GetColor, whose range checks turn any out-of-range index into
		// Color.Empty.
		int index = EnumTextConverter2.MatchIndex(name);
		return this.GetColor(index);
	}

	internal void ResetColors()
	{
		for (int i = 0; i < 12; i++)
		{
            ColorSetting2 setting = Colors[i];
            // Only empty slots are filled, so colors already set are preserved.
            if (setting != null)
                continue;

			this.Colors[i] = this.CreateDefaultColor(i);
        }
    }

	private ColorSetting2 CreateDefaultColor(int index)
	{
		switch (index)
		{
		case 0:
		{
				ColorSetting2 setting = new ColorSetting2();

				setting.Name = theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME;
				setting.SetColor(EnumTextConverter2.ParseHexColor(theme.SCHEMECOLOR_NAME_WHITE));
				// Only slots 0 and 1 are flagged automatic and given a description; the other
				// slots get just a name and a color.
				setting.SetAutomatic(true);
				setting.Description = theme.SCHEMECOLOR_NAME_WHITE;
				return setting;
		}
		case 1:
		{
				ColorSetting2 setting = new ColorSetting2();

				setting.Name = theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME;
				setting.SetColor(EnumTextConverter2.ParseHexColor(theme.SCHEMECOLOR_NAME_BLACK));
				setting.SetAutomatic(true);
				setting.Description = theme.SCHEMECOLOR_NAME_BLACK;
				return setting;
        }
		case 2:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_TEXT2);
		case 3:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_WHITE);
		case 4:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_TEXT1);
		case 5:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_ACCENT1);
		case 6:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_BACKGROUND2);
		case 7:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_TEXT2);
		case 8:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_ACCENT2);
		case 9:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_ACCENT3);
		case 10:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_ACCENT4);
		case 11:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_ACCENT5);
		// ResetColors only passes 0 to 11, so this branch is reached only by other indexes.
		default:
			return this.CreateColor(theme.SCHEMECOLOR_OUT_SRGBCLR_TAGNAME, theme.SCHEMECOLOR_NAME_ACCENT6);
		}
	}

	private ColorSetting2 CreateColor(string name, string color)
	{
		ColorSetting2 setting = new ColorSetting2();
		setting.Name = name;
		setting.SetColor(EnumTextConverter2.ParseHexColor(color));
		return setting;
	}
}

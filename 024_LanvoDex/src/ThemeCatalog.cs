/*
 * Describes theme colors and lines for style indices 1 to 48. Each public method validates the
 * index and then splits it: the column (index - 1) % 8 picks colors and modifiers, and the group
 * (index - 1) / 8 picks a line style, width, effects or reference from six-entry tables. Index 41
 * and indices 33 to 40 are special-cased.
 */
using ThemeColor = LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor;

internal class ThemeCatalog {
	
	/// <summary>
	/// Indexed by column: columns 0 and 1 come from ColorFactory, and columns 2 to 7 each hold one
	/// accent, Accent1 to Accent6.
	/// </summary>
	private static readonly object[] colorSets = new object[] {
		ColorFactory.mad,
		ColorFactory.maf,
		new ThemeColor[] { ThemeColor.Accent1 },
		new ThemeColor[] { ThemeColor.Accent2 },
		new ThemeColor[] { ThemeColor.Accent3 },
		new ThemeColor[] { ThemeColor.Accent4 },
		new ThemeColor[] { ThemeColor.Accent5 },
		new ThemeColor[] { ThemeColor.Accent6 }
	};
	
	/// <summary>
	/// Parallel to colorSets, and the accent columns carry no modifiers.
	/// </summary>
	private static readonly object[] modifierSets = new object[] {
		ColorFactory.mae,
		ColorFactory.mag,
		null,
		null,
		null,
		null,
		null,
		null
	};
	
	/// <summary>
	/// One entry per group of eight indices, so index 48 uses entry 5.
	/// </summary>
	private static readonly int[] lineStyles = new int[] { 0, 0, 2, 2, 0, 2 };
	
	/// <summary>
	/// Left zero-filled, so alternate records always get style 0.
	/// </summary>
	private static readonly int[] alternateLineStyles = new int[6];
	
	/// <summary>
	/// Widths are in pixels, and CreateVariant converts them to EMU.
	/// </summary>
	private static readonly int[] lineWidths = new int[] { 3, 5, 5, 7, 5, 5 };
	
	/// <summary>
	/// Groups 0 and 4 have no effects, so GetSlot returns null for indices 1 to 8 and 33 to 40.
	/// </summary>
	private static readonly ColorEffects[] effects = new ColorEffects[] {
		null,
		new ColorEffects(0, ThemeColor.Dark1, (INodeCollection)null),
		new ColorEffects(1, ThemeColor.Dark1, (INodeCollection)null),
		new ColorEffects(2, ThemeColor.Dark1, (INodeCollection)null),
		null,
		new ColorEffects(2, ThemeColor.Dark1, (INodeCollection)null)
	};
	
	private static readonly ColorReference[] references = new ColorReference[] {
		null,
		new ColorReference(0, ThemeColor.Light1, (INodeCollection)null),
		null,
		null,
		null,
		null
	};
	
	internal static ColorReference CreateVariant(int index) {
		ValidateIndex(index);
		// For example, index 12 gives group 1 and column 3, which means Accent2 with a 5-pixel
		// line.
		int group = (index - 1) / 8;
		ThemeColor[] colors = GetColors(index);
		INodeCollection[] modifiers = GetModifiers(index);
		float width = (float)UnitConverter.PixelsToEmu(lineWidths[group]);
		return new ColorReference(0, colors, modifiers, (double)width);
	}
	
	internal static LineStyle3 CreateRecord(int index, bool useAlternate) {
		ValidateIndex(index);
		int group = (index - 1) / 8;
		int style;
		if (useAlternate) {
			style = alternateLineStyles[group];
		} else {
			style = lineStyles[group];
		}
		ThemeColor[] colors = GetColors(index);
		INodeCollection[] modifiers = GetModifiers(index);
		return new LineStyle3(style, colors, modifiers);
	}
	
	internal static ColorReference GetVariant(int index) {
		ValidateIndex(index);
		int group = (index - 1) / 8;
		// Only group 1 (indices 9 to 16) has a table entry, so other groups yield null unless the
		// switch below replaces it.
		ColorReference reference = references[group];
		// Indices 33 to 40 get Dark1, a ColorFactory pair, or Accent1 to Accent6, most of them
		// with mam(50d) as the modifier.
		switch (index) {
			case 33:
				reference = new ColorReference(0, ThemeColor.Dark1, (INodeCollection)ColorFactory.mam(50d));
				break;
			case 34:
				reference = new ColorReference(0, ColorFactory.mah, ColorFactory.mai);
				break;
			case 35:
				reference = new ColorReference(0, ThemeColor.Accent1, (INodeCollection)ColorFactory.mam(50d));
				break;
			case 36:
				reference = new ColorReference(0, ThemeColor.Accent2, (INodeCollection)ColorFactory.mam(50d));
				break;
			case 37:
				reference = new ColorReference(0, ThemeColor.Accent3, (INodeCollection)ColorFactory.mam(50d));
				break;
			case 38:
				reference = new ColorReference(0, ThemeColor.Accent4, (INodeCollection)ColorFactory.mam(50d));
				break;
			case 39:
				reference = new ColorReference(0, ThemeColor.Accent5, (INodeCollection)ColorFactory.mam(50d));
				break;
			case 40:
				reference = new ColorReference(0, ThemeColor.Accent6, (INodeCollection)ColorFactory.mam(50d));
				break;
		}
		return reference;
	}
	
	internal static ColorReference CreateSimpleVariant(int index) {
		ValidateIndex(index);
		ThemeColor[] colors = GetColors(index);
		INodeCollection[] modifiers = GetModifiers(index);
		return new ColorReference(0, colors, modifiers);
	}
	
	internal static ColorEffects GetSlot(int index) {
		ValidateIndex(index);
		int group = (index - 1) / 8;
		ColorEffects slot = effects[group];
		return slot;
	}
	
	private static void ValidateIndex(int index) {
		int key = 1;
		// Accepts 1 to 48 inclusive, and any other value throws ArgumentException before any table
		// is read.
		if (index < 1 || index > 48) {
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
	}
	
	private static ThemeColor[] GetColors(int index) {
		int column = (index - 1) % 8;
		ThemeColor[] colors = (ThemeColor[])colorSets[column];
		// Index 41 falls in column 0 but takes ColorFactory.maj instead of mad.
		if (index == 41) {
			colors = ColorFactory.maj;
		}
		return colors;
	}
	
	private static INodeCollection[] GetModifiers(int index) {
		int column = (index - 1) % 8;
		INodeCollection[] modifiers = (INodeCollection[])modifierSets[column];
		if (index == 41) {
			modifiers = ColorFactory.mak;
		}
		return modifiers;
	}
}

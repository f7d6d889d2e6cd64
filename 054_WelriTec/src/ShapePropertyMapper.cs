/// <summary>
/// Collects boolean shape properties by key and later writes a subset of them as one group through
/// a PropertyWriter. ApplyProperty must run before Flush, because only true values for keys 120,
/// 124, 125 and 828 raise setCount. Flush writes nothing while setCount is zero; otherwise it opens
/// the group, writes five name/value entries with igt and closes the group.
/// </summary>
internal class ShapePropertyMapper
{
	private PropertyWriter writer;

	private int setCount;

	private string value119;

	private string value120;

	private string value121;

	private string value122;

	private string value123;

	private string value124;

	private string value125;

	private string value126;

	private string value127;

	private string value828;

	internal ShapePropertyMapper(PropertyWriter writer)
	{
		this.writer = writer;
	}

	/// <summary>
	/// Unknown keys are ignored. For the cases that cast, value must be a boxed bool, or the
	/// unboxing throws.
	/// </summary>
	internal void ApplyProperty(int key, object value)
	{
		switch (key)
		{
		case 119:
			value119 = ValueFormatter.FormatBoolIfChanged(value, false);
			return;
		case 120:
			if ((bool)value)
			{
				value120 = ValueFormatter.FormatBoxedBool(value);
				// Applying the same key twice counts twice, which only matters for the
				// greater-than-zero test in Flush.
				setCount++;
			}
			return;
		case 121:
			value121 = ValueFormatter.FormatBoolIfChanged(value, false);
			return;
		case 122:
			value122 = ValueFormatter.FormatBoolIfChanged(value, false);
			return;
		case 123:
			value123 = ValueFormatter.FormatBoolIfChanged(value, false);
			return;
		case 124:
			if ((bool)value)
			{
				value124 = ValueFormatter.FormatBoolIfChanged(value, false);
				setCount++;
			}
			return;
		case 125:
			if ((bool)value)
			{
				value125 = ValueFormatter.FormatBoolIfChanged(value, false);
				setCount++;
			}
			return;
		case 126:
			value126 = ValueFormatter.FormatBoolIfChanged(value, false);
			return;
		case 127:
			value127 = ValueFormatter.FormatBoolIfChanged(value, false);
			return;
		case 828:
			if ((bool)value)
			{
				value828 = ValueFormatter.FormatBoolIfChanged(value, false);
				setCount++;
			}
			return;
		}
	}

	internal void Flush()
	{
		int stringKey = 15;
		if (setCount <= 0)
		{
			return;
		}
		writer.__nef2d127de37b942baad06145(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
		writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
		// Fields whose key never arrived as true are still null when passed to igt here.
		writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), value120);
		writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), value124);
		writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), value125);
		writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), value828);
		writer.__n2c624232cdd221771294dfbb();
	}
}

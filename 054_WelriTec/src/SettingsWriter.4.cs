/*
 * Gathers shape properties that arrive by numeric id, turning most of them into strings as they
 * come, and later writes them all through a PropertyWriter. SetField can be called in any order
 * before Save, and ids it does not handle change nothing. PrimaryName is never set by SetField, so
 * the caller must assign it through the property. Save writes nothing unless the data, the
 * secondary name or the second colour was set.
 */
using System.Drawing;
using Spire.CompoundFile.Doc;

internal partial class SettingsWriter
{
	private readonly PropertyWriter writer;

	private readonly ExportOptions2 options;

	/// <summary>
	/// Raw bytes from id 4102; they also decide whether Save writes the secondary name.
	/// </summary>
	private byte[] data;

	private string primaryName;

	private string headerValue;

	private string secondaryName;

	/// <summary>
	/// Formatted numbers and flags below stay null until their ids arrive.
	/// </summary>
	private string number1;

	private string number2;

	private string number3;

	private string number4;

	private string color1;

	private string number5;

	private string number6;

	private string number7;

	private string color2;

	private string flag1;

	private string flag2;

	private string option1;

	private string option2;

	private string flag3;

	private string color3;

	internal SettingsWriter(ShapeObject2 shapeObject, PropertyWriter propertyWriter, ExportOptions2 exportOptions)
	{
		this.writer = propertyWriter;
		this.shape = shapeObject;
		this.options = exportOptions;
	}

	/// <summary>
	/// The casts throw InvalidCastException when the boxed type differs, so id 268 and id 282 need
	/// a boxed int and id 263 needs a Color.
	/// </summary>
	internal void SetField(int id, object value)
	{
		switch (id)
		{
		case 256:
			this.number1 = ValueFormatter.FormatNullableInt(value);
			break;
		case 257:
			this.number2 = ValueFormatter.FormatNullableInt(value);
			break;
		case 258:
			this.number3 = ValueFormatter.FormatNullableInt(value);
			break;
		case 259:
			this.number4 = ValueFormatter.FormatNullableInt(value);
			break;
		case 263:
			this.color1 = ColorStringConverter.FormatColor((Color)value);
			break;
		case 264:
			this.number5 = ValueFormatter.FormatNullableInt(value);
			break;
		case 265:
			this.number6 = ValueFormatter.FormatNullableInt(value);
			break;
		case 266:
			this.number7 = ValueFormatter.FormatNullableInt(value);
			break;
		case 268:
		{
			// Reads the int as ARGB, swaps red and blue and forces alpha to 239; for example,
			// 0x000000FF (B=255) becomes A=239, R=255, G=0, B=0.
			Color color2 = Color.FromArgb((int)value);
			this.color2 = ColorStringConverter.FormatColor(Color.FromArgb(239, (int)color2.B, (int)color2.G, color2.R));
			break;
		}
		case 282:
		{
			// Makes the same red and blue swap but keeps the original alpha.
			Color color = Color.FromArgb((int)value);
			this.color3 = ColorStringConverter.FormatColor(Color.FromArgb(color.A, (int)color.B, (int)color.G, color.R));
			break;
		}
		case 313:
			this.flag1 = ValueFormatter.FormatBoxedBool(value);
			break;
		case 316:
			this.flag2 = ValueFormatter.FormatBoxedBool(value);
			break;
		case 317:
			this.option1 = ValueFormatter.FormatBoolIfChanged(value, false);
			break;
		case 318:
			this.option2 = ValueFormatter.FormatBoolIfChanged(value, false);
			break;
		case 319:
			this.flag3 = ValueFormatter.FormatBoxedBool(value);
			break;
		// Ids 4102 to 4104 are stored as given, without formatting.
		case 4102:
			this.data = (byte[])value;
			break;
		case 4103:
			this.headerValue = (string)value;
			break;
		case 4104:
			this.secondaryName = (string)value;
			break;
		}
	}

	internal void Save()
	{
		int key = 4;
		// With none of the three set, Save returns before any call on the writer.
		if (this.data == null && this.secondaryName == null && this.color2 == null)
		{
			return;
		}
		this.writer.__nef2d127de37b942baad06145(ClipboardData.b("", key));
		this.writer.igt(this.options.__nd4735e3a265e16eee03f5971(), this.primaryName);
		// The string != compares values, so a secondary name equal to the primary one is skipped.
		if (this.data != null && this.secondaryName != this.primaryName)
		{
			this.writer.igt(this.options.__n4e07408562bedb8b60ce05c1(), this.secondaryName);
		}
		this.writer.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", key), this.headerValue);
		this.writer.igt(ClipboardData.b("", key), this.number1);
		this.writer.igt(ClipboardData.b("", key), this.number2);
		this.writer.igt(ClipboardData.b("", key), this.number3);
		this.writer.igt(ClipboardData.b("", key), this.number4);
		this.writer.igt(ClipboardData.b("", key), this.color1);
		this.writer.igt(ClipboardData.b("", key), this.number5);
		this.writer.igt(ClipboardData.b("", key), this.number6);
		this.writer.igt(ClipboardData.b("", key), this.number7);
		this.writer.igt(ClipboardData.b("", key), this.option1);
		this.writer.igt(ClipboardData.b("", key), this.option2);
		this.writer.igt(ClipboardData.b("", key), this.color2);
		this.writer.igt(ClipboardData.b("", key), this.color3);
		this.writer.__n2c624232cdd221771294dfbb();
	}

	/// <summary>
	/// Returns the stored array itself, so changes made by a caller reach this object.
	/// </summary>
	internal byte[] Data
	{
		get
		{
			return this.data;
		}
	}

	internal string PrimaryName
	{
		get
		{
			return this.primaryName;
		}
		set
		{
			this.primaryName = value;
		}
	}

	internal string SecondaryName
	{
		get
		{
			return this.secondaryName;
		}
		set
		{
			this.secondaryName = value;
		}
	}
}

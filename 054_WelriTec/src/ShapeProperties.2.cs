/*
 * Gathers text-path properties, passed in by numeric ID, into formatted string fields and later
 * writes them all in one pass through the Utf8RtfWriter. SetAttribute converts each value as it
 * arrives: fixed-point numbers go through FormatFixed16Value, nullable flags through
 * FormatNullableBool, and on/off flags become a fixed string only when true. Commit must follow
 * all SetAttribute calls. It writes the path flag, collects the font and layout fields into one
 * PropertyList that becomes a single style value, then writes the fit, trim, scale and text fields
 * and ends the line.
 */
using System;

/// <summary>
/// Представляет свойства фигурного текста
/// </summary>
internal class ShapeProperties
{
	/// <summary>
	/// Target of every write in Commit; it is passed in, not created here.
	/// </summary>
	Utf8RtfWriter writer;
	/// <summary>
	/// Counts every SetAttribute call, including unknown IDs and ignored values; Commit uses it
	/// only to skip all output when it is zero.
	/// </summary>
	int propertyCount = 0;
	/// <summary>
	/// Typed as object although it receives the same formatted value as the other flag fields; it
	/// is passed to WriteValueIfChanged unchanged.
	/// </summary>
	object textPathOn;
	string fitPath;
	string fitShape;
	string trim;
	string xScale;
	string text;
	string fontFamily;
	string fontSize;
	string fontWeight;
	string fontStyle;
	string fontVariant;
	string alignment;
	string spacing;
	string reverseRows;
	string rotateLetters;
	string kerning;
	string tight;
	string normalize;
	string shadow;
	string textDecoration;

	/// <summary>
	/// Конструктор, создатель объекта
	/// </summary>
	/// <param name="writer"></param>
	internal ShapeProperties(Utf8RtfWriter writer)
	{
		this.writer = writer;
	}

	/// <summary>
	/// Запоминает значение свойства
	/// </summary>
	/// <param name="propertyID">Индентификатор свойства</param>
	/// <param name="propValue">Значение свойства</param>
	internal void SetAttribute(int propertyID, object propValue)
	{
		// Incremented before the switch, so an ID that stores nothing still makes Commit write its
		// fixed parts.
		propertyCount++;
		switch (propertyID)
		{
			// Each value must already have the type it is cast to: a mismatch throws
			// InvalidCastException, and a null in a bool case throws NullReferenceException when
			// unboxed.
			case 192:
				this.text = (string)propValue;
				break;
			// ID 193 is accepted and counted but not stored.
			case 193:
				break;
			case 194:
				this.alignment = ShapeEnumConverter.TextPathAlignmentToName((WelriTec.Fields.Shape.TextPathAlignment)propValue);
				break;
			case 195:
				// The font size gets a fixed suffix after the formatted number; the spacing below
				// gets none.
				this.fontSize = PropertyFormatter.FormatFixed16Value((Int32)propValue) + Spire.CompoundFile.Doc.ClipboardData.b("", 17);
				break;
			case 196:
				this.spacing = PropertyFormatter.FormatFixed16Value((Int32)propValue);
				break;
			case 197:
				this.fontFamily = (string)propValue;
				break;
			case 240:
				this.reverseRows = PropertyFormatter.FormatNullableBool(propValue);
				break;
			case 241:
				this.textPathOn = PropertyFormatter.FormatNullableBool(propValue);
				break;
			case 242:
				this.rotateLetters = PropertyFormatter.FormatNullableBool(propValue);
				break;
			case 243:
				this.kerning = PropertyFormatter.FormatNullableBool(propValue);
				break;
			case 244:
				// A false value leaves the field as it was, so a later false cannot clear an
				// earlier true.
				if ((bool)propValue)
					this.tight = Spire.CompoundFile.Doc.ClipboardData.b("", 17);
				break;
			case 245:
				this.fitPath = PropertyFormatter.FormatNullableBool(propValue);
				break;
			case 246:
				this.fitShape = PropertyFormatter.FormatNullableBool(propValue);
				break;
			case 247:
				this.trim = PropertyFormatter.FormatNullableBool(propValue);
				break;
			case 248:
				this.normalize = PropertyFormatter.FormatNullableBool(propValue);
				break;
			case 249:
				this.xScale = PropertyFormatter.FormatNullableBool(propValue);
				break;
			case 250:
				if ((bool)propValue)
					this.fontWeight = Spire.CompoundFile.Doc.ClipboardData.b("", 17);
				break;
			case 251:
				if ((bool)propValue)
					this.fontStyle = Spire.CompoundFile.Doc.ClipboardData.b("", 17);
				break;
			case 252:
				// IDs 252 and 255 both set textDecoration to the same string, so either one alone
				// turns it on.
				if ((bool)propValue)
					this.textDecoration = Spire.CompoundFile.Doc.ClipboardData.b("", 17);
				break;
			case 253:
				if ((bool)propValue)
					this.shadow = Spire.CompoundFile.Doc.ClipboardData.b("", 17);
				break;
			case 254:
				if ((bool)propValue)
					this.fontVariant = Spire.CompoundFile.Doc.ClipboardData.b("", 17);
				break;
			case 255:
				if ((bool)propValue)
					this.textDecoration = Spire.CompoundFile.Doc.ClipboardData.b("", 17);
				break;
			// Unknown IDs are ignored, apart from the count above.
			default:
				break;
		}
	}

	/// <summary>
	/// Записывает свойства
	/// </summary>
	internal void Commit()
	{
		PropertyList tmpExtraction;

		// With no SetAttribute call, nothing is written, not even the opening text. The fields are
		// never reset, so a second Commit repeats the same output.
		if (this.propertyCount <= 0)
			return;

		//Сохраняем свойства
		writer.WriteText(Spire.CompoundFile.Doc.ClipboardData.b("", 7));
		writer.WriteValueIfChanged(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.textPathOn, Spire.CompoundFile.Doc.ClipboardData.b("", 7));

		// A new list is made on each Commit, so entries from an earlier call do not carry over.
		tmpExtraction = new PropertyList();
		// Only the font family is checked for content and wrapped through a format string; the
		// other fields are passed even when they were never set.
		if (StringHelper.HasValue(this.fontFamily))
		{
			tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.fontFamily));
		}

		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.fontSize);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.fontWeight);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.fontStyle);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.fontVariant);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.alignment);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.spacing);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.reverseRows);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.rotateLetters);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.kerning);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.tight);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.normalize);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.shadow);
		tmpExtraction.SetParsed(Spire.CompoundFile.Doc.ClipboardData.b("", 7), this.textDecoration);

		// The whole list is formatted into one string and written under a single name.
		writer.WriteNonEmptyText(Spire.CompoundFile.Doc.ClipboardData.b("", 7), PropertyFormatter.FormatStyleProperty(tmpExtraction));
		writer.WriteValueIfChanged(Spire.CompoundFile.Doc.ClipboardData.b("", 7), (object)this.fitPath, Spire.CompoundFile.Doc.ClipboardData.b("", 7));

		// These four fields go through WriteObject rather than the change-checking call used for
		// the two path flags.
		writer.WriteObject(Spire.CompoundFile.Doc.ClipboardData.b("", 7), (object)this.fitShape);
		writer.WriteObject(Spire.CompoundFile.Doc.ClipboardData.b("", 7), (object)this.trim);
		writer.WriteObject(Spire.CompoundFile.Doc.ClipboardData.b("", 7), (object)this.xScale);
		writer.WriteObject(Spire.CompoundFile.Doc.ClipboardData.b("", 7), (object)this.text);
		// Closes the output that the WriteText call at the top began.
		writer.EndLine();
	}
}

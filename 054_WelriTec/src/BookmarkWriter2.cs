/*
 * Gathers shape property values by numeric id and then writes them as one element with attributes.
 * ApplyProperty turns each value into text as soon as it arrives and keeps it in a field, except
 * the handle array, which is stored as given. WriteBookmarks then writes those strings as
 * attributes, and for each stored handle it writes a nested child element whose values are
 * formatted by the ShapeUnitFormatter. Id 1280 (edit-as) is held apart: it does not count toward
 * output and is read back through GetEditAs. ApplyProperty must therefore run before
 * WriteBookmarks, or nothing is written.
 */
using System;
using WelriTec.Interface;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class BookmarkWriter2
{	private BookmarkWriter writer;
	private ShapeUnitFormatter unitFormatter;
	private string editAs;
	/// <summary>
	/// Counts applied properties other than id 1280; WriteBookmarks writes nothing while it is zero
	/// or below.
	/// </summary>
	private int propertyCount = 0;
	private string firstNumber;
	private string secondNumber;
	private string thirdNumber;
	private string fourthNumber;
	private string arrayText;
	private string firstEncoded;
	private string secondEncoded;
	private ShapeHandle[] handles;
	
	internal  BookmarkWriter2(ShapeUnitFormatter formatter, BookmarkWriter bookmarkWriter)
	{	this.writer = bookmarkWriter; this.unitFormatter = formatter; }
	
	internal void ApplyProperty(int propertyId, Object value)
	{
		// The increment comes before the switch, so every id counts, including ids that no case
		// handles; only the 1280 case takes the increment back.
		this.propertyCount++;
		switch (propertyId)
		{
			case 1280:
			{
				this.editAs = ValueConverter.ToXmlValue((EditAs)value);
				// Undone so that an edit-as value alone never causes output; the value is only
				// returned by GetEditAs.
				this.propertyCount--;
				break;
			}
			case 1281:
			{
				this.firstNumber = XmlValueFormatter.FormatInt32((int)value);
				break;
			}
			case 1284:
			{
				// Kept as the array itself; each handle's Position, RangeX and RangeY are
				// formatted only when WriteBookmarks runs.
				this.handles = (ShapeHandle[])value;
				break;
			}
			case 1285:
			{
				this.secondNumber = XmlValueFormatter.FormatInt32((int)value);
				break;
			}
			case 1286:
			{
				this.thirdNumber = XmlValueFormatter.FormatInt32((int)value);
				break;
			}
			case 1287:
			{
				this.fourthNumber = XmlValueFormatter.FormatInt32((int)value);
				break;
			}
			case 1288:
			{
				Int32[] spchData = (Int32[])value;
				this.arrayText = VmlValueFormatter.FormatArray(spchData);
				break;
			}
			case 1340:
			{
				// Turned into Base64 text at once, so WriteBookmarks only handles strings.
				this.firstEncoded = Base64Codec.Encode(value);
				break;
			}
			case 1341:
			{
				this.secondEncoded = Base64Codec.Encode(value);
				break;
			}
		}
	}

	internal void WriteBookmarks()
	{
		// Returns here if no counted property was applied. Fields that were never set are still
		// null when the attributes below are written.
		if (this.propertyCount <= 0)
			return;
		writer.WriteStartElement(BookmarkStart.GetString("at\u0010", 4));
		writer.WriteAttribute(BookmarkStart.GetString("være", 4), BookmarkStart.GetString("{t\u0004wä\u0004y", 4));
		writer.WriteAttribute(BookmarkStart.GetString("at\rwä\u0004w~", 4), this.firstNumber);
		writer.WriteAttribute(BookmarkStart.GetString("{t\u0004wü\u0004w~", 4), this.secondNumber);
		writer.WriteAttribute(BookmarkStart.GetString("{t\u0004ws\u0006j", 4), this.thirdNumber);
		writer.WriteAttribute(BookmarkStart.GetString("zu\u0001xq\u0006x~\u0011", 4), this.fourthNumber);
		writer.WriteAttribute(BookmarkStart.GetString("{t\u0004wà\n\u0004|t\u0011y~", 4), this.arrayText);
		writer.WriteAttribute(BookmarkStart.GetString("at\u0005|t\u0011y~", 4), this.firstEncoded);
		writer.WriteAttribute(BookmarkStart.GetString("{t\u0004wá\u0006r\rwã\u0006r", 4), this.secondEncoded);
		// The group element appears only for a non-empty handle array, and it holds one child
		// element per handle.
		if(this.handles != null && this.handles.Length > 0)
		{
			writer.WriteStartElement(BookmarkStart.GetString("{t\u0004wç\u0006ys~", 4));
			writer.WriteAttribute(BookmarkStart.GetString("være", 4), BookmarkStart.GetString("{t\u0004wç\u0006ys~", 4));
			ShapeHandle[] spchs = this.handles;
			for (int i2 = 0;i2 < spchs.Length;i2 ++)
			{	
                ShapeHandle spch = spchs[i2];
				writer.WriteStartElement(BookmarkStart.GetString("at\b", 4));
				writer.WriteAttribute(BookmarkStart.GetString("være", 4), BookmarkStart.GetString("{t\u0004wä\u0004y", 4));
				writer.WriteAttribute(BookmarkStart.GetString("at\rwç\u0006y", 4), unitFormatter.Format(spch.Position));
				writer.WriteAttribute(BookmarkStart.GetString("{t\u0004wç\u0006w~", 4), unitFormatter.Format(spch.RangeX));
				writer.WriteAttribute(BookmarkStart.GetString("at\rwç\u0006w~", 4), unitFormatter.Format(spch.RangeY));
				writer.WriteEndElement();
			}
			// Closes the group element; the call below closes the outer element opened first, so
			// starts and ends stay paired.
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns null until id 1280 has been applied.
	/// </summary>
	internal String GetEditAs()
	{	
		return this.editAs;
	}
}

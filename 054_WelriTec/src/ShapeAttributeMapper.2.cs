/*
 * Reads the attributes of the element the document reader is positioned on and copies them onto a
 * shape as numbered shape properties, with separate passes for fill, stroke, image data and
 * shadow. Each pass looks up the attribute's local name in a name-to-index dictionary held in
 * LookupTables and switches on the index to choose a parser and one or more property ids. Each
 * dictionary is built on first use and then reused by every later call. Unknown names are skipped,
 * so attribute order only matters when two attributes write the same property, where the later one
 * wins.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;

internal partial class ShapeAttributeMapper
{
	/// <summary>
	/// Walks every attribute of the current element once, and then, only if the fill-type attribute
	/// asked for it, scans child elements that can override property 384. A_1 supplies both the
	/// reader and the image lookup used for picture fills.
	/// </summary>
	private static void ApplyFillAttributes(WelriTec.Fields.Shape.ShapeBase A_0, DocumentContext A_1)
	{
		int key = 13;
		DocumentReader reader = A_1.GetReader();
		// Set only by case 18, and checked only after the attribute loop has ended, so the child
		// scan never starts while attributes are still being read.
		bool readChildren = false;
		while (reader.MoveToNextAttribute())
		{
			string value = reader.GetValue();
			string name = reader.GetLocalName();
			// A null name is skipped before the table check, so the table is first built on the
			// first attribute that has a name.
			if (name == null)
			{
				continue;
			}
			// The 22 entries map names to indices 0 to 21 and are stored in LookupTables, so every
			// later call on any shape reuses the same table instead of rebuilding it.
			if (LookupTables.FillAttributeKeys == null)
			{
				Dictionary<string, int> keys = new Dictionary<string, int>(22);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 0);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 1);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 2);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 3);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 4);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 5);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 6);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 7);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 8);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 9);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 10);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 11);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 12);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 13);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 14);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 15);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 16);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 17);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 18);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 19);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 20);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 21);
				LookupTables.FillAttributeKeys = keys;
			}
			int index;
			// Names missing from the table are ignored. Names mapped to 9, 15, 20 or 21 have no
			// case below and also change nothing.
			if (!LookupTables.FillAttributeKeys.TryGetValue(name, out index))
			{
				continue;
			}
			byte[] imageBytes;
			switch (index)
			{
				case 0:
				case 1:
					imageBytes = A_1.GetImageBytes(value);
					// When the context yields no bytes for the value, property 4111 is left as it
					// was rather than being cleared.
					if (imageBytes != null)
					{
						A_0.SetShapeProperty(4111, ImageHolder.NormalizeImageBytes(imageBytes));
					}
					break;
				case 2:
					A_0.SetShapeProperty(391, value);
					break;
				case 3:
					ApplyEntryValue(A_0, 386, value);
					break;
				case 4:
					A_0.SetShapeProperty(387, ColorParser.ParseColor(value));
					break;
				case 5:
					ApplyEntryValue(A_0, 388, value);
					break;
				case 6:
					A_0.SetShapeProperty(405, EnumFormatter.ParseShadeMethod(value));
					break;
				case 7:
					ApplyPairValues(A_0, 408, 409, value);
					break;
				case 8:
					ApplyPairValues(A_0, 410, 411, value);
					break;
				case 10:
					SetBooleanAttribute(A_0, 441, value);
					break;
				case 11:
					SetBooleanAttribute(A_0, 442, value);
					break;
				case 12:
					ApplyEntryValue(A_0, 395, value);
					break;
				case 13:
					A_0.SetShapeProperty(407, ParseEntryList(value));
					break;
				case 14:
					ApplyPairValues(A_0, 397, 398, value);
					break;
				case 16:
					// Only an exact match sets ShadeDefault. Any other value, including an empty
					// one, writes ValueKind.None and replaces an earlier setting.
					if (value == WelriTec.BookmarkStart.DecodeString("", key))
					{
						A_0.SetShapeProperty(412, ValueKind.ShadeDefault);
					}
					else
					{
						A_0.SetShapeProperty(412, ValueKind.None);
					}
					break;
				case 17:
					ApplyEntryText(A_0, 396, value);
					break;
				case 18:
					// The parsed fill type is always written first. The two matching values
					// additionally request the child scan, which can later overwrite this same
					// property 384.
					A_0.SetShapeProperty(384, EnumFormatter.ParseFillType(value));
					if (value == WelriTec.BookmarkStart.DecodeString("", key))
					{
						readChildren = true;
					}
					else if (value == WelriTec.BookmarkStart.DecodeString("", key))
					{
						readChildren = true;
					}
					break;
				case 19:
					SetBooleanAttribute(A_0, 447, value);
					break;
			}
		}
		// Without a matching fill type, the method returns right after the attributes and child
		// elements are left unread.
		if (!readChildren)
		{
			return;
		}
		// Repeats for as many matching children as ReadToChild returns. A child without the
		// attribute is skipped, and if several children match, the last one decides property 384.
		while (reader.ReadToChild(WelriTec.BookmarkStart.DecodeString("", key)))
		{
			string childValue = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", key), "");
			if (childValue == null)
			{
				continue;
			}
			// Only two child values change the fill. Any other value keeps the type parsed from
			// the attribute in case 18.
			if (childValue == WelriTec.BookmarkStart.DecodeString("", key))
			{
				A_0.SetShapeProperty(384, FillKind.ShadeCenter);
			}
			else if (childValue == WelriTec.BookmarkStart.DecodeString("", key))
			{
				A_0.SetShapeProperty(384, FillKind.ShadeRadial);
			}
		}
	}

	/// <summary>
	/// Same lookup-and-switch pattern as the fill pass, with a 17-entry table and no child scan.
	/// Each recognised attribute writes exactly one property, either directly or through a helper.
	/// </summary>
	private static void ApplyStrokeAttributes(WelriTec.Fields.Shape.ShapeBase A_0, DocumentContext A_1)
	{
		int key = 3;
		DocumentReader reader = A_1.GetReader();
		while (reader.MoveToNextAttribute())
		{
			string value = reader.GetValue();
			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.StrokeAttributeKeys == null)
			{
				Dictionary<string, int> keys = new Dictionary<string, int>(17);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 0);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 1);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 2);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 3);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 4);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 5);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 6);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 7);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 8);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 9);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 10);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 11);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 12);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 13);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 14);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 15);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 16);
				LookupTables.StrokeAttributeKeys = keys;
			}
			int index;
			if (!LookupTables.StrokeAttributeKeys.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
				case 0:
				case 1:
					// Unlike the fill pass, the result of GetImageBytes is stored even when it is
					// null, so a missing image can overwrite an earlier value of property 4110.
					A_0.SetShapeProperty(4110, A_1.GetImageBytes(value));
					break;
				case 2:
					A_0.SetShapeProperty(454, value);
					break;
				case 3:
					A_0.SetShapeProperty(470, EnumFormatter.ParseJoinStyle(value));
					break;
				case 4:
					A_0.SetShapeProperty(462, EnumFormatter.ParseDashStyle(value));
					break;
				case 5:
					A_0.SetShapeProperty(461, EnumFormatter.ParseLineStyle(value));
					break;
				case 6:
					A_0.SetShapeProperty(471, EnumFormatter.ParseCapStyle(value));
					break;
				case 7:
					// Cases 7 to 9 and 10 to 12 share the same three parsers but write two
					// separate id groups (464/466/467 and 465/468/469), so each end of the line is
					// set on its own.
					A_0.SetShapeProperty(464, EnumFormatter.ParseArrowhead(value));
					break;
				case 8:
					A_0.SetShapeProperty(466, EnumFormatter.ParseArrowWidth(value));
					break;
				case 9:
					A_0.SetShapeProperty(467, EnumFormatter.ParseArrowLength(value));
					break;
				case 10:
					A_0.SetShapeProperty(465, EnumFormatter.ParseArrowhead(value));
					break;
				case 11:
					A_0.SetShapeProperty(468, EnumFormatter.ParseArrowWidth(value));
					break;
				case 12:
					A_0.SetShapeProperty(469, EnumFormatter.ParseArrowLength(value));
					break;
				case 13:
					ApplyEntryValue(A_0, 449, value);
					break;
				case 14:
					A_0.SetShapeProperty(450, ColorParser.ParseColor(value));
					break;
				case 15:
					A_0.SetShapeProperty(452, EnumFormatter.ParseLineFillType(value));
					break;
				case 16:
					ApplyEntry(A_0, 459, value);
					break;
			}
		}
	}

	/// <summary>
	/// Image-data pass over a 16-entry table. It writes shape properties and also updates the
	/// shape's ImageData object directly, for embedded bytes and for the colour mode.
	/// </summary>
	private static void ApplyImageDataAttributes(global::ShapeObject A_0, DocumentContext A_1)
	{
		int key = 2;
		DocumentReader reader = A_1.GetReader();
		while (reader.MoveToNextAttribute())
		{
			string value = reader.GetValue();
			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.ImageDataAttributeKeys == null)
			{
				Dictionary<string, int> keys = new Dictionary<string, int>(16);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 0);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 1);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 2);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 3);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 4);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 5);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 6);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 7);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 8);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 9);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 10);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 11);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 12);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 13);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 14);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 15);
				LookupTables.ImageDataAttributeKeys = keys;
			}
			int index;
			if (!LookupTables.ImageDataAttributeKeys.TryGetValue(name, out index))
			{
				continue;
			}
			Color color;
			switch (index)
			{
				case 0:
				case 1:
					// A linked image stores only the link in 4104. An embedded image goes through
					// ImageData, so 4102 and ImageData hold the same bytes.
					if (A_1.IsLinkedImage(value))
					{
						A_0.SetShapeProperty(4104, A_1.GetImageLink(value));
					}
					else
					{
						byte[] imageBytes = A_1.GetImageBytes(value);
						// Null or empty bytes leave ImageData untouched, but 4102 is still set
						// from whatever bytes ImageData already held.
						if (imageBytes != null && imageBytes.Length > 0)
						{
							A_0.ImageData.SetImageBytes(imageBytes);
						}
						A_0.SetShapeProperty(4102, A_0.ImageData.ImageBytes);
					}
					break;
				case 2:
					A_0.SetShapeProperty(4104, A_1.GetImageLink(value));
					break;
				case 3:
					A_0.SetShapeProperty(4103, value);
					break;
				case 4:
					ApplyEntryValue(A_0, 256, value);
					break;
				case 5:
					ApplyEntryValue(A_0, 257, value);
					break;
				case 6:
					ApplyEntryValue(A_0, 258, value);
					break;
				case 7:
					ApplyEntryValue(A_0, 259, value);
					break;
				case 8:
					A_0.SetShapeProperty(263, ColorParser.ParseColor(value));
					break;
				case 9:
					ApplyEntryValue(A_0, 264, value);
					break;
				case 10:
					ApplyEntryValue(A_0, 265, value);
					break;
				case 11:
					ApplyEntryValue(A_0, 266, value);
					break;
				case 12:
					SetBooleanAttribute(A_0, 317, value);
					// The boolean property is always written. ImageData.Color is changed only on
					// an exact match, so when both case 12 and case 13 match, the attribute read
					// last sets the colour.
					if (value == WelriTec.BookmarkStart.DecodeString("", key))
					{
						A_0.ImageData.Color = PictureColor.Grayscale;
					}
					break;
				case 13:
					SetBooleanAttribute(A_0, 318, value);
					if (value == WelriTec.BookmarkStart.DecodeString("", key))
					{
						A_0.ImageData.Color = PictureColor.BlackAndWhite;
					}
					break;
				case 14:
					color = ColorParser.ParseColor(value);
					// Packs the colour as blue, green, red from high byte to low and adds
					// 0x10000000. For example, R=255, G=0, B=0 gives 0x10000000 + 0xFF =
					// 268435711.
					int flaggedColor = 268435456 + (color.B << 16) + (color.G << 8) + color.R;
					A_0.SetShapeProperty(268, flaggedColor);
					break;
				case 15:
					color = ColorParser.ParseColor(value);
					// Same packing without the extra bit. For example, R=0, G=128, B=255 gives
					// (255<<16) + (128<<8) + 0 = 16744448.
					int plainColor = (color.B << 16) + (color.G << 8) + color.R;
					A_0.SetShapeProperty(282, plainColor);
					break;
			}
		}
	}

	/// <summary>
	/// Takes the reader directly instead of a context, because no image lookup is needed. It maps
	/// up to ten names onto shadow properties, and the pair cases write two property ids from a
	/// single attribute value.
	/// </summary>
	private static void ApplyShadowAttributes(WelriTec.Fields.Shape.ShapeBase A_0, DocumentReader A_1)
	{
		int key = 14;
		while (A_1.MoveToNextAttribute())
		{
			string value = A_1.GetValue();
			string name = A_1.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.ShadowAttributeKeys == null)
			{
				Dictionary<string, int> keys = new Dictionary<string, int>(10);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 0);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 1);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 2);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 3);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 4);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 5);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 6);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 7);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 8);
				keys.Add(WelriTec.BookmarkStart.DecodeString("", key), 9);
				LookupTables.ShadowAttributeKeys = keys;
			}
			int index;
			if (!LookupTables.ShadowAttributeKeys.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
				case 0:
					SetBooleanAttribute(A_0, 574, value);
					break;
				case 1:
					A_0.SetShapeProperty(512, EnumFormatter.ParseShadowType(value));
					break;
				case 2:
					A_0.SetShapeProperty(513, ColorParser.ParseColor(value));
					break;
				case 3:
					A_0.SetShapeProperty(514, ColorParser.ParseColor(value));
					break;
				case 4:
					ApplyEntryValue(A_0, 516, value);
					break;
				case 5:
					ApplyPairValues(A_0, 528, 529, value);
					break;
				case 6:
					ApplyPairProperties(A_0, 517, 518, value);
					break;
				case 7:
					ApplyPairProperties(A_0, 519, 520, value);
					break;
				case 8:
					ApplyNumericPairs(A_0, value);
					break;
				case 9:
					SetBooleanAttribute(A_0, 575, value);
					break;
			}
		}
	}
}

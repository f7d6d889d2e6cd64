/*
 * Reads the attributes at the reader's current position and turns each recognised one into a shape
 * property, in three option groups handled by WriteShapeOptions, WriteFillOptions and
 * WritePictureOptions. Each method walks the attributes with MoveToNextAttribute and maps the
 * local name to a case number through a static dictionary in LookupTables. That dictionary is
 * built on first use and reused by all later calls, and the case number picks a converter or
 * helper. Names that are null or absent from the dictionary are skipped. WriteShapeOptions also
 * makes a second pass over descendant elements when its fill type attribute sets isGradient, and
 * that pass may replace the fill type it already stored.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class ShapeImporter
{
	/// <summary>
	/// Applies each recognised attribute to the shape and records in isGradient whether case 18
	/// matched. Only after every attribute is consumed does it scan descendant elements to refine
	/// property 384.
	/// </summary>
	private static void WriteShapeOptions(ShapeBase shape, DocumentContext context)
	{
		// Selects the key passed to BookmarkStart.b for every lookup in this method; the other two
		// methods use their own keys.
		int stringKey = 15;
		DocumentReader reader = context.GetReader();
		// Becomes true only in case 18, and it gates the descendant scan after the attribute loop.
		bool isGradient = false;
		while (reader.MoveToNextAttribute())
		{
			string value = reader.GetValue();
			string name = reader.GetLocalName();
			// Null names are skipped before the table is touched, so an element whose attributes
			// all have null names never builds FillKeys.
			if (name == null)
			{
				continue;
			}
			// The table is static and built once, on the first attribute with a non-null name, and
			// later calls reuse it. Each key maps to its position 0 to 21, which the switch below
			// uses as the case number.
			if (LookupTables.FillKeys == null)
			{
				LookupTables.FillKeys = new Dictionary<string, int>(22)
				{
					{ WelriTec.BookmarkStart.b("", stringKey), 0 },
					{ WelriTec.BookmarkStart.b("", stringKey), 1 },
					{ WelriTec.BookmarkStart.b("", stringKey), 2 },
					{ WelriTec.BookmarkStart.b("", stringKey), 3 },
					{ WelriTec.BookmarkStart.b("", stringKey), 4 },
					{ WelriTec.BookmarkStart.b("", stringKey), 5 },
					{ WelriTec.BookmarkStart.b("", stringKey), 6 },
					{ WelriTec.BookmarkStart.b("", stringKey), 7 },
					{ WelriTec.BookmarkStart.b("", stringKey), 8 },
					{ WelriTec.BookmarkStart.b("", stringKey), 9 },
					{ WelriTec.BookmarkStart.b("", stringKey), 10 },
					{ WelriTec.BookmarkStart.b("", stringKey), 11 },
					{ WelriTec.BookmarkStart.b("", stringKey), 12 },
					{ WelriTec.BookmarkStart.b("", stringKey), 13 },
					{ WelriTec.BookmarkStart.b("", stringKey), 14 },
					{ WelriTec.BookmarkStart.b("", stringKey), 15 },
					{ WelriTec.BookmarkStart.b("", stringKey), 16 },
					{ WelriTec.BookmarkStart.b("", stringKey), 17 },
					{ WelriTec.BookmarkStart.b("", stringKey), 18 },
					{ WelriTec.BookmarkStart.b("", stringKey), 19 },
					{ WelriTec.BookmarkStart.b("", stringKey), 20 },
					{ WelriTec.BookmarkStart.b("", stringKey), 21 }
				};
			}
			int index;
			// Attributes whose name is not in the table leave the shape unchanged.
			if (!LookupTables.FillKeys.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
				// Two names share this case. The property is set only when ReadImageBytes returns
				// bytes, so a null result leaves property 4111 as it was.
				case 0:
				case 1:
					byte[] imageBytes = context.ReadImageBytes(value);
					if (imageBytes != null)
					{
						shape.SetShapeProperty(4111, FormatResolver.FromImageBytes(imageBytes));
					}
					break;
				case 2:
					shape.SetShapeProperty(391, value);
					break;
				case 3:
					SetParsedAttribute(shape, 386, value);
					break;
				case 4:
					shape.SetShapeProperty(387, CssColorCodec.ParseColor(value));
					break;
				case 5:
					SetParsedAttribute(shape, 388, value);
					break;
				case 6:
					shape.SetShapeProperty(405, ShapeEnumConverter.ParseFillDimensionType(value));
					break;
				case 7:
					// ApplyPairList receives two property ids for one attribute value; cases 8 and
					// 14 follow the same pattern with other id pairs.
					ApplyPairList(shape, 408, 409, value);
					break;
				case 8:
					ApplyPairList(shape, 410, 411, value);
					break;
				case 10:
					SetBooleanAttribute(shape, 441, value);
					break;
				case 11:
					SetBooleanAttribute(shape, 442, value);
					break;
				case 12:
					SetParsedAttribute(shape, 395, value);
					break;
				case 13:
					shape.SetShapeProperty(407, ParseStyleEntries(value));
					break;
				case 14:
					ApplyPairList(shape, 397, 398, value);
					break;
				case 16:
					// The value is compared with a single keyed string, and any other value stores
					// FeatureFlags2.None rather than leaving 412 unset.
					if (value == WelriTec.BookmarkStart.b("", stringKey))
					{
						shape.SetShapeProperty(412, FeatureFlags2.ShadeDefault);
					}
					else
					{
						shape.SetShapeProperty(412, FeatureFlags2.None);
					}
					break;
				case 17:
					SetAlternateAttribute(shape, 396, value);
					break;
				case 18:
					// The parsed fill type is stored first. If the value is one of the two keyed
					// strings, the descendant scan after the loop may overwrite it.
					shape.SetShapeProperty(384, ShapeEnumConverter.ParseFillType(value));
					if (value == WelriTec.BookmarkStart.b("", stringKey) || value == WelriTec.BookmarkStart.b("", stringKey))
					{
						isGradient = true;
					}
					break;
				case 19:
					SetBooleanAttribute(shape, 447, value);
					break;
			}
		}
		// Without a matching fill type the method ends here, leaving the reader where the
		// attribute loop left it.
		if (!isGradient)
		{
			return;
		}
		// Each descendant with the keyed name is checked. A type matching neither string leaves
		// 384 as case 18 set it, and when several descendants match, the last recognised one
		// decides.
		while (reader.ReadToDescendant(WelriTec.BookmarkStart.b("", stringKey)))
		{
			string gradientType = reader.GetAttribute(WelriTec.BookmarkStart.b("", stringKey), "");
			if (gradientType == WelriTec.BookmarkStart.b("", stringKey))
			{
				shape.SetShapeProperty(384, WelriTec.Fields.Shape.FillType.ShadeCenter);
			}
			else if (gradientType == WelriTec.BookmarkStart.b("", stringKey))
			{
				shape.SetShapeProperty(384, WelriTec.Fields.Shape.FillType.ShadeUnscale);
			}
		}
	}

	/// <summary>
	/// Uses the same loop as WriteShapeOptions, but with the StrokeKeys table and its own key, and
	/// sets join, dashing, line style, end cap and arrow properties through ShapeEnumConverter.
	/// </summary>
	private static void WriteFillOptions(ShapeBase shape, DocumentContext context)
	{
		int stringKey = 6;
		DocumentReader reader = context.GetReader();
		while (reader.MoveToNextAttribute())
		{
			string value = reader.GetValue();
			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}
			// Built once on first use, with keys mapped to 0 through 16, and shared by later
			// calls.
			if (LookupTables.StrokeKeys == null)
			{
				LookupTables.StrokeKeys = new Dictionary<string, int>(17)
				{
					{ WelriTec.BookmarkStart.b("", stringKey), 0 },
					{ WelriTec.BookmarkStart.b("", stringKey), 1 },
					{ WelriTec.BookmarkStart.b("", stringKey), 2 },
					{ WelriTec.BookmarkStart.b("", stringKey), 3 },
					{ WelriTec.BookmarkStart.b("", stringKey), 4 },
					{ WelriTec.BookmarkStart.b("", stringKey), 5 },
					{ WelriTec.BookmarkStart.b("", stringKey), 6 },
					{ WelriTec.BookmarkStart.b("", stringKey), 7 },
					{ WelriTec.BookmarkStart.b("", stringKey), 8 },
					{ WelriTec.BookmarkStart.b("", stringKey), 9 },
					{ WelriTec.BookmarkStart.b("", stringKey), 10 },
					{ WelriTec.BookmarkStart.b("", stringKey), 11 },
					{ WelriTec.BookmarkStart.b("", stringKey), 12 },
					{ WelriTec.BookmarkStart.b("", stringKey), 13 },
					{ WelriTec.BookmarkStart.b("", stringKey), 14 },
					{ WelriTec.BookmarkStart.b("", stringKey), 15 },
					{ WelriTec.BookmarkStart.b("", stringKey), 16 }
				};
			}
			int index;
			if (!LookupTables.StrokeKeys.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
				case 0:
				case 1:
					// Unlike WriteShapeOptions, the result of ReadImageBytes is stored as it is,
					// with no null check.
					shape.SetShapeProperty(4110, context.ReadImageBytes(value));
					break;
				case 2:
					shape.SetShapeProperty(454, value);
					break;
				case 3:
					shape.SetShapeProperty(470, ShapeEnumConverter.ParseStrokeJoinStyle(value));
					break;
				case 4:
					shape.SetShapeProperty(462, ShapeEnumConverter.ParseLineDashing(value));
					break;
				case 5:
					shape.SetShapeProperty(461, ShapeEnumConverter.ParseShapeLineStyle(value));
					break;
				case 6:
					shape.SetShapeProperty(471, ShapeEnumConverter.ParseStrokeEndCap(value));
					break;
				case 7:
					// Cases 7 to 9 and 10 to 12 use the same three converters for two sets of
					// property ids.
					shape.SetShapeProperty(464, ShapeEnumConverter.ParseArrowType(value));
					break;
				case 8:
					shape.SetShapeProperty(466, ShapeEnumConverter.ParseStrokeArrowWidth(value));
					break;
				case 9:
					shape.SetShapeProperty(467, ShapeEnumConverter.ParseStrokeArrowLength(value));
					break;
				case 10:
					shape.SetShapeProperty(465, ShapeEnumConverter.ParseArrowType(value));
					break;
				case 11:
					shape.SetShapeProperty(468, ShapeEnumConverter.ParseStrokeArrowWidth(value));
					break;
				case 12:
					shape.SetShapeProperty(469, ShapeEnumConverter.ParseStrokeArrowLength(value));
					break;
				case 13:
					SetParsedAttribute(shape, 449, value);
					break;
				case 14:
					shape.SetShapeProperty(450, CssColorCodec.ParseColor(value));
					break;
				case 15:
					shape.SetShapeProperty(452, ShapeEnumConverter.ParseLineFillType(value));
					break;
				case 16:
					SetTextAttribute(shape, 459, value);
					break;
			}
		}
	}

	/// <summary>
	/// Takes a ShapeObject because the image cases load data into its ImageData. Otherwise it
	/// follows the same table-and-switch pattern with ImageKeys and indexes 0 to 15.
	/// </summary>
	private static void WritePictureOptions(ShapeObject shape, DocumentContext context)
	{
		int stringKey = 10;
		DocumentReader reader = context.GetReader();
		while (reader.MoveToNextAttribute())
		{
			string value = reader.GetValue();
			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.ImageKeys == null)
			{
				LookupTables.ImageKeys = new Dictionary<string, int>(16)
				{
					{ WelriTec.BookmarkStart.b("", stringKey), 0 },
					{ WelriTec.BookmarkStart.b("", stringKey), 1 },
					{ WelriTec.BookmarkStart.b("", stringKey), 2 },
					{ WelriTec.BookmarkStart.b("", stringKey), 3 },
					{ WelriTec.BookmarkStart.b("", stringKey), 4 },
					{ WelriTec.BookmarkStart.b("", stringKey), 5 },
					{ WelriTec.BookmarkStart.b("", stringKey), 6 },
					{ WelriTec.BookmarkStart.b("", stringKey), 7 },
					{ WelriTec.BookmarkStart.b("", stringKey), 8 },
					{ WelriTec.BookmarkStart.b("", stringKey), 9 },
					{ WelriTec.BookmarkStart.b("", stringKey), 10 },
					{ WelriTec.BookmarkStart.b("", stringKey), 11 },
					{ WelriTec.BookmarkStart.b("", stringKey), 12 },
					{ WelriTec.BookmarkStart.b("", stringKey), 13 },
					{ WelriTec.BookmarkStart.b("", stringKey), 14 },
					{ WelriTec.BookmarkStart.b("", stringKey), 15 }
				};
			}
			int index;
			if (!LookupTables.ImageKeys.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
				case 0:
				case 1:
					// For a linked image only the link from GetImageLink is stored in 4104;
					// otherwise the bytes are read and loaded.
					if (context.IsLinkedImage(value))
					{
						shape.SetShapeProperty(4104, context.GetImageLink(value));
					}
					else
					{
						byte[] imageBytes = context.ReadImageBytes(value);
						// Null or empty bytes skip LoadImage, but 4102 is still set from
						// ImageData.ImageBytes, so it holds whatever image data the shape already
						// had.
						if (imageBytes != null && imageBytes.Length > 0)
						{
							shape.ImageData.LoadImage(imageBytes);
						}
						shape.SetShapeProperty(4102, shape.ImageData.ImageBytes);
					}
					break;
				case 2:
					shape.SetShapeProperty(4104, context.GetImageLink(value));
					break;
				case 3:
					shape.SetShapeProperty(4103, value);
					break;
				case 4:
					SetParsedAttribute(shape, 256, value);
					break;
				case 5:
					SetParsedAttribute(shape, 257, value);
					break;
				case 6:
					SetParsedAttribute(shape, 258, value);
					break;
				case 7:
					SetParsedAttribute(shape, 259, value);
					break;
				case 8:
					shape.SetShapeProperty(263, CssColorCodec.ParseColor(value));
					break;
				case 9:
					SetParsedAttribute(shape, 264, value);
					break;
				case 10:
					SetParsedAttribute(shape, 265, value);
					break;
				case 11:
					SetParsedAttribute(shape, 266, value);
					break;
				case 12:
					SetBooleanAttribute(shape, 317, value);
					// Besides the boolean property, one keyed value also sets the picture color.
					// If this case and case 13 both match on one element, the attribute read later
					// decides ImageData.Color.
					if (value == WelriTec.BookmarkStart.b("", stringKey))
					{
						shape.ImageData.Color = PictureColor.Grayscale;
					}
					break;
				case 13:
					SetBooleanAttribute(shape, 318, value);
					if (value == WelriTec.BookmarkStart.b("", stringKey))
					{
						shape.ImageData.Color = PictureColor.BlackAndWhite;
					}
					break;
				case 14:
					Color chromaKey = CssColorCodec.ParseColor(value);
					// Packs the color with red in the low byte and adds 268435456 (0x10000000);
					// for R=0x12, G=0x34, B=0x56 the stored value is 0x10563412.
					int chromaKeyValue = 268435456 + (chromaKey.B << 16) + (chromaKey.G << 8) + chromaKey.R;
					shape.SetShapeProperty(268, chromaKeyValue);
					break;
				case 15:
					Color recolor = CssColorCodec.ParseColor(value);
					// Uses the same byte order as the chroma key but without the added high value,
					// so R=0x12, G=0x34, B=0x56 gives 0x563412.
					int recolorValue = (recolor.B << 16) + (recolor.G << 8) + recolor.R;
					shape.SetShapeProperty(282, recolorValue);
					break;
			}
		}
	}
}

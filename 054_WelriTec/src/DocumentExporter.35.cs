/*
 * Writes one picture's properties through the shared writer and namespaceMap fields, taking every
 * value from a DocPicture. WritePictureProperties makes its calls in a fixed order: an id from
 * NextSectionNumber, the alternative text, the key from GetPictureKey, opacity, brightness and
 * contrast, chroma key, crop, fill stretch, rotation, scaled size and the left border. Optional
 * values are written only when they differ from a neutral value such as zero, an empty color or
 * default borders. Each value is scaled and rounded before ToString, and the Convert methods map
 * line enums to strings through BookmarkStart.b.
 */
using System;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Fields;

internal partial class DocumentExporter : System.IDisposable
{
	/// <summary>
	/// Calls to writer are made in a fixed sequence that conditional blocks only add to, so moving
	/// or dropping an unconditional call changes the structure of everything written after it.
	/// </summary>
	private void WritePictureProperties(DocPicture picture)
	{
		// Starts as Color.Empty and is later overwritten with ChromaKey, so the IsEmpty test below
		// decides whether the chroma block is written.
		System.Drawing.Color color = System.Drawing.Color.Empty;
		string binaryData;
		int name;
		string chromaKeyColor;
		int leftCrop;
		int topCrop;
		int rightCrop;
		int bottomCrop;
		float negativeRoundedContrast;
		float negativeRoundedBrightness;
		float alphamodfix;
		double dblRotation;
		float borderWeight;
		int exactWidth;
		int exactHeight;
		binaryData = string.Empty;
		// The picture key is computed up front with false and null arguments, then passed to
		// writer.ᜀ further down.
		binaryData = GetPictureKey(picture, false, null);
		// A fresh number is taken per call and written as a decimal string, so two pictures
		// written in one export get different ids.
		name = NextSectionNumber();
		writer.ᜂ(BookmarkStart.b("\u1314B", 18), BookmarkStart.b("\u1234", 18), namespaceMap[BookmarkStart.b("\u13554", 18)]);
		writer.ᜂ(BookmarkStart.b("\u13462", 18), name.ToString());
		writer.ᜂ(BookmarkStart.b("\u1437A", 18), "");
		// A null AlternativeText skips the attribute entirely. An empty string is still written.
		if (picture.AlternativeText != null)
		{
			writer.ᜂ(BookmarkStart.b("\u14282", 18), picture.AlternativeText);
		}
		// WritePicture2 and WriteLockAspectRatio run between the id attributes and the fixed
		// sequence below, and their output lands at that point.
		WritePicture2(picture);
		writer.ᜁ();
		WriteLockAspectRatio(picture);
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		writer.ᜂ(BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		// When PreferRelative is true, this extra call is skipped. The same test repeats a few
		// lines below.
		if (!picture.PreferRelative)
		{
			writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		}
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		writer.ᜂ(BookmarkStart.b("", 18), "");
		writer.ᜂ(BookmarkStart.b("", 18), "");
		writer.ᜁ();
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		if (!picture.PreferRelative)
		{
			writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		}
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		writer.ᜁ();
		writer.ᜁ();
		writer.ᜁ();
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		// The key computed at the top of the method is handed to the writer here.
		writer.ᜀ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)], binaryData);
		// Opacity is written only for values from 0 up to but not including 100, so 100 and
		// negative values produce nothing.
		if (picture.AlphaModFix >= 0f && picture.AlphaModFix < 100f)
		{
			writer.ᜂ(BookmarkStart.b("\u14C50", 18), BookmarkStart.b("\u16268", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
			MarkupWriter context3 = writer;
			string name2 = BookmarkStart.b("\u16272", 18);
			// Scaled by 1000 and written as a float string, for example 50 becomes 50000.
			alphamodfix = picture.AlphaModFix * 1000f;
			context3.ᜂ(name2, alphamodfix.ToString());
			writer.ᜁ();
		}
		// The block is skipped only when both values are zero. Each value then gets its own
		// attribute only when it is non-zero.
		if (picture.Contrast != 0f || picture.Brightness != 0f)
		{
			writer.ᜂ(BookmarkStart.b("\u16584", 18), BookmarkStart.b("\u1658A", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
			if (picture.Brightness != 0f)
			{
				MarkupWriter context = writer;
				string name4 = BookmarkStart.b("\u165BE", 18);
				// Brightness is written unscaled, with a fixed suffix string appended, for example
				// 20 becomes "20" followed by that suffix. Contrast below is written the same way.
				negativeRoundedBrightness = picture.Brightness;
				context.ᜂ(name4, negativeRoundedBrightness.ToString() + BookmarkStart.b("\u165A0", 18));
			}
			if (picture.Contrast != 0f)
			{
				MarkupWriter context2 = writer;
				string name3 = BookmarkStart.b("\u16596", 18);
				negativeRoundedContrast = picture.Contrast;
				context2.ᜂ(name3, negativeRoundedContrast.ToString() + BookmarkStart.b("\u165A0", 18));
			}
			writer.ᜁ();
		}
		// The chroma key block is written only when the color is not Color.Empty.
		color = picture.ChromaKey;
		if (!color.IsEmpty)
		{
			// The RGB string is computed once and reused in two places below, so both positions
			// always carry the same color text.
			chromaKeyColor = ColorToRgbString(picture.ChromaKey);
			writer.ᜂ(BookmarkStart.b("\u161DC", 18), BookmarkStart.b("\u161E6", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
			writer.ᜂ(BookmarkStart.b("\u161F0", 18), BookmarkStart.b("\u161D2", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
			writer.ᜂ(BookmarkStart.b("\u161FA", 18), BookmarkStart.b("\u16204", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
			writer.ᜂ(BookmarkStart.b("\u1620E", 18), chromaKeyColor);
			writer.ᜁ();
			writer.ᜁ();
			writer.ᜂ(BookmarkStart.b("\u16218", 18), BookmarkStart.b("\u16222", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
			writer.ᜂ(BookmarkStart.b("\u1622C", 18), BookmarkStart.b("\u16236", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
			writer.ᜂ(BookmarkStart.b("\u16240", 18), chromaKeyColor);
			writer.ᜂ(BookmarkStart.b("\u1624A", 18), BookmarkStart.b("\u16254", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
			writer.ᜂ(BookmarkStart.b("\u1625E", 18), BookmarkStart.b("\u13D14", 18));
			writer.ᜁ();
			writer.ᜁ();
			writer.ᜁ();
			writer.ᜁ();
		}
		writer.ᜁ();
		writer.ᜂ(BookmarkStart.b("\u16298", 18), BookmarkStart.b("\u162A2", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
		// Each crop side is written only when non-zero, so an uncropped picture leaves this block
		// with no attributes.
		if (picture.CropFromLeft != 0f)
		{
			// Crop fractions are multiplied by 100000 and rounded to an integer, for example 0.25
			// becomes 25000.
			leftCrop = (int)Math.Round(picture.CropFromLeft * 100000f);
			writer.ᜂ(BookmarkStart.b("\u162F2", 18), leftCrop.ToString());
		}
		if (picture.CropFromTop != 0f)
		{
			topCrop = (int)Math.Round(picture.CropFromTop * 100000f);
			writer.ᜂ(BookmarkStart.b("\u162D4", 18), topCrop.ToString());
		}
		if (picture.CropFromRight != 0f)
		{
			rightCrop = (int)Math.Round(picture.CropFromRight * 100000f);
			writer.ᜂ(BookmarkStart.b("\u16340", 18), rightCrop.ToString());
		}
		if (picture.CropFromBottom != 0f)
		{
			bottomCrop = (int)Math.Round(picture.CropFromBottom * 100000f);
			writer.ᜂ(BookmarkStart.b("\u1631C", 18), bottomCrop.ToString());
		}
		writer.ᜁ();
		// Fill stretch values are written after the crop block and before the fixed sequence that
		// follows.
		WriteFillProperties(picture);
		writer.ᜁ();
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		writer.ᜂ(BookmarkStart.b("", 18), BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)]);
		// Rotation is omitted when zero. Otherwise it is multiplied by 60000 and rounded, for
		// example 90 becomes 5400000.
		if (picture.Rotation != 0f)
		{
			dblRotation = Math.Round(picture.Rotation * 60000f);
			writer.ᜂ(BookmarkStart.b("\u13DEE", 18), dblRotation.ToString());
		}
		writer.ᜂ(BookmarkStart.b("\u16358", 18), BookmarkStart.b("\u16362", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
		writer.ᜂ(BookmarkStart.b("\u163AE", 18), BookmarkStart.b("\u163B8", 18));
		writer.ᜂ(BookmarkStart.b("\u163CA", 18), BookmarkStart.b("\u163D4", 18));
		writer.ᜁ();
		writer.ᜂ(BookmarkStart.b("\u16364", 18), BookmarkStart.b("\u163FA", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
		// The size is the base size times its percentage scale, times 12700, rounded. For example,
		// a width of 72 at scale 50 gives 36 × 12700 = 457200.
		exactWidth = (int)Math.Round(picture.Width * picture.WidthScale / 100f * 12700f);
		writer.ᜂ(BookmarkStart.b("\u16404", 18), exactWidth.ToString());
		exactHeight = (int)Math.Round(picture.Height * picture.HeightScale / 100f * 12700f);
		writer.ᜂ(BookmarkStart.b("\u16434", 18), exactHeight.ToString());
		writer.ᜁ();
		writer.ᜁ();
		writer.ᜂ(BookmarkStart.b("\u16464", 18), BookmarkStart.b("\u1646E", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
		writer.ᜂ(BookmarkStart.b("\u16364", 18), BookmarkStart.b("\u16364", 18));
		writer.ᜂ(BookmarkStart.b("\u35124", 18), BookmarkStart.b("\u35124", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
		writer.ᜁ();
		writer.ᜁ();
		// Borders are skipped when IsDefault is true. Of the border sides, only Left is read here,
		// and only when its type is not None.
		if (!picture.Borders.IsDefault)
		{
			if (picture.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
			{
				writer.ᜃ(BookmarkStart.b("\u13092", 18), namespaceMap[BookmarkStart.b("\u13554", 18)]);
				writer.ᜂ(BookmarkStart.b("\u35A6", 18), BorderStyleValue(picture.Borders.Left.BorderType));
				// Line width is multiplied by 12700 and written without rounding, for example 1.5
				// becomes 19050.
				borderWeight = picture.Borders.Left.LineWidth * 12700f;
				writer.ᜂ(BookmarkStart.b("\u35C2", 18), borderWeight.ToString());
				writer.ᜃ(BookmarkStart.b("\u160A0", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
				writer.ᜃ(BookmarkStart.b("\u160AA", 18), namespaceMap[BookmarkStart.b("\u13D94", 18)]);
				writer.ᜂ(BookmarkStart.b("\u35E4", 18), ColorToRgbString(picture.Borders.Left.Color));
				writer.ᜁ();
				writer.ᜁ();
				writer.ᜁ();
			}
		}
		writer.ᜁ();
		writer.ᜁ();
		writer.ᜁ();
		writer.ᜁ();
	}

	/// <summary>
	/// Writes the picture's Fill.Stretch offsets. Each side is written only when non-zero, in the
	/// order right, left, bottom, top.
	/// </summary>
	private void WriteFillProperties(DocPicture picture)
	{
		var fill = picture.Fill.Stretch;
		writer.ᜂ(BookmarkStart.b("\u165D8", 9), BookmarkStart.b("\u165DE", 9), namespaceMap[BookmarkStart.b("\u13D94", 9)]);
		writer.ᜂ(BookmarkStart.b("\u165EC", 9), BookmarkStart.b("\u165F2", 9), namespaceMap[BookmarkStart.b("\u13D94", 9)]);
		if (fill.Right != 0f)
		{
			MarkupWriter context4 = writer;
			string name4 = BookmarkStart.b("\u166B8", 9);
			// Each offset is multiplied by 1000 and written as a float string, for example 0.5
			// becomes 500.
			float right = fill.Right * 1000f;
			context4.ᜂ(name4, right.ToString());
		}
		if (fill.Left != 0f)
		{
			MarkupWriter context2 = writer;
			string name2 = BookmarkStart.b("\u16632", 9);
			float left = fill.Left * 1000f;
			context2.ᜂ(name2, left.ToString());
		}
		if (fill.Bottom != 0f)
		{
			MarkupWriter context = writer;
			string name = BookmarkStart.b("\u16704", 9);
			float bottom = fill.Bottom * 1000f;
			context.ᜂ(name, bottom.ToString());
		}
		if (fill.Top != 0f)
		{
			MarkupWriter context3 = writer;
			string name3 = BookmarkStart.b("\u1666E", 9);
			float top = fill.Top * 1000f;
			context3.ᜂ(name3, top.ToString());
		}
		writer.ᜁ();
		writer.ᜁ();
	}

	/// <summary>
	/// Round, Square and Flat each map to their own string. Any other value gets the same string as
	/// Square.
	/// </summary>
	private string ConvertLineCap(LineCap value)
	{
		LineCap lineCap = value;
		switch (lineCap)
		{
		case LineCap.Round:
			return BookmarkStart.b("\u1670E", 6);
		case LineCap.Square:
			return BookmarkStart.b("\u16718", 6);
		case LineCap.Flat:
			return BookmarkStart.b("\u16722", 6);
		default:
			return BookmarkStart.b("\u16718", 6);
		}
	}

	/// <summary>
	/// Round, Bevel and Miter map to distinct strings. Any other value falls back to the Miter
	/// string.
	/// </summary>
	private string ConvertLineJoin(LineJoin value)
	{
		LineJoin lineJoin = value;
		switch (lineJoin)
		{
		case LineJoin.Round:
			return BookmarkStart.b("\u1672C", 11);
		case LineJoin.Bevel:
			return BookmarkStart.b("\u16736", 11);
		case LineJoin.Miter:
			return BookmarkStart.b("\u16740", 11);
		default:
			return BookmarkStart.b("\u16740", 11);
		}
	}

	/// <summary>
	/// The five arrow kinds each map to their own string. Any other LineEnd value takes the default
	/// branch.
	/// </summary>
	private string ConvertLineEnd(LineEnd value)
	{
		LineEnd lineEnd = value;
		switch (lineEnd)
		{
		case LineEnd.ArrowStealthEnd:
			return BookmarkStart.b("\u1674A", 4);
		case LineEnd.ArrowDiamondEnd:
			return BookmarkStart.b("\u16750", 4);
		case LineEnd.ArrowEnd:
			return BookmarkStart.b("\u16756", 4);
		case LineEnd.ArrowOvalEnd:
			return BookmarkStart.b("\u1675C", 4);
		case LineEnd.ArrowOpenEnd:
			return BookmarkStart.b("\u16762", 4);
		default:
			return BookmarkStart.b("", 4);
		}
	}

	/// <summary>
	/// Narrow, Medium and Wide map to distinct strings. Unrecognized widths reuse the Medium
	/// string.
	/// </summary>
	private string ConvertLineEndWidth(LineEndWidth value)
	{
		switch (value)
		{
		case LineEndWidth.NarrowArrow:
			return BookmarkStart.b("\u16768", 7);
		case LineEndWidth.MediumWidthArrow:
			return BookmarkStart.b("\u16772", 7);
		case LineEndWidth.WideArrow:
			return BookmarkStart.b("\u1677C", 7);
		default:
			return BookmarkStart.b("\u16772", 7);
		}
	}

	/// <summary>
	/// Short, Medium and Long map to distinct strings. Unrecognized lengths reuse the Medium
	/// string.
	/// </summary>
	private string ConvertLineEndLength(LineEndLength value)
	{
		LineEndLength lineEndLength = value;
		switch (lineEndLength)
		{
		case LineEndLength.ShortArrow:
			return BookmarkStart.b("\u16786", 19);
		case LineEndLength.MediumLenArrow:
			return BookmarkStart.b("\u167A8", 19);
		case LineEndLength.LongArrow:
			return BookmarkStart.b("\u167CA", 19);
		default:
			return BookmarkStart.b("\u167A8", 19);
		}
	}

	/// <summary>
	/// Picture, Pattern and Texture map to their own strings. Every other LineType shares a fourth
	/// string.
	/// </summary>
	private string ConvertLineType(LineType value)
	{
		LineType lineType = value;
		switch (lineType)
		{
		case LineType.Picture:
			return BookmarkStart.b("\u167E0", 8);
		case LineType.Pattern:
			return BookmarkStart.b("\u167F8", 8);
		case LineType.Texture:
			return BookmarkStart.b("\u16810", 8);
		default:
			return BookmarkStart.b("\u16820", 8);
		}
	}
}

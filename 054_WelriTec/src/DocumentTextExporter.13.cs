/*
 * Serializes document elements into text for export: drawing-shape properties, merge fields,
 * symbols and footnotes or endnotes. SerializeShape walks every key listed in ShapeAttributeTable,
 * writes only the ones the shape sets, and uses SerializePointArray and SerializePropertyValues
 * for array-valued keys. WriteMergeField, WriteSymbol and WriteFootnote each build their markup in
 * a local TextBuffer and append it to EndnoteBuffer() in one call. WriteFootnote also writes the
 * note body through WriteBodyItems, with bodyDepth set to zero for the duration and restored
 * afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Formatting;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable

	{
		/// <summary>
		/// Finds the keys by reflection over the static non-public fields of ShapeAttributeTable,
		/// casting each field's value to int. A key is written only if shape.ShapePr has a value
		/// for it and rtfShapeAttr has a member with that number. Output follows the field order
		/// that GetFields returns.
		/// </summary>
		private OutputBuffer SerializeShape(ShapeBase shape)
		{
			OutputBuffer result = new OutputBuffer();

			Type attributeTable = typeof(ShapeAttributeTable);

			FieldInfo[] fields = attributeTable.GetFields(BindingFlags.Static | BindingFlags.NonPublic);

			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo fieldInfo = fields[i];

				// For a static field, GetValue ignores its object argument, so passing FieldType
				// makes no difference.
				int key = (int)fieldInfo.GetValue(fieldInfo.FieldType);

				if (!shape.ShapePr.HasValue(key))
				{
					continue;
				}

				// Enum.GetName returns null when no rtfShapeAttr member has this value, which
				// makes the next check skip the key.
				string attributeName = Enum.GetName(typeof(rtfShapeAttr), key);

				if (attributeName == null)
				{
					continue;
				}

				switch (key)
				{
				case 824:
					if (shape.Owner is ShapeGroup)
					{
						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(824))));
					}
					else
					{
						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(824))));
					}
					break;

				case 825:
					if (shape.Owner is ShapeGroup)
					{
						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(825))));
					}
					else
					{
						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(825))));
					}
					break;

				case 899:
				{
					AttributePair[] array = (AttributePair[])shape.__nd4735e3a265e16eee03f5971(899);

					result.aesp(WrapInGroup(BookmarkStart.b("", 15), SerializePointArray(array)));
					break;
				}

				// The four coordinate keys apply only to NonPrimitive shapes. Right and bottom are
				// origin plus size, so CoordOriginX 100 with CoordSizeWidth 21600 writes 21700.
				case 4125:
					if (shape.ShapeType == ShapeType.NonPrimitive)
					{
						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), shape.CoordOriginX.ToString()));
					}
					break;

				case 4126:
					if (shape.ShapeType == ShapeType.NonPrimitive)
					{
						int num = shape.CoordOriginY;

						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), num.ToString()));
					}
					break;

				case 4127:
					if (shape.ShapeType == ShapeType.NonPrimitive)
					{
						int num = shape.CoordOriginX + shape.CoordSizeWidth;

						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), num.ToString()));
					}
					break;

				case 4128:
					if (shape.ShapeType == ShapeType.NonPrimitive)
					{
						int num = shape.CoordOriginY + shape.CoordSizeHeight;

						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), num.ToString()));
					}
					break;

				// The four position keys are written only for shapes whose Owner is a ShapeGroup,
				// as doubles. Left 10.5 with Width 20 gives a right edge of 30.5.
				case 4129:
					if (shape.Owner is ShapeGroup)
					{
						double num = shape.Left;

						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), num.ToString()));
					}
					break;

				case 4130:
					if (shape.Owner is ShapeGroup)
					{
						double num = shape.Top;

						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), num.ToString()));
					}
					break;

				case 4131:
					if (shape.Owner is ShapeGroup)
					{
						double num = shape.Left + shape.Width;

						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), num.ToString()));
					}
					break;

				case 4132:
					if (shape.Owner is ShapeGroup)
					{
						double num = shape.Top + shape.Height;

						result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), num.ToString()));
					}
					break;

				case 325:
				{
					AttributePair[] array = (AttributePair[])shape.__nd4735e3a265e16eee03f5971(325);

					result.aesp(WrapInGroup(BookmarkStart.b("", 15), SerializePointArray(array)));
					break;
				}

				case 326:
				{
					ScoreCalculator[] array = (ScoreCalculator[])shape.__nd4735e3a265e16eee03f5971(326);

					result.aesp(WrapInGroup(BookmarkStart.b("", 15), SerializePropertyValues(array)));
					break;
				}

				// Writes the integer value first. Picture content follows only if key 4111 holds
				// non-null bytes, which are loaded into a new DocPicture bound to this document.
				case 384:
				{
					int num = (int)shape.__nd4735e3a265e16eee03f5971(384);

					result.aesp(BuildRtfGroup(BookmarkStart.b("", 15), num.ToString()));

					DocPicture picture = new DocPicture(document);

					byte[] imageData = (byte[])shape.__nd4735e3a265e16eee03f5971(4111);

					if (imageData != null)
					{
						picture.LoadImage(imageData);

						result.aesp(WrapInGroup(BookmarkStart.b("", 15), BuildPictureContent(picture)));
					}
					break;
				}

				// Any other key is written under its enum name, with the format chosen by the
				// runtime type that dbs returns.
				default:
				{
					object value = shape.ShapePr.dbs(key);

					if (value is bool)
					{
						result.aesp(BuildRtfGroup(attributeName, FormatToggle((bool)value)));
					}
					else if (value is System.Drawing.Color)
					{
						result.aesp(BuildRtfGroup(attributeName, ColorToCss((System.Drawing.Color)value)));
					}
					else if (value is float)
					{
						// Float values are scaled by 12700 before writing, so 2.5 becomes 31750.
						float num = (float)value * 12700f;

						result.aesp(BuildRtfGroup(attributeName, num.ToString()));
					}
					else if (value is long)
					{
						long num = (long)value;

						result.aesp(BuildRtfGroup(attributeName, num.ToString()));
					}
					else
					{
						int num = (int)value;

						result.aesp(BuildRtfGroup(attributeName, num.ToString()));
					}
					break;
				}
				}
			}

			return result;
		}

		/// <summary>
		/// The output is the state of the first element, then the element count, then one
		/// ShapePathCodec code per element, with the same delimiter after each item. An empty array
		/// throws on values[0]. Three elements give state, 3 and three codes.
		/// </summary>
		private OutputBuffer SerializePropertyValues(ScoreCalculator[] values)
		{
			OutputBuffer result = new OutputBuffer();

			int num = (int)values[0].GetState();

			result.aesp(num.ToString() + BookmarkStart.b("", 7));

			num = values.Length;

			result.aesp(num.ToString() + BookmarkStart.b("", 7));

			foreach (ScoreCalculator value in values)
			{
				num = ShapePathCodec.EncodePathSegment(value);

				result.aesp(num.ToString());

				result.aesp(BookmarkStart.b("", 7));
			}

			// Runs once after the loop, passing the position one before aesq() and a length of
			// one.
			result.aesp(result.aesq() - 1, 1);

			return result;
		}

		/// <summary>
		/// The count is written first, then the yrq and yrr values of each point, each framed by
		/// the delimiter. An empty array writes only the count. The same two-argument aesp call at
		/// the end acts on the last position.
		/// </summary>
		private OutputBuffer SerializePointArray(AttributePair[] points)
		{
			OutputBuffer result = new OutputBuffer();

			result.aesp(BookmarkStart.b("", 6) + points.Length.ToString() + BookmarkStart.b("", 6));

			foreach (AttributePair point in points)
			{
				result.aesp(BookmarkStart.b("", 6));

				result.aesp(point.yrq().ToString());

				result.aesp(BookmarkStart.b("", 6));

				result.aesp(point.yrr().ToString());

				result.aesp(BookmarkStart.b("", 6));
			}

			result.aesp(result.aesq() - 1, 1);

			return result;
		}

		/// <summary>
		/// A field already converted to text, with non-null Text, is written as a plain text range
		/// and no field markup is emitted.
		/// </summary>
		private void WriteMergeField(MergeField field)
		{
			if (field.ConvertedToText && field.Text != null)
			{
				EndnoteBuffer().aesl(WriteTextRange(field));
				return;
			}

			TextBuffer cf = new TextBuffer();
			cf.aesl(BookmarkStart.b("", 4) + separator + BookmarkStart.b("", 4));
			// Locked fields get one extra separator group before the instruction.
			if (field.IsLocked)
			{
				cf.aesl(separator + BookmarkStart.b("", 4));
			}
			cf.aesl(BookmarkStart.b("", 4) + separator + BookmarkStart.b("", 4) + separator + BookmarkStart.b("", 4));
			cf.aesl(WriteCharacterFormat(field.CharacterFormat));
			cf.aesl(BookmarkStart.b("", 4));
			cf.aesl(GetFieldKeyword(field.Type));
			// A non-empty Value takes precedence over FieldName in the instruction.
			if (string.IsNullOrEmpty(field.Value))
			{
				cf.aesl(field.FieldName);
			}
			else
			{
				cf.aesl(field.Value);
			}
			// Every occurrence of the delimiter string is removed from the formatting string so it
			// cannot break the field markup.
			cf.aesl(BookmarkStart.b("", 4) + separator + separator + BookmarkStart.b("", 4) + field.FormattingString.Replace(BookmarkStart.b("", 4), string.Empty));
			cf.aesl(BookmarkStart.b("", 4));
			cf.aesl(BookmarkStart.b("", 4) + separator + BookmarkStart.b("", 4));
			// The result text joins TextBefore, Text and TextAfter, passes through aery, and is
			// then wrapped with the field's character format by aerp.
			string text = field.TextBefore + field.Text + field.TextAfter;
			cf.aesl(aerp(field.CharacterFormat, this.aery(text)));
			cf.aesl(BookmarkStart.b("", 4));
			cf.aesl(BookmarkStart.b("", 4));
			EndnoteBuffer().aesl(cf);
		}

		/// <summary>
		/// Writes the character code, the quoted font name and a style class obtained through
		/// GetOrAddStyleClass for that font.
		/// </summary>
		private void WriteSymbol(Symbol symbol)
		{
			TextBuffer cf = new TextBuffer();
			cf.aesl(BookmarkStart.b("", 1));
			cf.aesl(WriteCharacterFormat(symbol.CharacterFormat));
			cf.aesl(BookmarkStart.b("", 1) + separator + BookmarkStart.b("", 1) + separator + BookmarkStart.b("", 1) + separator + BookmarkStart.b("", 1));
			cf.aesl(symbol.CharacterCode.ToString());
			cf.aesl(BookmarkStart.b("", 1) + separator + separator + BookmarkStart.b("", 1) + '"' + symbol.FontName + '"' + BookmarkStart.b("", 1));
			cf.aesl(BookmarkStart.b("", 1) + separator + BookmarkStart.b("", 1) + GetOrAddStyleClass(false, symbol.FontName));
			// The size is written only when key 190 is set explicitly on the format. The value is
			// doubled, so 10.5 points becomes 21.
			if (symbol.CharacterFormat.HasValue(190))
			{
				cf.aesl(separator + BookmarkStart.b("", 1));
				cf.aesl(symbol.CharacterFormat.FontSize * 2f);
			}
			cf.aesl(BookmarkStart.b("", 1));
			cf.aesl(BookmarkStart.b("", 1));
			EndnoteBuffer().aesl(cf);
		}

		private void WriteFootnote(Footnote footnote)
		{
			TextBuffer cf = new TextBuffer();
			cf.aesl(BookmarkStart.b("", 7));
			// Three marker forms are handled: custom text, a symbol, or the automatic marker using
			// the note's own CharacterFormat. When CustomMarkerIsSymbol is true the symbol form
			// wins even if CustomMarker also has text.
			if (!string.IsNullOrEmpty(footnote.CustomMarker) || footnote.CustomMarkerIsSymbol)
			{
				if (!footnote.CustomMarkerIsSymbol)
				{
					cf.aesl(WriteCharacterFormat(footnote.MarkerCharacterFormat));
					cf.aesl(BookmarkStart.b("", 7) + footnote.CustomMarker);
				}
				else
				{
					cf.aesl(WriteCharacterFormat(footnote.MarkerCharacterFormat));
					// The symbol marker is emitted through WriteField using a temporary
					// FieldSymbol field whose value is the symbol code.
					Field field = new Field(document);
					field.Type = FieldType.FieldSymbol;
					field.m_fieldValue = footnote.SymbolCode.ToString();
					field.m_formattingString = separator + separator + BookmarkStart.b("", 7);
					cf.aesl(WriteField(field));
					cf.aesl(BookmarkStart.b("", 7));
				}
			}
			else
			{
				cf.aesl(WriteCharacterFormat(footnote.CharacterFormat));
				cf.aesl(separator + BookmarkStart.b("", 7));
			}
			cf.aesl(BookmarkStart.b("", 7) + separator + BookmarkStart.b("", 7));
			// Only endnotes get this extra group. Footnotes and any other type omit it.
			if (footnote.FootnoteType == WelriTec.FootnoteType.Endnote)
			{
				cf.aesl(separator + BookmarkStart.b("", 7));
			}
			cf.aesl(System.Environment.NewLine);
			EndnoteBuffer().aesl(cf);
			// Saving bodyDepth and zeroing it makes the note body write as top-level content, and
			// the enclosing depth is restored once the body is written.
			int num = bodyDepth;
			bodyDepth = 0;
			WriteBodyItems(footnote.TextBody.Items);
			bodyDepth = num;
			EndnoteBuffer().aesl(BookmarkStart.b("", 7));
			EndnoteBuffer().aesl(System.Environment.NewLine);
			// Only the Footnote type writes footnote options. Every other type, including Endnote,
			// writes endnote options.
			if (footnote.FootnoteType == WelriTec.FootnoteType.Footnote)
			{
				WriteFootnoteOptions();
			}
			else
			{
				WriteEndnoteOptions();
			}
		}
	}

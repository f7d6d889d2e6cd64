/*
 * Reads one element from the reader held by a DocumentContext, builds the matching element object
 * and adds it to the context's output. WriteContent picks the concrete type from an attribute
 * through CreateElement, copies attributes onto it with ReadAttributes, then walks the child
 * elements. Each child name is mapped to a kind, and the element goes to a specific writer only
 * when its runtime type fits that kind. Both name-to-kind tables are built on first use and kept
 * in static BookmarkCache fields, so later calls reuse them. Attributes are read before the child
 * loop moves the reader on.
 */
using WelriTec;
using System;
using System.Collections.Generic;

internal class ElementWriter
{
	/// <summary>
	/// Private, so the class is only a holder for its static methods.
	/// </summary>
	private ElementWriter()
	{
	}

	/// <summary>
	/// The element is added to the output only after all its children are processed. The flag goes
	/// unchanged to the output's Add, together with the context's current level.
	/// </summary>
	internal static void WriteContent(DocumentContext context, bool flag)
	{
		int stringKey = 18;
		BookmarkReader reader = context.GetReader();
		// Captured before the loop and passed as the bound for ReadToNextChild on every step.
		string elementName = reader.LocalName();
		// A null or unrecognised value here makes CreateElement throw, so nothing is added to the
		// output for that element.
		ElementBase element = CreateElement(reader.GetAttribute(WelriTec.BookmarkStart.b("\u0019z", stringKey), null));
		ReadAttributes(context, element);
		while (reader.ReadToNextChild(elementName))
		{
			string childName = reader.LocalName();
			if (childName == null)
			{
				reader.Skip();
				continue;
			}
			// Filled once and stored in a static field, so later calls and other elements share
			// the same table.
			if (BookmarkCache.ContentKinds == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
				dictionary.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
				BookmarkCache.ContentKinds = dictionary;
			}
			// A child whose name has no kind is skipped, and the loop moves on to the next child.
			if (!BookmarkCache.ContentKinds.TryGetValue(childName, out int kind))
			{
				reader.Skip();
				continue;
			}
			// Each case acts only when the element's runtime type matches the kind; on a mismatch
			// the case does nothing.
			switch (kind)
			{
			case 0:
				if (element is CharacterFormatElement)
				{
					CharacterFormatElement formatElement = (CharacterFormatElement)element;
					WelriTec.Formatting.CharacterFormat characterFormat = CharacterFormatWriter.Write(context, (CharacterFormatElement)element);
					// An empty format result leaves the element's own format unchanged.
					if (characterFormat.Count > 0)
					{
						formatElement.ApplyFormat(characterFormat);
					}
					// The style name is copied whenever the element has one, even if the format
					// was empty and not applied.
					if (element.GetStyleName() != null)
					{
						characterFormat.CharStyleName = element.GetStyleName();
					}
				}
				break;
			case 1:
				if (element is CellElement)
				{
					CellWriter.Write(context, (CellElement)element);
				}
				break;
			case 2:
				if (element is ListElement)
				{
					ListWriter.Write(context, (ListElement)element);
				}
				break;
			case 3:
				if (element is ParagraphElement)
				{
					InlineWriter.Write(context, (ParagraphElement)element);
				}
				break;
			case 4:
				if (element is TextElement)
				{
					InlineWriter.Write(context, (TextElement)element);
				}
				break;
			case 5:
				if (element is ImageElement)
				{
					InlineWriter.Write(context, (ImageElement)element);
				}
				break;
			case 6:
				if (element is CellFormatHolder)
				{
					InlineWriter.Write(context, (CellFormatHolder)element);
				}
				break;
			case 7:
				if (element is RowElement)
				{
					RowWriter.Write(context, (RowElement)element);
				}
				break;
			case 8:
				if (element is FieldElement)
				{
					ElementFormatter.Write(context, (FieldElement)element);
				}
				break;
			case 9:
				if (element is ShapeElement)
				{
					ShapeWriter.Write(context, (ShapeElement)element);
				}
				break;
			case 10:
				if (element is SectionBreakElement)
				{
					TableWriter.Write(context, (SectionBreakElement)element);
				}
				break;
			default:
				reader.Skip();
				break;
			}
		}
		// The cast needs the created object to be a DocumentElement, or it throws
		// InvalidCastException.
		context.GetOutput().Add((DocumentElement)element, context.GetLevel(), flag);
	}

	/// <summary>
	/// Twelve table entries map to twelve cases, and indices 8 and 9 both produce a RowElement.
	/// </summary>
	private static ElementBase CreateElement(string typeName)
	{
		int stringKey = 1;
		if (typeName != null)
		{
			if (BookmarkCache.ElementKinds == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
				dictionary.Add(WelriTec.BookmarkStart.b("컂킎倐堒", stringKey), 0);
				dictionary.Add(WelriTec.BookmarkStart.b("컆킐倌堎", stringKey), 1);
				dictionary.Add(WelriTec.BookmarkStart.b("컊킂倈堌", stringKey), 2);
				dictionary.Add(WelriTec.BookmarkStart.b("컈킄倎堘", stringKey), 3);
				dictionary.Add(WelriTec.BookmarkStart.b("컎킆倂堊", stringKey), 4);
				dictionary.Add(WelriTec.BookmarkStart.b("컌킈倄堆", stringKey), 5);
				dictionary.Add(WelriTec.BookmarkStart.b("컒킊倆堄", stringKey), 6);
				dictionary.Add(WelriTec.BookmarkStart.b("컐킌倆堒", stringKey), 7);
				dictionary.Add(WelriTec.BookmarkStart.b("컖킎倊堀", stringKey), 8);
				dictionary.Add(WelriTec.BookmarkStart.b("컔킐倌堎", stringKey), 9);
				dictionary.Add(WelriTec.BookmarkStart.b("컚킒倆堌", stringKey), 10);
				dictionary.Add(WelriTec.BookmarkStart.b("컘킔倄堘", stringKey), 11);
				BookmarkCache.ElementKinds = dictionary;
			}
			if (BookmarkCache.ElementKinds.TryGetValue(typeName, out int value))
			{
				switch (value)
				{
				case 0:
					return new CharacterFormatElement();
				case 1:
					return new CellElement();
				case 2:
					return new ListElement();
				case 3:
					return new FieldElement();
				case 4:
					return new ParagraphElement();
				case 5:
					return new TextElement();
				case 6:
					return new ImageElement();
				case 7:
					return new CellFormatHolder();
				case 8:
					return new RowElement();
				case 9:
					return new RowElement();
				case 10:
					return new ShapeElement();
				case 11:
					return new SectionBreakElement();
				}
			}
		}
		// Reached when the type name is null or not in the table; the name is formatted into the
		// message.
		throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("敄嗆×昊斌斆斜暌曺朞昊斔斜昴曪曞昌昖嗚啂×朆昆昌昍嗚啂×斁斌敞×杉昈昍昆嗚啂×昂暀朆曞×斉暒昔昈曜曂×昍昔昈昖曪㆒敐敗杌敒☆杉暒昗昂昔昍×暂昖晸曈敄啂×敘暐昌朆昆敐暌啂\n", stringKey), typeName));
	}

	private static void ReadAttributes(DocumentContext context, ElementBase element)
	{
		int stringKey = 11;
		BookmarkReader reader = context.GetReader();
		// Returns to the element itself, so the attribute walk starts from its first attribute.
		reader.MoveToElement();
		string key;
		while (reader.MoveToNextAttribute())
		{
			// Common attributes are handled by DocumentContext first; only the rest are matched by
			// local name below.
			if (DocumentContext.TryReadCommonAttribute(reader, (DocumentElement)element))
			{
				continue;
			}
			if ((key = reader.LocalName()) == null)
			{
				continue;
			}
			if (key == WelriTec.BookmarkStart.b("컂킎倐堒", stringKey))
			{
				element.SetIdentifier(reader.Value());
				continue;
			}
			if (key == WelriTec.BookmarkStart.b("컆킐倌堎", stringKey))
			{
				element.SetWidth(PropertyConverter.ParseLength(reader.Value()));
				continue;
			}
			if (key == WelriTec.BookmarkStart.b("컎킆倂堊", stringKey))
			{
				// Set only on a CellElement whose value passes NameValidator.IsValid. The stored
				// span is one less than the attribute, so a value of 3 stores 2.
				if (element is CellElement && NameValidator.IsValid(reader.Value()))
				{
					((CellElement)element).SetSpan(reader.ValueAsInt() - 1);
				}
				continue;
			}
			if (key == WelriTec.BookmarkStart.b("컌킈倄堆", stringKey))
			{
				element.SetHeight(PropertyConverter.ParseLength(reader.Value()));
				continue;
			}
			// This is the last name tested; any other attribute name is ignored.
			if (key == WelriTec.BookmarkStart.b("컈킄倎堘", stringKey))
			{
				element.SetOffset(PropertyConverter.ParseLength(reader.Value()));
			}
		}
	}
}

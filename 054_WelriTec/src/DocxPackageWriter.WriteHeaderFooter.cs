/*
 * Writes relationship entries and part streams for a package, and writes a document background as
 * nested XML through the shared writer. WriteHeaderFooter and both WriteDictionaryEntries
 * overloads turn dictionary keys and values into WriteRelationship calls on the given stream,
 * while WriteParts adds each stream to the archive under a prefixed entry name. WriteBackground
 * chooses the markup by background type and, for gradients, hands off to WriteGradientFirstColor,
 * which nests WriteGradientSecondColor and WriteGradientShading inside its inner element.
 * MarkPictureKind records whether a loaded picture is a metafile by setting one of two flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
	#region Method

	private void WriteHeaderFooter(HeaderFooterType type, MemoryStream stream)
	{
		string relationType = null;
		string target = string.Empty;
		// A type with no entry in the lookup writes nothing, so a missing header or footer kind is
		// not an error.
		if (!GetHeaderFootersByType().ContainsKey(type))
		{
			return;
		}
		Dictionary<string, HeaderFooter> dictionary = this.GetHeaderFootersByType()[type];
		foreach (string key in dictionary.Keys)
		{
			if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderFirstPage || type == HeaderFooterType.HeaderOdd)
			{
				// The target is the key with every occurrence of the returned string removed,
				// wrapped in a fixed prefix and suffix; relation type and target are reassigned
				// for every key before they are used.
				target = BookmarkStart.b("", 3) + key.Replace(BookmarkStart.b("", 3), "") + BookmarkStart.b("", 3);
				relationType = BookmarkStart.b("", 3);
			}
			else
			{
				target = BookmarkStart.b("", 3) + key.Replace(BookmarkStart.b("", 3), "") + BookmarkStart.b("", 3);
				relationType = BookmarkStart.b("", 3);
			}
			WriteRelationship(stream, key, relationType, target);
		}
	}

	private void WriteDictionaryEntries(MemoryStream stream, Dictionary<string, string> entries)
	{
		if (entries == null)
		{
			return;
		}
		// Null and empty dictionaries both write nothing.
		if (entries.Count <= 0)
		{
			return;
		}
		foreach (string key in entries.Keys)
		{
			string target = entries[key];
			// Every entry shares one fixed relation type, and the value is used unchanged as the
			// target.
			WriteRelationship(stream, key, BookmarkStart.b("", 4), target);
		}
	}

	private void WriteDictionaryEntries(MemoryStream stream, Dictionary<string, DictionaryEntry> entries)
	{
		if (entries.Count == 0)
		{
			return;
		}
		string target = "";
		string relationType = "";
		foreach (string key in entries.Keys)
		{
			DictionaryEntry dictionaryEntry = entries[key];
			// The entry's Key carries the relation type and its Value the target; a non-string in
			// either throws InvalidCastException on the cast.
			relationType = (string)dictionaryEntry.Key;
			target = (string)dictionaryEntry.Value;
			WriteRelationship(stream, key, relationType, target);
		}
	}

	private void WriteParts(Dictionary<string, Stream> parts)
	{
		string text = null;
		if (parts.Count <= 0)
		{
			return;
		}
		foreach (KeyValuePair<string, Stream> item in parts)
		{
			// Each part is stored under a fixed prefix plus its key, in the dictionary's
			// enumeration order.
			text = BookmarkStart.b("𰯺", 11) + item.Key;
			this.archive.AddEntry(text, item.Value, false, FileAttributes.Archive);
		}
	}

	private void WriteBackground(Background background)
	{
		// NoBackground writes nothing at all, not even the enclosing element.
		if (background.Type == BackgroundType.NoBackground)
		{
			return;
		}
		this.writer.WriteStartElement(BookmarkStart.b("", 11), this.tagNames[BookmarkStart.b("", 11)]);
		switch (background.Type)
		{
		case BackgroundType.Gradient:
		{
			BackgroundGradient gradient = background.Gradient;
			// Color1 goes on the outer element, and the gradient's child elements follow inside
			// it.
			this.writer.WriteAttributeString(BookmarkStart.b("", 11), this.tagNames[BookmarkStart.b("", 11)], this.ColorToHex(gradient.Color1));
			this.WriteGradientFirstColor(gradient);
			break;
		}
		case BackgroundType.Picture:
		case BackgroundType.Texture:
			// A picture or texture without image bytes still leaves an empty enclosing element.
			if (background.ImageBytes != null)
			{
				this.writer.WriteAttributeString(BookmarkStart.b("", 11), this.tagNames[BookmarkStart.b("", 11)], this.ColorToHex(background.Color));
				this.writer.WriteStartElement(BookmarkStart.b("", 11), this.tagNames[BookmarkStart.b("", 11)]);
				if (background.FillType != BackgroundFillType.msofillPicture)
				{
					// This extra color attribute is skipped only for the msofillPicture fill type.
					this.writer.WriteAttributeString(BookmarkStart.b("", 11), this.ColorToHex(background.Color));
				}
				this.writer.WriteStartElement(BookmarkStart.b("", 11), this.tagNames[BookmarkStart.b("", 11)]);
				DocPicture docPicture = new DocPicture(background.Document);
				docPicture.LoadImage(background.ImageBytes);
				// The image is loaded first so MarkPictureKind can flag it as a metafile or not
				// before its key is looked up.
				this.MarkPictureKind(docPicture);
				string text = this.FindOrAddPictureKey(this.GetBodyImages(), docPicture.ImageRecord);
				this.writer.WriteAttributeString(BookmarkStart.b("", 11), this.tagNames[BookmarkStart.b("", 11)], text);
				this.writer.WriteAttributeString(BookmarkStart.b("", 11), this.tagNames[BookmarkStart.b("", 11)], background.FillBlipName);
				this.writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11) + this.ColorToHex(background.Gradient.Color2));
				// A pattern fill takes priority over the background type, so a Texture with
				// FillType msofillPattern takes this first branch, and only a non-pattern Texture
				// reaches the last one.
				if (background.FillType == BackgroundFillType.msofillPattern)
				{
					this.writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
				}
				else if (background.Type == BackgroundType.Picture)
				{
					this.writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
				}
				else
				{
					this.writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
				}
				// These close the two elements opened above, innermost first, before the outer
				// element is closed after the switch.
				this.writer.WriteEndElement();
				this.writer.WriteEndElement();
			}
			break;
		case BackgroundType.Color:
			this.writer.WriteAttributeString(BookmarkStart.b("", 11), this.tagNames[BookmarkStart.b("", 11)], this.ColorToHex(background.Color));
			break;
		}
		this.writer.WriteEndElement();
	}

	private void WriteGradientFirstColor(BackgroundGradient gradient)
	{
		this.writer.WriteStartElement(BookmarkStart.b("", 7), this.tagNames[BookmarkStart.b("", 7)]);
		// Color equality also compares the known-color state, so a white built with
		// Color.FromArgb(255, 255, 255) is not equal to Color.White and is still written.
		if (!(gradient.Color1 == Color.White))
		{
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7) + this.ColorToHex(gradient.Color1));
		}
		this.writer.WriteStartElement(BookmarkStart.b("", 7), this.tagNames[BookmarkStart.b("", 7)]);
		// Second-color attributes must come before the shading call, because that call may end by
		// writing a child element.
		this.WriteGradientSecondColor(gradient);
		this.WriteGradientShading(gradient);
		this.writer.WriteEndElement();
		this.writer.WriteEndElement();
	}

	private void WriteGradientShading(BackgroundGradient gradient)
	{
		switch (gradient.ShadingStyle)
		{
		// Only Vertical, DiagonalUp and the grouped three styles write an attribute here; any
		// other style writes none.
		case GradientShadingStyle.Vertical:
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			break;
		case GradientShadingStyle.DiagonalUp:
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			break;
		case GradientShadingStyle.DiagonalDown:
		case GradientShadingStyle.FromCorner:
		case GradientShadingStyle.FromCenter:
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			break;
		}
		this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		// FromCorner overrides the variant; among the variants only ShadingMiddle, ShadingOut and
		// ShadingUp write an attribute.
		if (gradient.ShadingStyle == GradientShadingStyle.FromCorner)
		{
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		}
		else if (gradient.ShadingVariant == GradientShadingVariant.ShadingMiddle)
		{
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		}
		else if (gradient.ShadingVariant == GradientShadingVariant.ShadingOut)
		{
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		}
		else if (gradient.ShadingVariant == GradientShadingVariant.ShadingUp)
		{
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		}
		if (gradient.ShadingStyle == GradientShadingStyle.FromCenter)
		{
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		}
		else
		{
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		}
		// FromCenter always writes focus attributes, but FromCorner does so only when the focus is
		// not exactly (0, 0).
		bool writeFocus = gradient.ShadingStyle == GradientShadingStyle.FromCenter
			|| (gradient.ShadingStyle == GradientShadingStyle.FromCorner && !(gradient.FocusLeft == 0.0 && gradient.FocusTop == 0.0));
		if (writeFocus)
		{
			// With FromCorner, focus (1, 1) takes the first branch and (1, 0) the second, while
			// (0.5, 0) matches none and gets only the attribute after the chain.
			if (gradient.ShadingStyle != GradientShadingStyle.FromCorner)
			{
				this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			}
			else if (gradient.FocusLeft == 1.0 && gradient.FocusTop == 1.0)
			{
				this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			}
			else if (gradient.FocusLeft == 1.0)
			{
				this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			}
			else if (gradient.FocusTop == 1.0)
			{
				this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			}
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), "");
		}
		// This child element is written last, after every attribute of the enclosing element.
		if (gradient.ShadingStyle == GradientShadingStyle.FromCorner
			|| (gradient.ShadingStyle == GradientShadingStyle.FromCenter && gradient.ShadingVariant == GradientShadingVariant.ShadingDown))
		{
			this.writer.WriteStartElement(BookmarkStart.b("", 7), this.tagNames[BookmarkStart.b("", 7)]);
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			this.writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
			this.writer.WriteEndElement();
		}
	}

	private void WriteGradientSecondColor(BackgroundGradient gradient)
	{
		if (!(gradient.Color2 == Color.White))
		{
			// For names starting with 'e', characters from index 6 onward are parsed as hex and
			// written as a decimal number, so a tail of "1f" gives 31. A name shorter than seven
			// characters throws ArgumentOutOfRangeException, and a non-hex tail throws
			// FormatException.
			if (gradient.Color2.Name[0] == 'e')
			{
				string text = gradient.Color2.Name.Substring(6);
				int num = int.Parse(text, NumberStyles.HexNumber);
				Color color2 = gradient.Color2;
				// The character at index 5 chooses between two attribute forms that both embed the
				// same number.
				if (color2.Name[5] == '1')
				{
					this.writer.WriteAttributeString(BookmarkStart.b("", 2), BookmarkStart.b("", 2) + num + BookmarkStart.b("", 2));
				}
				else
				{
					this.writer.WriteAttributeString(BookmarkStart.b("", 2), BookmarkStart.b("", 2) + num + BookmarkStart.b("", 2));
				}
			}
			else
			{
				// Any other non-white color is written through ColorToHex.
				this.writer.WriteAttributeString(BookmarkStart.b("", 2), BookmarkStart.b("", 2) + this.ColorToHex(gradient.Color2));
			}
		}
	}

	private void MarkPictureKind(DocPicture picture)
	{
		// The flags are only ever set to true here, so once any metafile or other picture has been
		// seen, its flag stays set.
		if (picture.IsMetaFile)
		{
			this.hasExtraParts = true;
		}
		else
		{
			this.hasBodyParts = true;
		}
	}
	#endregion
}

/*
 * Writes parts of a document into its package: custom-property entries from two dictionary shapes
 * go to WriteCustomProperty, named streams are added to compoundFile, and a page background is
 * written as XML through xmlWriter. WriteBackground picks a path by background type. A solid color
 * writes one attribute. A gradient writes its first color and hands off to WriteGradient, which
 * calls WriteSecondaryColor and then WriteGradientShading. A texture or picture loads its bytes
 * into a DocPicture, records the image kind in shared flags and writes a key from
 * GetOrAddImageKey. Every path closes the elements it opens, so start and end calls stay balanced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
	/// <summary>
	/// Each key and value pair becomes a custom property, and every entry gets the same fixed
	/// string as its third argument. A null or empty dictionary writes nothing.
	/// </summary>
	private void WriteEntries(MemoryStream A_0, Dictionary<string, string> A_1)
	{
		int num = 16;
		if (A_1 != null && A_1.Count > 0)
		{
			foreach (string item in A_1.Keys)
			{
				string value = A_1[item];
				WriteCustomProperty(A_0, item, ClipboardData.b("", num), value);
			}
		}
	}

	/// <summary>
	/// Each key maps to a DictionaryEntry whose Key supplies the third argument and whose Value
	/// supplies the property value. A_1 must not be null here, because Count is read before any
	/// check.
	/// </summary>
	private void WriteEntries(MemoryStream A_0, Dictionary<string, DictionaryEntry> A_1)
	{
		if (A_1.Count == 0)
		{
			return;
		}
		string text = string.Empty;
		string text2 = string.Empty;
		foreach (string item in A_1.Keys)
		{
			DictionaryEntry dictionaryEntry = A_1[item];
			// These casts throw InvalidCastException when Key or Value holds a non-string object;
			// null values pass through.
			text2 = (string)dictionaryEntry.Key;
			text = (string)dictionaryEntry.Value;
			WriteCustomProperty(A_0, item, text2, text);
		}
	}

	/// <summary>
	/// Each stream is stored under its key with a fixed string put in front. An empty dictionary
	/// returns early, but a null one would throw on Count.
	/// </summary>
	private void AddStreamsToStorage(Dictionary<string, Stream> A_0)
	{
		int num = 1;
		if (A_0.Count <= 0)
		{
			return;
		}
		string text = null;
		foreach (KeyValuePair<string, Stream> item in A_0)
		{
			text = ClipboardData.b("", num) + item.Key;
			compoundFile.llx(text, item.Value, false, FileAttributes.Archive);
		}
	}

	/// <summary>
	/// BackgroundType.None writes nothing. Every other type opens one element, which is closed at
	/// the end of the method.
	/// </summary>
	private void WriteBackground(Background A_0)
	{
		int localName = 19;
		if (A_0.Type == BackgroundType.None)
		{
			return;
		}
		xmlWriter.WriteStartElement(ClipboardData.b("", localName), ClipboardData.b("", localName));
		switch (A_0.Type)
		{
		case BackgroundType.Color:
			xmlWriter.WriteAttributeString(ClipboardData.b("", localName), ClipboardData.b("", localName), ColorToHex(A_0.Color));
			break;
		case BackgroundType.Gradient:
		{
			// The first gradient color goes on the outer element here, and WriteGradient may write
			// it again on its own element.
			BackgroundGradient gradient = A_0.Gradient;
			xmlWriter.WriteAttributeString(ClipboardData.b("", localName), ClipboardData.b("", localName), ColorToHex(gradient.Color1));
			WriteGradient(gradient);
			break;
		}
		case BackgroundType.Texture:
		case BackgroundType.Picture:
			// When ImageBytes is null, the outer element is still opened and closed, but it gets
			// no attributes or children.
			if (A_0.ImageBytes != null)
			{
				xmlWriter.WriteAttributeString(ClipboardData.b("", localName), ClipboardData.b("", localName), ColorToHex(A_0.Color));
				xmlWriter.WriteStartElement(ClipboardData.b("", localName), ClipboardData.b("", localName));
				xmlWriter.WriteStartElement(ClipboardData.b("", localName), ClipboardData.b("", localName));
				DocPicture docPicture = new DocPicture(A_0.Document);
				docPicture.LoadImage(A_0.ImageBytes);
				// This has to run for every image written so the writer's flags show whether a
				// metafile or a bitmap appeared.
				RecordImageKind(docPicture);
				string value = GetOrAddImageKey(mwl(), docPicture.ImageRecord);
				xmlWriter.WriteAttributeString(ClipboardData.b("", localName), ClipboardData.b("", localName), value);
				xmlWriter.WriteAttributeString(ClipboardData.b("", localName), ClipboardData.b("", localName), "");
				xmlWriter.WriteAttributeString(ClipboardData.b("", localName), ClipboardData.b("", localName) + ColorToHex(A_0.Color));
				// This is the only place where Picture and Texture differ: they choose between two
				// values for the same attribute.
				xmlWriter.WriteAttributeString(ClipboardData.b("", localName), (A_0.Type == BackgroundType.Picture) ? ClipboardData.b("", localName) : ClipboardData.b("", localName));
				// These close the two inner elements opened above, in reverse order.
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
			}
			break;
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// WriteSecondaryColor must run before WriteGradientShading. The shading writer can start a
	/// child element, and XmlWriter throws if attributes are written after that.
	/// </summary>
	private void WriteGradient(BackgroundGradient A_0)
	{
		int localName = 1;
		xmlWriter.WriteStartElement(ClipboardData.b("", localName), ClipboardData.b("", localName));
		// Color equality also compares names, so a white built with Color.FromArgb is not equal to
		// Color.White and is still written.
		if (A_0.Color1 != Color.White)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", localName), ClipboardData.b("", localName) + ColorToHex(A_0.Color1));
		}
		xmlWriter.WriteStartElement(ClipboardData.b("", localName), ClipboardData.b("", localName));
		WriteSecondaryColor(A_0);
		WriteGradientShading(A_0);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Attributes go out in a fixed order: a style attribute, one that is always written, a variant
	/// attribute, a FromCenter-dependent one, then extra values. A child element comes last. For
	/// example, FromCorner with ShadingDown writes the shared style attribute, the constant one,
	/// the FromCorner value, the non-FromCenter value, the ShadingDown value plus an empty one, and
	/// then the child.
	/// </summary>
	private void WriteGradientShading(BackgroundGradient A_0)
	{
		int num = 10;
		switch (A_0.ShadingStyle)
		{
		case GradientShadingStyle.Vertical:
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
			break;
		case GradientShadingStyle.DiagonalUp:
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
			break;
		case GradientShadingStyle.DiagonalDown:
		case GradientShadingStyle.FromCorner:
		case GradientShadingStyle.FromCenter:
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
			break;
		}
		xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
		// FromCorner takes priority over the variant. For other styles, ShadingDown writes nothing
		// at this step.
		if (A_0.ShadingStyle == GradientShadingStyle.FromCorner)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
		}
		else if (A_0.ShadingVariant == GradientShadingVariant.ShadingMiddle)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
		}
		else if (A_0.ShadingVariant == GradientShadingVariant.ShadingOut)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
		}
		else if (A_0.ShadingVariant == GradientShadingVariant.ShadingUp)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
		}
		if (A_0.ShadingStyle == GradientShadingStyle.FromCenter)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
		}
		else
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
		}
		if (A_0.ShadingStyle == GradientShadingStyle.FromCenter)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), "");
		}
		else if (A_0.ShadingStyle == GradientShadingStyle.FromCorner && A_0.ShadingVariant != GradientShadingVariant.ShadingUp)
		{
			// ShadingUp is already excluded, so only Down, Out and Middle add a value here. The
			// empty-valued attribute below is written for any other variant too.
			if (A_0.ShadingVariant == GradientShadingVariant.ShadingDown)
			{
				xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
			}
			else if (A_0.ShadingVariant == GradientShadingVariant.ShadingOut)
			{
				xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
			}
			else if (A_0.ShadingVariant == GradientShadingVariant.ShadingMiddle)
			{
				xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
			}
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), "");
		}
		// The child element is written last because no attributes can be added to the enclosing
		// element after it.
		if (A_0.ShadingStyle == GradientShadingStyle.FromCorner || (A_0.ShadingStyle == GradientShadingStyle.FromCenter && A_0.ShadingVariant == GradientShadingVariant.ShadingDown))
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num));
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num));
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// A white Color2 writes nothing. A name starting with 'e' must be at least seven characters
	/// long, or Substring or int.Parse throws.
	/// </summary>
	private void WriteSecondaryColor(BackgroundGradient A_0)
	{
		int num = 17;
		if (A_0.Color2 != Color.White)
		{
			if (A_0.Color2.Name[0] == 'e')
			{
				// The characters from index 6 on are parsed as hex. For example, "e00001a" gives
				// 10, and its character at index 5 is '1', so the first format is used.
				int value = int.Parse(A_0.Color2.Name.Substring(6), NumberStyles.HexNumber);
				if (A_0.Color2.Name[5] == '1')
				{
					xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num) + value + ClipboardData.b("", num));
				}
				else
				{
					xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num) + value + ClipboardData.b("", num));
				}
			}
			else
			{
				xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num) + ColorToHex(A_0.Color2));
			}
		}
	}

	/// <summary>
	/// A metafile sets hasHeaderFooterFound and anything else sets hasBitmap. This method only sets
	/// flags to true and never clears them.
	/// </summary>
	private void RecordImageKind(DocPicture A_0)
	{
		if (A_0.IsMetaFile)
		{
			hasHeaderFooterFound = true;
		}
		else
		{
			hasBitmap = true;
		}
	}
}

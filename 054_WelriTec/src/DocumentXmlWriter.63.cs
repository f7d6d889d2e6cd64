/*
 * Writes list-level and picture-bullet XML and a separate theme part for a document being saved.
 * WriteListStyles walks every level of every list style and passes each level that has a picture
 * bullet to WritePictureBullet. That method registers the bullet's image, sets the shared
 * hasBitmap flag and stores a fresh id in the level's PicBulletId. SaveThemes reassigns the shared
 * xmlWriter field to a writer over a new memory stream, builds the theme tree from msg.Themes and
 * passes the stream to compoundFile.llx.
 */
using Spire.CompoundFile.Doc;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;

internal partial class DocumentXmlWriter : IDisposable
{
	/// <summary>
	/// Bullet levels get only their BulletCharacter. Other levels get text built from the prefix, a
	/// separator, levelIndex and the suffix, so with levelIndex 2 and suffix "." the result is
	/// prefix + separator + "2" + ".".
	/// </summary>
	private void WriteListLevel(ListLevel level, int levelIndex)
	{
		xmlWriter.WriteStartElement(ClipboardData.b("%\u06048\u0a7eL\u0e18L H*\"(5", 12), ClipboardData.b("%\u06048\u0a7eL\u0e18L H* $5-+/6", 12));
		if (level.PatternType == ListPatternType.Bullet)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("\u001c", 12), ClipboardData.b("\" ", 12), level.BulletCharacter);
		}
		else
		{
			// Stays empty when NumberPrefix is null or has no characters, so the level text then
			// starts with the separator.
			string text = string.Empty;
			if (level.NumberPrefix != null)
			{
				if (level.NumberPrefix.Length > 0)
				{
					text = ReplaceControlSequences(level.NumberPrefix);
				}
			}
			string text2 = text;
			// When NoLevelText is set or the suffix is null, only a None pattern switches to
			// LevelText; any other pattern keeps just the prefix.
			if (!level.NoLevelText && level.NumberSufix != null)
			{
				char value = MapIndexToChar(level.LevelNumber);
				// Rewrites the level's own suffix, removing each occurrence of the character
				// mapped from LevelNumber, so the model is changed by saving.
				level.NumberSufix = level.NumberSufix.Replace(value.ToString(), string.Empty);
				// Trim strips NUL characters from both ends of the suffix only, not from its
				// middle.
				text2 = text2 + ClipboardData.b("X&", 12) + levelIndex.ToString() + level.NumberSufix.Trim(new char[]
				{
					'\0'
				});
			}
			else if (level.PatternType == ListPatternType.None)
			{
				text2 = level.LevelText;
			}
			xmlWriter.WriteAttributeString(ClipboardData.b("\u001e", 12), ClipboardData.b("\" ", 12), text2);
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Only levels with a picture bullet produce output here; other levels are skipped.
	/// </summary>
	private void WriteListStyles(ListStyleCollection listStyles)
	{
		foreach (ListStyle item in listStyles)
		{
			for (int i = 0; i < item.Levels.Count; i++)
			{
				ListLevel listLevel = item.Levels[i];
				if (listLevel.PicBullet != null)
				{
					WritePictureBullet(listLevel);
				}
			}
		}
	}

	/// <summary>
	/// Wraps a picture bullet's geometry and optional image reference in three nested elements,
	/// closed in reverse order at the end.
	/// </summary>
	private void WritePictureBullet(ListLevel level)
	{
		int num = 9;
		DocPicture picBullet = level.PicBullet;
		// The image is registered and hasBitmap is set even when the level's picture is empty.
		string text = GetOrAddImageKey(mvy(), picBullet.ImageRecord);
		hasBitmap = true;
		// The id from NextRevision is written both to the level and to the element's attribute, so
		// both refer to the same value.
		int num2 = NextRevision();
		level.PicBulletId = (short)num2;
		// Builds a size string from the bullet's Width and Height, then replaces every match of
		// one fragment with another across the whole string.
		StringBuilder stringBuilder = new StringBuilder(ClipboardData.b("lb[iV", num));
		StringBuilder stringBuilder2 = stringBuilder;
		float width = picBullet.Width;
		stringBuilder2.Append(width.ToString());
		stringBuilder.Append(ClipboardData.b("55", num));
		StringBuilder stringBuilder3 = stringBuilder;
		float height = picBullet.Height;
		stringBuilder3.Append(height.ToString());
		stringBuilder.Append(ClipboardData.b(" ", num));
		stringBuilder.Replace(ClipboardData.b("5", num), ClipboardData.b(" ", num));
		xmlWriter.WriteStartElement(ClipboardData.b("XpSiV", num), ClipboardData.b("XpSiV", num));
		xmlWriter.WriteAttributeString(ClipboardData.b(")y", num), ClipboardData.b(")y", num), num2.ToString());
		xmlWriter.WriteStartElement(ClipboardData.b("0|SiV", num), ClipboardData.b("0|SiV", num));
		xmlWriter.WriteStartElement(ClipboardData.b(")~Wj~", num), ClipboardData.b(")~Wj~", num));
		xmlWriter.WriteAttributeString(ClipboardData.b("Y", num), ClipboardData.b("Y", num));
		xmlWriter.WriteAttributeString(ClipboardData.b("W", num), stringBuilder.ToString());
		xmlWriter.WriteAttributeString(ClipboardData.b("X", num), ClipboardData.b("X", num), ClipboardData.b("X", num));
		// An empty picture leaves out the inner element, so the image key is not referenced in the
		// output.
		if (!level.IsEmptyPicture)
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num));
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num), text);
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num), string.Empty);
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Does nothing when msg.Themes is null, so no theme stream is stored.
	/// </summary>
	private void SaveThemes()
	{
		MemoryStream memoryStream = null;
		if (msg.Themes != null)
		{
			memoryStream = new MemoryStream();
			xmlWriter = CreateXmlWriter(memoryStream);
			mwi(true);
			xmlWriter.WriteStartElement(ClipboardData.b("3X3YV4", 11), ClipboardData.b("3X3YV4", 11), ClipboardData.b("3X3YV4", 11));
			xmlWriter.WriteAttributeString(ClipboardData.b("7;:IV6;6=", 11), ClipboardData.b("7;:IV6;6=", 11), null, ClipboardData.b("pV'", 11));
			xmlWriter.WriteAttributeString(ClipboardData.b("=\\>$", 11), ClipboardData.b("=\\>$", 11));
			xmlWriter.WriteStartElement(ClipboardData.b("2u3", 11), ClipboardData.b("2u3", 11), ClipboardData.b("2u3", 11));
			xmlWriter.WriteStartElement(ClipboardData.b("2_2a5", 11), ClipboardData.b("2_2a5", 11), ClipboardData.b("2_2a5", 11));
			xmlWriter.WriteAttributeString(ClipboardData.b("&\u0010'\u0011'", 11), ClipboardData.b("&\u0010'\u0011'", 11));
			// The color-scheme element is always written but stays empty when there are no color
			// entries.
			if (msg.Themes.tna().Count > 0)
			{
				WriteThemeColors();
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement(ClipboardData.b("/)<\u06048\u0a7eL\u0e18L H*(+", 11), ClipboardData.b("/)<\u06048\u0a7eL\u0e18L H*(+", 11), ClipboardData.b("/)<\u06048\u0a7eL\u0e18L H*(+", 11));
			xmlWriter.WriteAttributeString(ClipboardData.b("0,\u001f,&;;1/(\"<\"#&\"?!", 11), ClipboardData.b("0,\u001f,&;;1/(\"<\"#&\"?!", 11));
			if (msg.Themes.tnc().Count > 0)
			{
				// The true call runs before the false call, so their groups appear in that order.
				WriteThemes(true);
			}
			if (msg.Themes.tnb().Count > 0)
			{
				WriteThemes(false);
			}
			xmlWriter.WriteEndElement();
			// An extra stream is copied only when the dictionary has entries and contains that
			// key. With defattr false, WriteNode does not add default attributes.
			if (msg.Themes.tnd().Count > 0 && msg.Themes.tnd().ContainsKey(ClipboardData.b("", 11)))
			{
				Stream stream = msg.Themes.tnd()[ClipboardData.b("", 11)];
				XmlReader node = CreateXmlReader(stream);
				xmlWriter.WriteNode(node, defattr: false);
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement(ClipboardData.b("\u06048\u0a7eL\u0e18L H*(+", 11), ClipboardData.b("\u06048\u0a7eL\u0e18L H*(+", 11), ClipboardData.b("\u06048\u0a7eL\u0e18L H*(+", 11));
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement(ClipboardData.b("!06048\u0a7eL\u0e18L H*(+", 11), ClipboardData.b("!06048\u0a7eL\u0e18L H*(+", 11), ClipboardData.b("!06048\u0a7eL\u0e18L H*(+", 11));
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			// Flush pushes buffered XML into memoryStream before the stream is handed on.
			xmlWriter.Flush();
			compoundFile.llx(ClipboardData.b("%&0*'/(.2%)\u001c/.+0\u001c*,&$0\u001c3&0102", 11), memoryStream, bln: false, FileAttributes.Archive);
		}
	}

	/// <summary>
	/// Writes one element per color entry, named by the entry's Name. srgbClr gives a child with
	/// HexCode, sysClr a child with Value and HexCode, and any other type is skipped.
	/// </summary>
	private void WriteThemeColors()
	{
		foreach (KeyValuePair<string, ThemeColorEntry> item in msg.Themes.tna())
		{
			ThemeColorTypes key = item.Value.ThemeColorType;
			switch (key)
			{
			case ThemeColorTypes.srgbClr:
				xmlWriter.WriteStartElement(ClipboardData.b("(5-\u000b-7.<-", 10), item.Value.Name, ClipboardData.b("5-( ", 10));
				xmlWriter.WriteStartElement(ClipboardData.b("<!<0-0", 10), ClipboardData.b("<!<0-0", 10), ClipboardData.b("<!<0-0", 10));
				xmlWriter.WriteAttributeString(ClipboardData.b("(5", 10), item.Value.HexCode);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				break;
			case ThemeColorTypes.sysClr:
				xmlWriter.WriteStartElement(ClipboardData.b("(5-\u000b-7.<-", 10), item.Value.Name, ClipboardData.b("5-( ", 10));
				xmlWriter.WriteStartElement(ClipboardData.b("<&<-.$)", 10), ClipboardData.b("<&<-.$)", 10), ClipboardData.b("<&<-.$)", 10));
				xmlWriter.WriteAttributeString(ClipboardData.b("5/", 10), item.Value.Value);
				xmlWriter.WriteAttributeString(ClipboardData.b("(5", 10), item.Value.HexCode);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				break;
			}
		}
	}
}

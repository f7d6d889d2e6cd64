/*
 * Writes numbered-list level definitions and picture-bullet definitions as XML through the shared
 * xmlWriter. WritePictureBullets walks every level of every list style and, for each level that
 * has a picture, writes a picture-bullet element and stores a fresh sequence number in that
 * level's PicBulletId. WriteLevel emits the picture-bullet reference only when PicBulletId is
 * above zero, so bullets must be written before levels for the two to be linked. WriteLevel
 * delegates the suffix, level text and legacy settings to helpers, then nests paragraph and run
 * properties before closing the level element.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class sprọ : IDisposable
{
	/// <summary>
	/// A_1 is the zero-based level index; it goes into the level element's attribute, while the
	/// level text uses A_1 + 1, so level 0 refers to placeholder number 1. Optional child elements
	/// appear only for non-default values; the level element opened first stays open until the very
	/// last call.
	/// </summary>
	private void WriteLevel(ListLevel A_0, int A_1)
	{
		this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᝠ", 11));
		this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᝤ", 11), A_1.ToString());
		this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᜌ", 11));
		this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᝤ", 11), A_0.StartAt.ToString());
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᝬ", 11));
		this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᝤ", 11), this.GetListNumberText(A_0));
		this.xmlWriter.WriteEndElement();

		if (A_0.NoRestartByHigher)
		{
			this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᝰ", 11));
			this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᝤ", 11), BookmarkStart.b("ᜀ", 11));
			this.xmlWriter.WriteEndElement();
		}
		if (!string.IsNullOrEmpty(A_0.ParaStyleName))
		{
			this.xmlWriter.WriteStartElement("w", BookmarkStart.b("᝱", 11));
			this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᝤ", 11), A_0.ParaStyleName);
			this.xmlWriter.WriteEndElement();
		}
		if (A_0.IsLegalStyleNumbering)
		{
			this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᝲ", 11));
			this.xmlWriter.WriteEndElement();
		}
		this.WriteLevelSuffix(A_0);
		this.WriteLevelText(A_0, A_1 + 1);
		this.WriteLegacyLevel(A_0);
		if (A_0.PicBulletId > 0)
		{
			this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᝦ", 11));
			this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᝤ", 11), A_0.PicBulletId.ToString());
			this.xmlWriter.WriteEndElement();
		}
		// Left is the default and writes nothing; Right gets one value, and every other alignment
		// (for example centred) falls into the else branch.
		if (A_0.NumberAlignment != ListNumberAlignment.Left)
		{
			string text = null;
			this.xmlWriter.WriteStartElement("w", BookmarkStart.b("᝴", 11));
			if (A_0.NumberAlignment == ListNumberAlignment.Right)
			{
				text = BookmarkStart.b("ᜇ", 11);
			}
			else
			{
				text = BookmarkStart.b("ᜆ", 11);
			}
			this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᝤ", 11), text);
			this.xmlWriter.WriteEndElement();
		}
		// Paragraph properties sit inside their own wrapper element, while run properties are
		// written directly inside the level element.
		this.xmlWriter.WriteStartElement("w", BookmarkStart.b("", 11));
		this.WriteParagraphProperties(A_0.ParagraphFormat, (Paragraph)null);
		this.xmlWriter.WriteEndElement();
		this.WriteRunProperties(A_0.CharacterFormat);
		this.xmlWriter.WriteEndElement();
	}

	private void WriteLegacyLevel(ListLevel A_0)
	{
		// Levels without the Word6Legacy flag produce no element, so LegacySpace and LegacyIndent
		// are ignored for them.
		if (!A_0.Word6Legacy)
		{
			return;
		}
		this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᜥ", 13));
		this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᜤ", 13), BookmarkStart.b("ᜥ", 13));
		this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᜦ", 13), A_0.LegacySpace.ToString());
		this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᜧ", 13), A_0.LegacyIndent.ToString());
		this.xmlWriter.WriteEndElement();
	}

	private void WriteLevelSuffix(ListLevel A_0)
	{
		string text = null;
		
		// Space and Tab have their own values; any other follow character, including none, gets
		// the default value, so the suffix element is always written.
		switch (A_0.FollowCharacter)
		{
		case FollowCharacterType.Space:
			text = BookmarkStart.b("ᜨ", 12);
			break;
		case FollowCharacterType.Tab:
			text = BookmarkStart.b("ᜱ", 12);
			break;
		default:
			text = BookmarkStart.b("᜵", 12);
			break;
		}
		this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᜬ", 12));
		this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᜤ", 12), text);
		this.xmlWriter.WriteEndElement();
	}

	private void WriteLevelText(ListLevel A_0, int A_1)
	{
		string text = null;

		string text2 = null;
		this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᜎ", 15));
		// Bullet levels write BulletCharacter unchanged and skip all prefix and suffix handling.
		if (A_0.PatternType == ListPatternType.Bullet)
		{
			this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᜤ", 15), A_0.BulletCharacter);
		}
		else
		{
			text = string.Empty;
			if (A_0.NumberPrefix != null && A_0.NumberPrefix.Length > 0)
			{
				text = this.SanitizeText(A_0.NumberPrefix);
			}
			text2 = text;
			// The suffix is rewritten in place on the level, so removing the level's control
			// character persists after this call. Trim(new char[1]) strips '\0' characters from
			// both ends. Example: prefix "(", suffix ")", A_1 = 2 gives "(" + marker + "2" + ")".
			if (!A_0.NoLevelText && A_0.NumberSufix != null)
			{
				char c = this.ToControlChar(A_0.LevelNumber);
				A_0.NumberSufix = A_0.NumberSufix.Replace(c.ToString(), string.Empty);
				text2 = text2 + BookmarkStart.b("ᜍ", 15) + A_1.ToString() + A_0.NumberSufix.Trim(new char[1]);
			}
			else if (A_0.PatternType == ListPatternType.None)
			{
				text2 = A_0.LevelText;
			}
			this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᜤ", 15), text2);
		}
		this.xmlWriter.WriteEndElement();
	}

	private void WritePictureBullets(ListStyleCollection A_0)
	{
		foreach (ListStyle item in A_0)
		{
			int j = 0;
			for (int count = item.Levels.Count; j < count; j++)
			{
				ListLevel A_ = item.Levels[j];
				if (A_.PicBullet != null)
				{
					this.WritePictureBullet(A_);
				}
			}
		}
	}

	private void WritePictureBullet(ListLevel A_0)
	{
		DocPicture picture = A_0.PicBullet;
		// The image relation must exist before the element is written, because its returned id is
		// referenced inside the picture element.
		string text = this.AddImageRelation(this.GetCurrentPart(), picture.ImageRecord);
		this.emitVbaProject = true;
		// The id is stored on the level so WriteLevel can later point back to this bullet.
		int num = this.NextSequenceNumber();
		A_0.PicBulletId = (short)num;
		StringBuilder stringBuilder = new StringBuilder(BookmarkStart.b("ᜏ", 12));
		stringBuilder.Append(picture.Width.ToString());
		stringBuilder.Append(BookmarkStart.b("ᜎ", 12));
		stringBuilder.Append(picture.Height.ToString());
		stringBuilder.Append(BookmarkStart.b("ᜐ", 12));
		stringBuilder.Replace(BookmarkStart.b("ᜑ", 12), BookmarkStart.b("ᜒ", 12));
		this.xmlWriter.WriteStartElement("w", BookmarkStart.b("ᜠ", 12));
		this.xmlWriter.WriteAttributeString("w", BookmarkStart.b("ᝤ", 12), num.ToString());
		this.xmlWriter.WriteStartElement("v", BookmarkStart.b("ᜡ", 12));
		this.xmlWriter.WriteStartElement("v", BookmarkStart.b("ᜢ", 12));
		this.xmlWriter.WriteAttributeString("o", BookmarkStart.b("ᜣ", 12));
		this.xmlWriter.WriteAttributeString(BookmarkStart.b("ᜤ", 12), stringBuilder.ToString());
		this.xmlWriter.WriteAttributeString("o", BookmarkStart.b("ᜦ", 12), BookmarkStart.b("ᜥ", 12));
		// Empty pictures still get the shape element but no image reference, so the relation id in
		// text goes unused.
		if (!A_0.IsEmptyPicture)
		{
			this.xmlWriter.WriteStartElement("v", BookmarkStart.b("", 12));
			this.xmlWriter.WriteAttributeString("r", BookmarkStart.b("", 12), text);
			this.xmlWriter.WriteAttributeString("o", BookmarkStart.b("", 12), string.Empty);
			this.xmlWriter.WriteEndElement();
		}
		// These three calls close, in order, the inner shape, the outer element opened with the
		// "v" prefix and the picture-bullet element.
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
	}
}

/*
 * Serializes a document's list styles and list overrides through this.writer into a MemoryStream,
 * then hands that stream to this.archive. WriteNumberingPart drives the pass: it assigns
 * this.namespaceMap and this.writer, writes a fixed header, then runs three passes over ListStyles
 * and one over ListOverrides. WriteListStyles2 and WriteLevelOverride both reach WriteListLevel,
 * which writes one level's start value, pattern, flags, alignment and formatting.
 * WriteLevelOverrideTables walks this.levelOverrides and looks each style name up in a
 * ListRegistry. Every method here reads this.writer and this.namespaceMap, so both must be
 * assigned before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentExporter : IDisposable
{
	private void WriteNumberingPart()
	{
		// Nothing is written when both collections are empty. this.namespaceMap and this.writer
		// then keep whatever values they had before, and no stream reaches the archive.
		if (this.document.ListStyles.Count == 0 && this.document.ListOverrides.Count == 0)
		{
			return;
		}
		// Every later lookup in this file goes through this map, so it has to be assigned before
		// the writer is used.
		this.namespaceMap = this.document.DocxNameSpace.ᜃ()[BookmarkStart.b("", 17)];
		MemoryStream memoryStream = new MemoryStream();
		this.writer = this.CreateWriter((Stream)memoryStream);
		this.SetDirty(true);
		this.writer.ᜂ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
		// Sixteen ᜀ calls follow the single ᜂ call. The last one passes a literal where the others
		// pass a namespaceMap entry.
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜀ(BookmarkStart.b("", 17), BookmarkStart.b("", 17), (string)null, BookmarkStart.b("", 17));
		// The header is written even when ListStyles is empty and only ListOverrides has entries.
		if (this.document.ListStyles.Count > 0)
		{
			// Each pass walks the same ListStyles collection in order, so the 0-based indexes
			// written by WriteListStyles2 and WriteStyleIds line up.
			this.WriteListStyles(this.document.ListStyles);
			this.WriteListStyles2(this.document.ListStyles);
			this.WriteStyleIds(this.document.ListStyles);
			this.WriteListStyles(this.document.ListOverrides);
		}
		// This closes what was opened above, before the filled stream is passed to the archive
		// with FileAttributes.Archive.
		this.writer.ᜁ();
		this.writer.ᜅ();
		this.archive.ᜁ(BookmarkStart.b("", 17), (Stream)memoryStream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// this.levelOverrides maps a list index to an inner map of override index to style name. Each
	/// inner entry produces one block that writes the override index first and the list index
	/// second.
	/// </summary>
	private void WriteLevelOverrideTables(ListRegistry registry)
	{
		// A null map and an empty map are both treated as having nothing to write.
		if (this.levelOverrides == null || this.levelOverrides.Count == 0)
		{
			return;
		}
		foreach (int listIndex in this.levelOverrides.Keys)
		{
			Dictionary<int, string> overrides = this.levelOverrides[listIndex];
			foreach (int overrideIndex in overrides.Keys)
			{
				string styleName = overrides[overrideIndex];
				this.writer.ᜃ(BookmarkStart.b("", 1), this.namespaceMap[BookmarkStart.b("", 1)]);
				this.writer.ᜁ(BookmarkStart.b("", 1), this.namespaceMap[BookmarkStart.b("", 1)], overrideIndex.ToString());
				this.writer.ᜃ(BookmarkStart.b("", 1), this.namespaceMap[BookmarkStart.b("", 1)]);
				this.writer.ᜁ(BookmarkStart.b("", 1), this.namespaceMap[BookmarkStart.b("", 1)], listIndex.ToString());
				this.writer.ᜁ();
				// The registry may return null for a style name. The entries are then skipped, but
				// the closing ᜁ() below still runs, so ᜃ and parameterless ᜁ() calls stay equal in
				// number.
				sprឹ entries = registry.ᜀ(styleName);
				if (entries != null)
				{
					this.WriteOverrideEntries(entries);
				}
				this.writer.ᜁ();
			}
		}
	}

	/// <summary>
	/// Only the keys of the pairs from entries.ᜅ().ᜂ() are used. Each key is passed to
	/// entries.ᜅ().ᜀ to fetch the format it belongs to.
	/// </summary>
	private void WriteOverrideEntries(sprឹ entries)
	{
		foreach (KeyValuePair<int, int> item in entries.ᜅ().ᜂ())
		{
			this.WriteLevelOverride(item.Key, entries.ᜅ().ᜀ(item.Key));
		}
	}

	private void WriteLevelOverride(int levelIndex, WelriTec.Formatting.OverrideLevelFormat format)
	{
		this.writer.ᜃ(BookmarkStart.b("", 9), this.namespaceMap[BookmarkStart.b("", 9)]);
		// Indexes above 8 are capped: 11 is written as 8. Negative values pass through unchanged.
		// The capped value is also used for the formatting written below.
		if (levelIndex > 8)
		{
			levelIndex = 8;
		}
		this.writer.ᜁ(BookmarkStart.b("", 9), this.namespaceMap[BookmarkStart.b("", 9)], levelIndex.ToString());
		// The start value and the formatting are each optional. When both flags are false, the
		// block holds only the level index.
		if (format.OverrideStartAtValue)
		{
			this.writer.ᜃ(BookmarkStart.b("", 9), this.namespaceMap[BookmarkStart.b("", 9)]);
			this.writer.ᜁ(BookmarkStart.b("", 9), this.namespaceMap[BookmarkStart.b("", 9)], format.StartAt.ToString());
			this.writer.ᜁ();
		}
		if (format.OverrideFormatting)
		{
			this.WriteListLevel(format.OverrideListLevel, levelIndex);
		}
		this.writer.ᜁ();
	}

	/// <summary>
	/// Each style gets a block holding a 1-based number and then the 0-based index. For the third
	/// style (index 2), that is "3" followed by "2".
	/// </summary>
	private void WriteStyleIds(WelriTec.Collections.ListStyleCollection styles)
	{
		for (int index = 0; index < styles.Count; index++)
		{
			this.writer.ᜃ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)]);
			this.writer.ᜁ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)], (index + 1).ToString());
			this.writer.ᜃ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)]);
			this.writer.ᜁ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)], index.ToString());
			this.writer.ᜁ();
			this.writer.ᜁ();
		}
	}

	private void WriteListStyles2(WelriTec.Collections.ListStyleCollection styles)
	{
		// A manual counter is kept because foreach gives no position. It is written as each
		// style's 0-based index.
		int index = 0;
		foreach (WelriTec.Documents.ListStyle listStyle in styles)
		{
			this.writer.ᜃ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)]);
			this.writer.ᜁ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)], index.ToString());
			// These three branches exclude each other, and IsHybrid wins over the other two. A
			// simple style with zero or several levels, or a non-simple style with zero or one
			// level, writes none of these extra values.
			if (listStyle.IsHybrid)
			{
				this.writer.ᜃ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)]);
				this.writer.ᜁ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				this.writer.ᜁ();
			}
			else if (listStyle.IsSimple && listStyle.Levels.Count == 1)
			{
				this.writer.ᜃ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)]);
				this.writer.ᜁ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				this.writer.ᜁ();
			}
			else if (!listStyle.IsSimple && listStyle.Levels.Count > 1)
			{
				this.writer.ᜃ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)]);
				this.writer.ᜁ(BookmarkStart.b("", 15), this.namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				this.writer.ᜁ();
			}
			int levelCount = listStyle.Levels.Count;
			// Levels are written in collection order, and each position doubles as the level
			// index.
			for (int levelIndex = 0; levelIndex < levelCount; levelIndex++)
			{
				this.WriteListLevel(listStyle.Levels[levelIndex], levelIndex);
			}
			this.writer.ᜁ();
			index++;
		}
	}

	private void WriteListLevel(WelriTec.Documents.ListLevel level, int levelIndex)
	{
		this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
		this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], levelIndex.ToString());
		this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
		int startAt = level.StartAt;
		this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], startAt.ToString());
		this.writer.ᜁ();
		// Every pattern except CustomType writes a single value from GetListNumberFormat.
		// CustomType writes a nested structure instead.
		if (level.PatternType != ListPatternType.CustomType)
		{
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], GetListNumberFormat(level.PatternType));
			this.writer.ᜁ();
		}
		else
		{
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			this.writer.ᜂ(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], BookmarkStart.b("", 17));
			// When CustomPattern.ᜁ() matches none of the three leading-zero formats, no value is
			// written here. The two ᜁ() calls that follow still run.
			if (level.CustomPattern.ᜁ() == ListPatternFormat.LeadingZero)
			{
				this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], BookmarkStart.b("", 17));
			}
			else if (level.CustomPattern.ᜁ() == ListPatternFormat.LeadingThreedZero)
			{
				this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], BookmarkStart.b("", 17));
			}
			else if (level.CustomPattern.ᜁ() == ListPatternFormat.LeadingFourZero)
			{
				this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], BookmarkStart.b("", 17));
			}
			this.writer.ᜁ();
			this.writer.ᜁ();
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			// Counting this branch's ᜃ calls against its parameterless ᜁ() calls, both come to
			// five, so the level stays balanced.
			this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], GetListNumberFormat(level.CustomPattern.ᜀ()));
			this.writer.ᜁ();
			this.writer.ᜁ();
			this.writer.ᜁ();
		}
		if (level.NoRestartByHigher)
		{
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], BookmarkStart.b("", 17));
			this.writer.ᜁ();
		}
		if (!string.IsNullOrEmpty(level.ParaStyleName))
		{
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], level.ParaStyleName);
			this.writer.ᜁ();
		}
		// This writes an empty block: a ᜃ call followed at once by ᜁ().
		if (level.IsLegalStyleNumbering)
		{
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			this.writer.ᜁ();
		}
		this.WriteFollowCharacter(level);
		// The text writer receives a 1-based level number, so level index 0 is passed as 1.
		this.WriteListLevelText(level, levelIndex + 1);
		this.WriteLegacyLevel(level);
		// A PicBulletId of zero or below writes nothing.
		if (level.PicBulletId > 0)
		{
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			short picBulletId = level.PicBulletId;
			this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], picBulletId.ToString());
			this.writer.ᜁ();
		}
		// Left alignment writes nothing. Right writes one string, and any other alignment writes
		// the other.
		if (level.NumberAlignment != ListNumberAlignment.Left)
		{
			this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
			string text;
			if (level.NumberAlignment != ListNumberAlignment.Right)
			{
				text = BookmarkStart.b("", 17);
			}
			else
			{
				text = BookmarkStart.b("", 17);
			}
			this.writer.ᜁ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)], text);
			this.writer.ᜁ();
		}
		this.writer.ᜃ(BookmarkStart.b("", 17), this.namespaceMap[BookmarkStart.b("", 17)]);
		// A null Paragraph is passed, so only the level's own ParagraphFormat is applied.
		this.ApplyParagraphFormat(level.ParagraphFormat, (Paragraph)null);
		this.writer.ᜁ();
		this.WriteCharacterFormat2(level.CharacterFormat);
		// This ᜁ() pairs with the ᜃ call at the top of the method, after the character formatting
		// has been written.
		this.writer.ᜁ();
	}
}

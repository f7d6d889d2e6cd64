using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;

internal partial class spr᪼ : RendererBase, IDisposable
{
	/// <summary>
	/// Web and e-mail links take the Uri and file links take the FilePath, and both go to ᜀ(target,
	/// bounds). Bookmark links build a LayoutEntry and return early. Any other type leaves target
	/// empty, so the final call adds nothing.
	/// </summary>
	private void ᜀ(Hyperlink hyperlink, RectangleF bounds)
	{
		int keyIndex = 17;
		string target = "";
		switch (hyperlink.Type)
		{
		case HyperlinkType.WebLink:
		case HyperlinkType.EMailLink:
			target = hyperlink.Uri;
			break;
		case HyperlinkType.FileLink:
			target = hyperlink.FilePath;
			break;
		case HyperlinkType.Bookmark:
		{
			Dictionary<string, LayoutEntry> entries = new Dictionary<string, LayoutEntry>();
			LayoutEntry entry = new LayoutEntry();
			entry.Text = hyperlink.Field.Value.Replace(BookmarkStart.b("", keyIndex), string.Empty);
			// The bookmark name is lower-cased before the prefix test, so the match ignores case;
			// a match takes the frame from caq and is highlighted instead of using bounds.
			if (hyperlink.BookmarkName.ToLower().StartsWith(BookmarkStart.b("", keyIndex)))
			{
				entry.Frame = caq;
				entry.IsHighlighted = true;
			}
			else
			{
				entry.Frame = bounds;
			}
			entry.EndIndex = ᜭ();
			entries.Add(entry.Text, entry);
			// The entry is added to ᜈ() only if no dictionary there already holds this text as a
			// key.
			if (!ᜀ(entry.Text))
			{
				ᜈ().Add(entries);
			}
			// Each top-level item whose Name equals the entry text gives its target bounds, page
			// number and text; items that don't match but have children are searched through the
			// recursive overload.
			foreach (BookmarkLevel item in caz())
			{
				if (item.Name == entry.Text)
				{
					entry.ClipBounds = item.TargetBounds;
					entry.StartIndex = item.TargetPageNumber;
					entry.FontName = item.Text;
					break;
				}
				if (item.ChildObjects.Count > 0)
				{
					ᜀ(entry, item);
				}
			}
			return;
		}
		}
		ᜀ(target, bounds);
	}

	private void ᜀ(LayoutEntry entry, BookmarkLevel level)
	{
		foreach (BookmarkLevel childObject in level.ChildObjects)
		{
			if (childObject.Name == entry.Text)
			{
				entry.ClipBounds = childObject.TargetBounds;
				entry.StartIndex = childObject.TargetPageNumber;
				entry.FontName = childObject.Text;
				break;
			}
			if (childObject.ChildObjects.Count > 0)
			{
				ᜀ(entry, childObject);
			}
		}
	}

	internal void ᜁ(Field field, spr᪃ layout)
	{
		Dictionary<string, LayoutEntry> entries = new Dictionary<string, LayoutEntry>();
		LayoutEntry entry = new LayoutEntry();
		// The bookmark name is the second space-separated token of the field code, so "REF bm1 \h"
		// gives "bm1"; a code with fewer than two tokens throws.
		string[] array = field.Code.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		entry.Text = array[1];
		entry.Frame = layout.dpv();
		entry.EndIndex = ᜭ();
		entries.Add(entry.Text, entry);
		if (!ᜀ(entry.Text))
		{
			ᜈ().Add(entries);
		}
		// This search looks only at top-level items and their direct children.
		foreach (BookmarkLevel item in caz())
		{
			if (item.Name == entry.Text)
			{
				entry.ClipBounds = item.TargetBounds;
				entry.StartIndex = item.TargetPageNumber;
				entry.FontName = item.Text;
				break;
			}
			foreach (BookmarkLevel childObject in item.ChildObjects)
			{
				if (childObject.Name == entry.Text)
				{
					entry.ClipBounds = childObject.TargetBounds;
					entry.StartIndex = childObject.TargetPageNumber;
					entry.FontName = childObject.Text;
					break;
				}
			}
		}
	}

	private void ᜀ(string target, RectangleF bounds)
	{
		Dictionary<string, RectangleF> val = null;
		// A null or empty target records nothing.
		if (string.IsNullOrEmpty(target))
		{
			return;
		}
		val = new Dictionary<string, RectangleF>();
		val.Add(target, bounds);
		if (!ᜠ.Contains(val))
		{
			ᜠ.Add(val);
		}
	}

	private bool ᜀ(string key)
	{
		bool result = false;
		foreach (Dictionary<string, LayoutEntry> item in ᜈ())
		{
			if (item.ContainsKey(key))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal void ᜀ(Paragraph paragraph, LayoutEntry entry)
	{
		int keyIndex = 0;
		if (entry.Text == null)
		{
			return;
		}
		if (paragraph.Document.TOC == null)
		{
			return;
		}
		if (!entry.Text.StartsWith(BookmarkStart.b("", keyIndex)))
		{
			return;
		}
		int level = paragraph.Format.OutlineLevelEx;
		// UpdateLevels runs before TOCLevels is read, so the membership test sees the refreshed
		// levels.
		paragraph.Document.TOC.UpdateLevels();
		entry.Language = paragraph.Text;
		if (paragraph.Document.TOC.TOCLevels.Contains(level))
		{
			entry.Line = level;
		}
		// If the level is not among the TOC levels and Line is still 0, any outline level up to 9
		// is used.
		if (entry.Line == 0 && paragraph.Format.OutlineLevelEx <= 9)
		{
			entry.Line = paragraph.Format.OutlineLevelEx;
		}
	}

	internal int ᜀ(string text, sprᶐ measurer, string separators, double maxWidth, bool splitAnywhere, bool isRange, float lineWidth, float extraWidth)
	{
		if (text == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 5));
		}
		if (measurer == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 5));
		}
		if (maxWidth < 0.0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 5), maxWidth, BookmarkStart.b("", 5));
		}
		int result = -1;
		// A lineWidth of zero defaults to maxWidth. After that, zero maxWidth with a non-negative
		// lineWidth returns -1.
		if (lineWidth == 0f)
		{
			lineWidth = (float)maxWidth;
		}
		if (text.Length == 0)
		{
			return result;
		}
		if (!(maxWidth > 0.0) && !(lineWidth < 0f))
		{
			return result;
		}
		int start = 0;
		int length = 0;
		double width = 0.0;
		// Chunks are added while their total width fits. With widths 30, 40 and 50 and a maxWidth
		// of 100, the sum runs 30, 70, then 120 breaks, so start stays on the third chunk.
		while ((length = ᜀ(text, start)) > -1)
		{
			SizeF size = measurer.ᜀ(this, text.Substring(start, length));
			if ((double)size.Width + width > maxWidth)
			{
				break;
			}
			width += (double)size.Width;
			start += length;
		}
		result = ᜀ(text, measurer, separators, length, result, splitAnywhere, isRange, maxWidth, lineWidth);
		return result;
	}

	internal int ᜀ(string text, sprᶐ measurer, int lineIndex, int position, bool splitAnywhere, bool isRange, double maxWidth, float availableWidth, float lineWidth)
	{
		if (position < 0 || splitAnywhere || isRange)
		{
			// Position becomes the index of the last character whose prefix still fits: if "a" is
			// 5 wide and "ab" is 11 with maxWidth 10, position is 0.
			for (int i = 0; i < text.Length; i++)
			{
				SizeF size = measurer.ᜀ(this, text.Substring(0, i + 1));
				if (size.Width > maxWidth)
				{
					position = i - 1;
					if (position == -1 && isRange)
					{
						float rangeWidth = ᜃ((object)measurer as TextRange);
						if (size.Width > rangeWidth)
						{
							position = 0;
						}
					}
					if (availableWidth < 0f)
					{
						position = 0;
					}
					break;
				}
			}
			string[] words = text.Split(' ');
			int remaining = position;
			// This moves the break back to the space before the word that holds it. For "hello
			// world" at position 7, remaining goes 7, then 1, and the second word gives 4 > 1, so
			// position becomes 5.
			if (!ᜅ(text) && !isRange && Math.Round(lineWidth, 2) == Math.Round(maxWidth, 2) && lineIndex != 1)
			{
				for (int j = 0; j < words.Length; j++)
				{
					if (words[j].Length - 1 > remaining)
					{
						position -= remaining + 1;
						break;
					}
					remaining -= words[j].Length + 1;
				}
			}
		}
		if (lineIndex == 1 && !ᜅ(text))
		{
			SizeF textSize = measurer.ᜀ(this, text);
			if (Math.Round(lineWidth, 2) == Math.Round(maxWidth, 2) && !ᜀ((object)measurer as TextRange, textSize, availableWidth))
			{
				if (!(textSize.Width > availableWidth) || Math.Round(availableWidth, 2) > Math.Round(maxWidth, 2))
				{
					position = -1;
				}
			}
		}
		// A negative position means no break, so the last index is returned: 7 for an
		// eight-character text.
		if (position < 0)
		{
			position = text.Length - 1;
		}
		return position;
	}
}

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents.Rendering;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
	private Image ResizeImage(Image image, float maxWidth, float maxHeight)
	{
		int width = image.Width;
		int height = image.Height;
		int sourceX = 0;
		int sourceY = 0;
		int targetWidth = 0;
		int targetHeight = 0;
		int targetX = 0;
		int targetY = 0;
		if ((double)image.Width <= (double)maxWidth && (double)image.Height <= (double)maxHeight)
		{
			return image;
		}
		if (byx())
		{
			return image;
		}
		targetWidth = (int)maxWidth;
		targetHeight = (int)maxHeight;
		if (targetWidth <= 0)
		{
			targetWidth = 1;
		}
		if (targetHeight <= 0)
		{
			targetHeight = 1;
		}
		// The returned bitmap belongs to the caller; the source image is not disposed here, so the
		// caller still owns both.
		Bitmap bitmap = new Bitmap(targetWidth, targetHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
		bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
		try
		{
			// The 24bpp RGB format has no alpha channel, so any transparent source pixels come out
			// over this white fill.
			graphics.Clear(System.Drawing.Color.White);
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			// The whole source rectangle is stretched into the whole target, so the aspect ratio
			// is not kept. Example: an 800x600 image with limits 400.7 and 100 becomes a 400x100
			// bitmap.
			graphics.DrawImage(image, new Rectangle(targetX, targetY, targetWidth, targetHeight), new Rectangle(sourceX, sourceY, width, height), GraphicsUnit.Pixel);
			return bitmap;
		}
		finally
		{
			// The Graphics is disposed even if DrawImage throws, while the bitmap itself is
			// returned alive.
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
	}

	/// <summary>
	/// File, web and email links go to AddBoundsGroup with their target string. Bookmark links
	/// instead build a LayoutEntry, fill it from the bookmark tree and return early. Any other link
	/// type leaves the target empty, so AddBoundsGroup ignores it.
	/// </summary>
	private void AddHyperlinkEntry(Hyperlink hyperlink, RectangleF bounds)
	{
		string target = string.Empty;
		HyperlinkType type = hyperlink.Type;
		switch (type)
		{
		case HyperlinkType.FileLink:
			target = hyperlink.FilePath;
			break;
		case HyperlinkType.WebLink:
		case HyperlinkType.EMailLink:
			target = hyperlink.Uri;
			break;
		case HyperlinkType.Bookmark:
		{
			Dictionary<string, LayoutEntry> dictionary = new Dictionary<string, LayoutEntry>();
			LayoutEntry entry = new LayoutEntry();
			entry.Text = hyperlink.Field.Value.Replace(BookmarkStart.b("\uf790\uf432\uf509\uf60d\uf6ed\uf4a0\uf707\uf7c4\uf62e\uf713\uf762\uf667", 2), string.Empty);
			// Names passing this prefix test take the current layout bounds and are flagged as
			// highlighted; all others keep the bounds passed in.
			if (hyperlink.BookmarkName.ToLower().StartsWith(BookmarkStart.b("\uf790\uf432\uf509\uf60d\uf6ed\uf4a0", 2)))
			{
				entry.Frame = CurrentBounds;
				entry.IsHighlighted = true;
			}
			else
			{
				entry.Frame = bounds;
			}
			entry.EndIndex = GetDepth();
			dictionary.Add(entry.Text, entry);
			// A name already present anywhere in the style stack is not added again, but the entry
			// below is still filled from the bookmark tree.
			if (!HasBookmark(entry.Text))
			{
				GetStyleStack().Add(dictionary);
			}
			// The first top-level match copies target bounds, page number and text, then stops.
			// Levels with children are searched by FillEntryFromLevel, which does not stop this
			// loop, so a later match can overwrite an earlier one.
			IEnumerator<BookmarkLevel> enumerator = GetBookmarkLevels().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					BookmarkLevel current = enumerator.Current;
					if (current.Name == entry.Text)
					{
						entry.ClipBounds = current.TargetBounds;
						entry.StartIndex = current.TargetPageNumber;
						entry.FontName = current.Text;
						break;
					}
					if (current.ChildObjects.Count > 0)
					{
						FillEntryFromLevel(entry, current);
					}
				}
			}
			finally
			{
				enumerator.Dispose();
			}
			return;
		}
		}
		this.AddBoundsGroup(target, bounds);
	}

	/// <summary>
	/// Depth-first search. The break ends only the current level's loop, so a match found in a
	/// child does not stop the parent's scan, and the last match visited wins.
	/// </summary>
	private void FillEntryFromLevel(LayoutEntry entry, BookmarkLevel level)
	{
		using (List<BookmarkLevel>.Enumerator enumerator = level.ChildObjects.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BookmarkLevel current = enumerator.Current;
				if (current.Name == entry.Text)
				{
					entry.ClipBounds = current.TargetBounds;
					entry.StartIndex = current.TargetPageNumber;
					entry.FontName = current.Text;
					break;
				}
				if (current.ChildObjects.Count > 0)
				{
					FillEntryFromLevel(entry, current);
				}
			}
		}
	}

	internal void BuildTocEntries(Field field, LayoutBlock block)
	{
		Dictionary<string, LayoutEntry> dictionary = new Dictionary<string, LayoutEntry>();
		LayoutEntry entry = new LayoutEntry();
		// The name is the second space-separated word of the field code, so the code needs at
		// least two words. Example: "REF Intro \h" gives "Intro".
		entry.Text = field.Code.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1];
		entry.Frame = block.Bounds();
		entry.EndIndex = GetDepth();
		dictionary.Add(entry.Text, entry);
		if (!HasBookmark(entry.Text))
		{
			GetStyleStack().Add(dictionary);
		}
		foreach (BookmarkLevel item in GetBookmarkLevels())
		{
			if (item.Name == entry.Text)
			{
				entry.ClipBounds = item.TargetBounds;
				entry.StartIndex = item.TargetPageNumber;
				entry.FontName = item.Text;
				break;
			}
			// Unlike AddHyperlinkEntry, only two levels are searched here. This break leaves just
			// the child loop, and the outer foreach keeps going.
			using (List<BookmarkLevel>.Enumerator childEnumerator = item.ChildObjects.GetEnumerator())
			{
				while (childEnumerator.MoveNext())
				{
					BookmarkLevel child = childEnumerator.Current;
					if (child.Name == entry.Text)
					{
						entry.ClipBounds = child.TargetBounds;
						entry.StartIndex = child.TargetPageNumber;
						entry.FontName = child.Text;
						break;
					}
				}
			}
		}
	}

	private void AddBoundsGroup(string key, RectangleF bounds)
	{
		if (!string.IsNullOrEmpty(key))
		{
			// Each key is wrapped in its own single-entry dictionary before being added to
			// BookmarkRectangles.
			Dictionary<string, RectangleF> dictionary = new Dictionary<string, RectangleF>();
			dictionary.Add(key, bounds);
			if (!BookmarkRectangles.Contains(dictionary))
			{
				BookmarkRectangles.Add(dictionary);
			}
		}
	}

	private bool HasBookmark(string name)
	{
		bool result = false;
		foreach (Dictionary<string, LayoutEntry> item in GetStyleStack())
		{
			if (!item.ContainsKey(name))
			{
				continue;
			}
			result = true;
			break;
		}
		return result;
	}

	internal void ApplyOutlineLevel(Paragraph paragraph, LayoutEntry entry)
	{
		if (entry.Text == null)
		{
			return;
		}
		if (paragraph.Document.TOC == null)
		{
			return;
		}
		if (!entry.Text.StartsWith(BookmarkStart.b("\uf790\uf432\uf509\uf60d\uf6ed\uf4a0", 19)))
		{
			return;
		}
		// This is read before UpdateLevels, so the TOCLevels test below runs against the refreshed
		// levels.
		int outlineLevelEx = paragraph.Format.OutlineLevelEx;
		paragraph.Document.TOC.UpdateLevels();
		entry.Language = paragraph.Text;
		if (paragraph.Document.TOC.TOCLevels.Contains(outlineLevelEx))
		{
			entry.Line = outlineLevelEx;
		}
		if (entry.Line != 0)
		{
			return;
		}
		if (paragraph.Format.OutlineLevelEx <= 9)
		{
			entry.Line = paragraph.Format.OutlineLevelEx;
		}
	}

	internal int WrapTextAt(string text, sprᶍ measurer, string reference, double maxWidth, bool measureFromStart, bool allowCharBreak, float lineWidth, float indent)
	{
		if (text == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("\uf790\uf432\uf509\uf60d\uf6ed\uf4a0\uf707\uf7c4\uf62e\uf713\uf762\uf667", 18));
		}
		if (measurer == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("\uf790\uf432\uf509\uf60d\uf6ed\uf4a0\uf707\uf7c4\uf62e\uf713\uf762\uf667", 18));
		}
		if (maxWidth < 0.0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("\uf790\uf432\uf509\uf60d\uf6ed\uf4a0\uf707\uf7c4\uf62e\uf713\uf762\uf667", 18), maxWidth, BookmarkStart.b("\uf790\uf432\uf509\uf60d\uf6ed\uf4a0\uf707\uf7c4\uf62e\uf713\uf762\uf677", 18));
		}
		// A lineWidth of zero means "same as maxWidth", which matters for the equality tests in
		// FindLastFitIndex.
		if (lineWidth == 0f)
		{
			lineWidth = (float)maxWidth;
		}
		if (text.Length == 0)
		{
			return -1;
		}
		// A zero maxWidth returns -1 unless lineWidth is negative.
		if (maxWidth <= 0.0 && lineWidth >= 0f)
		{
			return -1;
		}
		int startIndex = 0;
		int length = 0;
		double usedWidth = 0.0;
		// Pieces from FindWordBreak are accepted while their summed widths stay within maxWidth.
		// When the loop ends, length holds either the width-breaking piece's length or -1 if
		// breaks ran out, and it is passed on with index -1.
		while ((length = FindWordBreak(text, startIndex)) > -1)
		{
			SizeF sizeF = measurer.ᜀ(this, text.Substring(startIndex, length));
			if ((double)sizeF.Width + usedWidth > maxWidth)
			{
				break;
			}
			usedWidth += (double)sizeF.Width;
			startIndex += length;
		}
		return FitTextToWidth(text, measurer, reference, length, -1, measureFromStart, allowCharBreak, maxWidth, lineWidth);
	}

	internal int FindLastFitIndex(string text, sprᶍ measurer, int mode, int index, bool measureFromStart, bool allowCharBreak, double maxWidth, float remainingWidth, float lineWidth)
	{
		// The prefix grows one character at a time until its width exceeds maxWidth, and index
		// becomes the last character that fit. Example: if the 5-character prefix is the first too
		// wide, index is 3.
		if (index < 0 || measureFromStart || allowCharBreak)
		{
			SizeF sizeF = default(SizeF);
			for (int i = 0; i < text.Length; i++)
			{
				sizeF = measurer.ᜀ(this, text.Substring(0, i + 1));
				if ((double)sizeF.Width > maxWidth)
				{
					index = i - 1;
					// Even when the first character alone is too wide, it is kept if char breaking
					// is allowed and it exceeds GetAvailableWidth. A negative remainingWidth also
					// forces index 0.
					if (index == -1 && allowCharBreak)
					{
						float availableWidth = GetAvailableWidth(measurer as TextRange);
						if (sizeF.Width > availableWidth)
						{
							index = 0;
						}
					}
					if (remainingWidth < 0f)
					{
						index = 0;
					}
					break;
				}
			}
			string[] words = text.Split(new char[1] { ' ' });
			int remaining = index;
			// Word snapping subtracts each whole word plus its space while the word ends at or
			// before index. If a word straddles index, index moves back to the space before it.
			// Example: "ab cde fg" with index 4 drops to 2.
			if (!ContainsWideChars(text) && !allowCharBreak && Math.Round(lineWidth, 2) == Math.Round(maxWidth, 2) && mode != 1)
			{
				int wordIndex = 0;
				while (wordIndex < words.Length && words[wordIndex].Length - 1 <= remaining)
				{
					remaining -= words[wordIndex].Length + 1;
					wordIndex++;
				}
				if (wordIndex < words.Length)
				{
					index -= remaining + 1;
				}
			}
		}
		// In mode 1, a text that fits remainingWidth, or any text when remainingWidth exceeds
		// maxWidth, resets index so the whole text is taken.
		if (mode == 1 && !ContainsWideChars(text))
		{
			SizeF textSize = measurer.ᜀ(this, text);
			if (Math.Round(lineWidth, 2) == Math.Round(maxWidth, 2) && !ExceedsRemainingWidth(measurer as TextRange, textSize, remainingWidth))
			{
				if (!(textSize.Width > remainingWidth) || Math.Round(remainingWidth, 2) > Math.Round(maxWidth, 2))
				{
					index = -1;
				}
			}
		}
		// A negative index means nothing broke, so the last character's index is returned. For
		// "abc" that is 2, and for empty text it is -1.
		if (index < 0)
		{
			index = text.Length - 1;
		}
		return index;
	}
}

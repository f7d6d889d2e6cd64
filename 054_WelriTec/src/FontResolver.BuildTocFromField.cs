using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;

internal partial class FontResolver : DocumentPaginator, IDisposable
{

	#region HyperLinks

	#region private methods

	/// <summary>
	/// Collects the reference location of the rendered hyperlink.
	/// </summary>
	/// <param name="hpLink">Hyperlink.</param>
	/// <param name="bounds">Bounds for the hyperlink.</param>
	private void CollectHyperlink(Hyperlink hpLink, RectangleF bounds)
	{
		string uri = string.Empty;
		HyperlinkType type = hpLink.Type;

		switch (type)
		{
			case HyperlinkType.FileLink:
				uri = hpLink.FilePath;
				break;
			case HyperlinkType.WebLink:
			case HyperlinkType.EMailLink:
				uri = hpLink.Uri;
				break;
			case HyperlinkType.Bookmark:
				Dictionary<string, BookmarkEntry2> hyperObj = new Dictionary<string, BookmarkEntry2>();
				BookmarkEntry2 refSavedObj = new BookmarkEntry2();
				refSavedObj.SetTarget(hpLink.Field.Value.Replace(BookmarkStart.b("\uf790\uf432\uf509\uf60d\uf6ed\uf4a0\uf707\uf7c4\uf62e\uf713\uf762\uf667", 2), string.Empty));
				if (hpLink.BookmarkName.ToLower().StartsWith(BookmarkStart.b("\uf790\uf432\uf509\uf60d\uf6ed\uf4a0", 2)))
				{
					refSavedObj.SetSourceBounds(CurrentBounds);
					refSavedObj.SetIsTocLink(true);
				}
				else
					refSavedObj.SetSourceBounds(bounds);
				refSavedObj.SetSourcePage(GetDepth());
				hyperObj.Add(refSavedObj.GetTarget(), refSavedObj);
				if (!ContainsBookmark(refSavedObj.GetTarget()))
					GetBookmarkScopes().Add(hyperObj);
				foreach (BookmarkLevel childObject in GetBookmarkLevels())
				{
					if (childObject.Name == refSavedObj.GetTarget())
					{
						refSavedObj.SetTargetBounds(childObject.TargetBounds);
						refSavedObj.SetTargetPage(childObject.TargetPageNumber);
						refSavedObj.SetTargetText(childObject.Text);
						break;
					}
					if (childObject.ChildObjects.Count > 0)
						FillEntryFromLevels(refSavedObj, childObject);
				}
				return;
		}
		AddBoundsGroup(uri, bounds);
	}


	/// <summary>
	/// Fills the reference object from the matching child bookmark level.
	/// </summary>
	/// <param name="refInfo">Hyperlink destination reference object</param>
	/// <param name="topLevel">The bookmark level whose children are searched.</param>
	private void FillEntryFromLevels(BookmarkEntry2 refInfo, BookmarkLevel topLevel)
	{
		foreach (BookmarkLevel childObject in topLevel.ChildObjects)
		{
			if (childObject.Name == refInfo.GetTarget())
			{
				refInfo.SetTargetBounds(childObject.TargetBounds);
				refInfo.SetTargetPage(childObject.TargetPageNumber);
				refInfo.SetTargetText(childObject.Text);
				break;
			}
			else if (childObject.ChildObjects.Count > 0)
				FillEntryFromLevels(refInfo, childObject);
		}
	}

	/// <summary>
	/// Collects the bookmark destination referenced by the field.
	/// </summary>
	/// <param name="field">Instance of field class</param>
	/// <param name="rend">The layout node of the field.</param>
	internal void BuildTocFromField(Field field, LayoutBlock rend)
	{
		Dictionary<string, BookmarkEntry2> hyperObj = new Dictionary<string, BookmarkEntry2>();
		BookmarkEntry2 refSavedObj = new BookmarkEntry2();
		string[] celArray = field.Code.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		refSavedObj.SetTarget(celArray[1]);
		refSavedObj.SetSourceBounds(rend.GetBounds());
		refSavedObj.SetSourcePage(GetDepth());
		hyperObj.Add(refSavedObj.GetTarget(), refSavedObj);
		if (!ContainsBookmark(refSavedObj.GetTarget()))
			GetBookmarkScopes().Add(hyperObj);
		List<BookmarkLevel> list = GetBookmarkLevels();
		foreach (BookmarkLevel childObject in list)
		{
			if (childObject.Name == refSavedObj.GetTarget())
			{
				refSavedObj.SetTargetBounds(childObject.TargetBounds);
				refSavedObj.SetTargetPage(childObject.TargetPageNumber);
				refSavedObj.SetTargetText(childObject.Text);
				break;
			}
			else
			{
				foreach (BookmarkLevel actualChildObject in childObject.ChildObjects)
				{
					if (actualChildObject.Name == refSavedObj.GetTarget())
					{
						refSavedObj.SetTargetBounds(actualChildObject.TargetBounds);
						refSavedObj.SetTargetPage(actualChildObject.TargetPageNumber);
						refSavedObj.SetTargetText(actualChildObject.Text);
						break;
					}
				}
			}
		}
	}

	private void AddBoundsGroup(string uri, RectangleF bounds)
	{
		if (string.IsNullOrEmpty(uri))
		{
			return;
		}
		Dictionary<string, RectangleF> dic = new Dictionary<string, RectangleF>();
		dic.Add(uri, bounds);
		if (boundsGroups.Contains(dic))
		{
			return;
		}
		boundsGroups.Add(dic);
	}

	#region New Hyperlink collection methods

	private bool ContainsBookmark(string uri)
	{
		foreach (Dictionary<string, BookmarkEntry2> hyperDic in GetBookmarkScopes())
			if (hyperDic.ContainsKey(uri))
				return true;
		return false;
	}

#if WELRITEC_FONTRESOLVER32_FILLPARAGRAPHENTRY_UNUSED // FillParagraphEntry: called by nothing, nor its twins ParagraphLayouter.37 ApplyOutlineLevel, FontResolver.35 FillOutlineEntry
	internal void FillParagraphEntry(Paragraph pp, BookmarkEntry2 refSavedObj)
	{
		if (refSavedObj.GetTarget() == null)
			return;
		if (pp.Document.TOC == null)
			return;
		if (!refSavedObj.GetTarget().StartsWith(BookmarkStart.bookmarkName))
			return;
		int level = pp.Format.OutlineLevelEx;
		pp.Document.TOC.UpdateLevels();
		refSavedObj.SetText(pp.Text);
		if (pp.Document.TOC.TOCLevels.Contains(level))
			refSavedObj.SetLevel(level);
		if (refSavedObj.GetLevel() == 0 && pp.Format.OutlineLevelEx <= 9)
			refSavedObj.SetLevel(pp.Format.OutlineLevelEx);
	}
#endif

	#endregion

	#endregion

	#region FitText
	/// <summary> 
	/// Gets the index of the last character of the text that fits in the given width.
	/// </summary>
	/// <param name="text">The text to measure.</param>
	/// <param name="textRange">The provider used to measure the text.</param>
	/// <param name="fontFamilyName">The name of the font family.</param>
	/// <param name="sizeWidth">The maximum width for the text.</param>
	/// <param name="fitAllText">if set to <c>true</c> the text has to be drawn with the maximum number of characters possible.</param>
	/// <param name="fitLines">if set to <c>true</c> the text has to be drawn with the maximum possible height.</param>
	/// <param name="lineHeight">The line width; the maximum width is used when it is zero.</param>
	/// <returns>The lastDrawnTextIndex value.</returns>
	internal int FitTextToWidth(string text, ISizeProvider textRange, string fontFamilyName, double sizeWidth, bool fitAllText, bool fitLines, float lineHeight, float currentVerPostion)
	{
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}
		if (textRange == null)
		{
			throw new ArgumentNullException("fontFamilyName");
		}
		if (sizeWidth < 0)
		{
			throw new ArgumentOutOfRangeException("", sizeWidth, "");
		}
		int lastDrawnTextIndex = -1;
		if (lineHeight == 0)
		{
			lineHeight = (float)sizeWidth;
		}
		if (text.Length == 0)
		{
			return lastDrawnTextIndex;
		}
		if (!(sizeWidth > 0) && !(lineHeight < 0))
		{
			return lastDrawnTextIndex;
		}

		int index = 0;
		int currentTextLength;
		double totalWidth = 0;
		while ((currentTextLength = FindTrailingBreak(text, index)) > -1)
		{
			SizeF currentStringSize = textRange.MeasureText(this, text.Substring(index, currentTextLength));
			if (currentStringSize.Width + totalWidth > sizeWidth)
			{
				break;
			}
			totalWidth += currentStringSize.Width;
			index += currentTextLength;
		}

		lastDrawnTextIndex = FindWrapIndex(text, textRange, fontFamilyName, currentTextLength, lastDrawnTextIndex, fitAllText, fitLines, sizeWidth, lineHeight);
		return lastDrawnTextIndex;
	}

#if WELRITEC_FONTRESOLVER32_FITTEXTSEGMENT_UNUSED // FitTextSegment: called by nothing (FitTextToWidth calls FindWrapIndex); WouldOverflowLine is declared nowhere
	/// <summary>
	/// Gets the index of the last character of the segment that fits in the given width.
	/// </summary>
	/// <param name="text">The string to measure.</param>
	/// <param name="textRange">The provider used to measure the text.</param>
	/// <param name="lineIndex">The index of the current line.</param>
	/// <param name="lastDrawnTextIndex">The index found so far; negative when none.</param>
	/// <param name="fitAllText">if set to <c>true</c> the text has to be drawn with the maximum number of characters possible.</param>
	/// <param name="fitLines">if set to <c>true</c> the text has to be drawn with the maximum possible height.</param>
	/// <param name="sizeWidth">The maximum width for the text.</param>
	/// <param name="remainingWidth">The width still available.</param>
	/// <param name="lineWidth">The width of the line.</param>
	/// <returns>The lastDrawnTextIndex value.</returns>
	internal int FitTextSegment(string text,
								 ISizeProvider textRange,
								 int lineIndex,
								 int lastDrawnTextIndex,
								 bool fitAllText,
								 bool fitLines,
								 double sizeWidth,
								 float remainingWidth,
								 float lineWidth)
	{
		if (lastDrawnTextIndex < 0 || fitAllText || fitLines)
		{
			for (int index = 0; index < text.Length; index++)
			{
				SizeF currentStringSize = textRange.MeasureText(this, text.Substring(0, index + 1));
				if (currentStringSize.Width > sizeWidth)
				{
					lastDrawnTextIndex = index - 1;
					if (lastDrawnTextIndex == -1 && fitLines)
					{
						float availableHeight = GetAvailableHeight(textRange as TextRange);
						if (currentStringSize.Width > availableHeight)
						{
							lastDrawnTextIndex = 0;
						}
					}
					if (remainingWidth < 0f)
					{
						lastDrawnTextIndex = 0;
					}
					break;
				}
			}

			// Divide the string into words
			string[] wordsMeasure = text.Split(new char[] { ' ' });
			int remaining = lastDrawnTextIndex;
			if (!HasWideCharacter(text) && !fitLines && Math.Round(lineWidth, 2) == Math.Round(sizeWidth, 2) && lineIndex != 1)
			{
				for (int i = 0; i < wordsMeasure.Length; i++)
				{
					if (wordsMeasure[i].Length - 1 > remaining)
					{
						lastDrawnTextIndex -= remaining + 1;
						break;
					}
					remaining -= wordsMeasure[i].Length + 1;
				}
			}
		}

		if (lineIndex == 1 && !HasWideCharacter(text))
		{
			SizeF textSize = textRange.MeasureText(this, text);
			if (Math.Round(lineWidth, 2) == Math.Round(sizeWidth, 2) && !WouldOverflowLine(textRange as TextRange, textSize, remainingWidth))
			{
				if (!(textSize.Width > remainingWidth) || Math.Round(remainingWidth, 2) > Math.Round(sizeWidth, 2))
				{
					lastDrawnTextIndex = -1;
				}
			}
		}

		if (lastDrawnTextIndex < 0)
		{
			lastDrawnTextIndex = text.Length - 1;
		}
		return lastDrawnTextIndex;
	}
#endif

	#endregion

	#endregion
}

/*
 * Finds regex matches of a search string in one page's text runs and builds a PdfTextFind for
 * each, with its position, size, font and surrounding text. The runs are visited in the order
 * given by SortWithIndices over glyphWidths. Each run's operand is parsed and decoded into a
 * segment string, its per-element pieces, its element widths and its glyph advances, and the
 * segments are joined into one page string. Each match's character index is then mapped back to
 * the segment and offset where it starts and ends, and the widths of the covered text are summed
 * into a bounding box. The per-run lists of the partial class (lineTexts, graphicStates, glyphYs,
 * glyphWidths and the rest) are indexed in parallel, so each needs an entry for every run.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.IO;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.ICollection;
using System.Drawing;
using LanvoDex.General;
using LanvoDex.General.Find;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LanvoDex.Exporting.Text;
using LanvoDex.Exceptions;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Widget;
using LanvoDex.Actions;
using LanvoDex.Forms;

using Spire.License;

namespace LanvoDex
{
    /// <summary>
    /// The PdfPage class represents a page in a PDF document.
    /// </summary>
    public abstract partial class PdfPageBase : IPageNumberHost
    {
        /// <summary>
        /// Appends one PdfTextFind to results for each match of the rewritten searchText, which is
        /// compiled as a regular expression rather than matched literally. Nothing is added when
        /// the pattern is empty or matches neither the joined text nor its whitespace-free form.
        /// </summary>
        private void CollectFindResults(PdfTextFindCollection results, string searchText)
        {
            // allText is the concatenation of every decoded segment and is the only text that
            // match indexes refer to. compactText is the same text with all whitespace removed,
            // and it is used only to decide whether to go on.
            string allText = string.Empty;
            string compactText = string.Empty;
            // lineTextList gets one ParseOperandWithOffsets result per run. lastLineText keeps the
            // final run's result for the multi-segment LineText case below.
            List<string> lineTextList = new List<string>();
            string lastLineText = string.Empty;
            List<string> segmentTexts = new List<string>();
            // These dictionaries are keyed by loop position i, not by the original run index, so
            // later lookups by segment number line up with segmentTexts.
            Dictionary<int, List<string>> rawElements = new Dictionary<int, List<string>>();
            Dictionary<int, List<string>> decodedElements = new Dictionary<int, List<string>>();
            Dictionary<int, List<float>> elementWidths = new Dictionary<int, List<float>>();
            Dictionary<int, List<float>> glyphAdvances = new Dictionary<int, List<float>>();
            // orderByIndex maps loop position i to an original run index, which selects the
            // operand, parser and size. It must have at least lineTexts.Count entries.
            int[] orderByIndex = SortWithIndices(glyphWidths);
            for (int i = 0; i < lineTexts.Count; ++i)
            {
                int num = orderByIndex[i];
                string operand = lineTexts[num];
                TextOperandParser parser = graphicStates[num];
                // The glyphYs value acts as the font size when glyph advances are measured for
                // this run.
                float fontSize = glyphYs[num];
                List<string> elements = new List<string>();
                List<string> decoded = new List<string>();
                List<float> widths = new List<float>();
                List<float> advances = new List<float>();
                float elementWidth = 0f;
                // ParseTextOperand returns the run's raw text and outputs its list of elements and
                // one width per element. The elementWidth output is overwritten by the call on the
                // next parse.
                string rawText = parser.ParseTextOperand(PdfNamedAction.DecodeString(@"""""4}M}M""""W""""I0""""-j}I """"", 19), operand, out elementWidth, out elements, out widths);
                rawElements.Add(i, elements);
                elementWidths.Add(i, widths);
                // Each element is decoded on its own so later loops can count decoded characters
                // per element and compare those counts with offsets inside the segment.
                for (int j = 0; j < elements.Count; ++j)
                {
                    string text2 = parser.DecodeOperand(elements[j], string.Empty, false);
                    decoded.Add(text2);
                }
                decodedElements.Add(i, decoded);
                rawText = parser.ReplaceSpecialSequence(rawText);
                // segmentText is rawText decoded after ReplaceSpecialSequence. Its length is
                // exactly how many characters this run contributes to allText.
                string segmentText = parser.DecodeOperand(rawText, string.Empty, false);
                float offsetY;
                lastLineText = parser.ParseOperandWithOffsets(PdfNamedAction.DecodeString("", 19), operand, out elementWidth, out offsetY);
                lineTextList.Add(lastLineText);
                segmentTexts.Add(segmentText);
                // Segment lengths define the character offsets. For example, segments "ab" and
                // "cde" give allText "abcde", and the second segment starts at index 2.
                allText += segmentText;
                // horizontalScale2 is divided by 100, so a stored value of 100 passes a factor of
                // 1 to the advance measurement.
                advances = parser.MeasureGlyphAdvances(rawText, segmentText, fontSize, horizontalScale2 / 100f);
                glyphAdvances.Add(i, advances);
            }

            // Only allText is normalized. segmentTexts keep the text in which all later offsets
            // are counted.
            if (FontNameUtility.RequiresNormalization(allText))
            {
                allText = FontNameUtility.Normalize(allText);
            }

            // Every whitespace character is dropped, so "a b" becomes "ab". A pattern can then be
            // detected even when the page spaces letters apart.
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < allText.Length; i++)
            {
                if (!char.IsWhiteSpace(allText[i]))
                {
                    builder.Append(allText[i]);
                }
            }
            compactText = builder.ToString();

            // The rewritten searchText is also the value stored later as PdfTextFind.SearchText.
            searchText = searchText.Replace(PdfNamedAction.DecodeString("", 19), PdfNamedAction.DecodeString("", 19)).Replace(PdfNamedAction.DecodeString("", 19), PdfNamedAction.DecodeString("", 19));
            builder = new StringBuilder();
            // Non-whitespace characters are copied as they are. Each whitespace character is
            // replaced by the string that DecodeString returns.
            for (int i = 0; i < searchText.Length; i++)
            {
                if (!char.IsWhiteSpace(searchText[i]))
                {
                    builder.Append(searchText[i]);
                }
                else
                {
                    builder.Append(PdfNamedAction.DecodeString("", 19));
                }
            }
            string pattern = builder.ToString();
            Regex regex = new Regex(pattern, RegexOptions.None);
            // Case sensitivity for the first pass follows the ignoreCase field.
            if (ignoreCase)
            {
                regex = new Regex(pattern, RegexOptions.IgnoreCase);
            }

            // This stops early when neither the spaced nor the compact text matches.
            if (!regex.IsMatch(allText) && !regex.IsMatch(compactText))
            {
                return;
            }
            if (string.IsNullOrEmpty(pattern))
            {
                return;
            }

            // Results always come from matches in allText. A hit found only in compactText leaves
            // this collection empty and triggers the retry below.
            MatchCollection matches = regex.Matches(allText);
            if (matches.Count == 0)
            {
                // For the retry, the decoded separator is inserted after every character except
                // the last, and whitespace characters contribute only the separator. For example,
                // "ab" becomes a, separator, b. This pattern is always compiled with IgnoreCase,
                // whatever ignoreCase says.
                builder = new StringBuilder();
                for (int i = 0; i < searchText.Length; i++)
                {
                    if (!char.IsWhiteSpace(searchText[i]))
                    {
                        builder.Append(searchText[i]);
                    }
                    if (i < searchText.Length - 1)
                    {
                        builder.Append(PdfNamedAction.DecodeString("", 19));
                    }
                }
                regex = new Regex(builder.ToString(), RegexOptions.IgnoreCase);
                matches = regex.Matches(allText);
            }

            // For each match, the code works out the start X, then the width, then the font, and
            // finally fills a PdfTextFind.
            for (int matchIndex = 0; matchIndex < matches.Count; matchIndex++)
            {
                Match match = matches[matchIndex];
                int matchStart = match.Index;
                // origin.X is only a default, because both branches below replace it with a run's
                // start X.
                float positionX = origin.X;
                float prefixWidth = 0f;
                int segment = 0;
                int offset = 0;
                int total = 0;
                bool atBoundary = false;
                // Cumulative lengths locate the match start. segment counts the segments walked
                // (1-based) and offset is the position inside segment segment-1. With lengths 3
                // and 4 and matchStart 5, total reaches 7, which exceeds 5, so segment is 2 and
                // offset is 4-(7-5)=2. With matchStart 3, total equals 3 exactly, which sets
                // atBoundary with segment 1, so the match starts at segment index 1.
                for (int i = 0; i < segmentTexts.Count; i++)
                {
                    int length = segmentTexts[i].Length;
                    total += length;
                    if (total == matchStart)
                    {
                        segment = i + 1;
                        offset = length;
                        atBoundary = true;
                        break;
                    }
                    if (total > matchStart)
                    {
                        segment = i + 1;
                        offset = length - (total - matchStart);
                        break;
                    }
                }

                // At a boundary the match begins at the first character of segment index segment,
                // so X is that run's glyphWidths value. When two neighbouring runs share the same
                // value, glyphHeights of the previous run is used instead.
                if (atBoundary)
                {
                    int next = segment;
                    positionX = glyphWidths[next];
                    if (next > 0 && glyphWidths[next] == glyphWidths[next - 1])
                    {
                        positionX = glyphHeights[next - 1];
                    }
                }
                else
                {
                    // Inside a segment, X is the run's start plus the width of its first offset
                    // characters.
                    int current = segment - 1;
                    positionX = glyphWidths[current];
                    if (current > 0 && glyphWidths[current] == glyphWidths[current - 1])
                    {
                        positionX = glyphHeights[current - 1];
                    }

                    List<float> prefixAdvances = glyphAdvances[current];
                    Font prefixFont = fontCache2[current];
                    string prefix = segmentTexts[current].Substring(0, offset);
                    // The prefix is measured with the cached font when one exists. Otherwise the
                    // first offset glyph advances are summed.
                    if (prefixFont != null)
                    {
                        prefixWidth += MeasureTextWidth(prefixFont, prefix);
                    }
                    else
                    {
                        for (int i = 0; i < offset; i++)
                        {
                            prefixWidth += prefixAdvances[i];
                        }
                    }

                    float prefixSize = glyphYs[current];
                    float prefixAscent = glyphAscents[current];
                    bool prefixFlag = glyphFlags[current];
                    List<float> prefixWidths = elementWidths[current];
                    // Only elements wholly inside the prefix add their width times the size. With
                    // elements "ab" and "cd", offset 2 gives count 1, and offset 3 also gives
                    // count 1 because "cd" is only partly covered.
                    if (prefixWidths.Count > 0)
                    {
                        List<string> prefixElements = decodedElements[current];
                        int count = 0;
                        int covered = 0;
                        for (int i = 0; i < prefixElements.Count; i++)
                        {
                            covered += prefixElements[i].Length;
                            if (covered == offset)
                            {
                                count = i + 1;
                                break;
                            }
                            if (covered > offset)
                            {
                                count = i;
                                break;
                            }
                        }
                        for (int i = 0; i < count; i++)
                        {
                            prefixWidth += prefixWidths[i] * prefixSize;
                        }
                    }

                    float prefixSpacing = glyphSpacings[current];
                    float prefixScale = fontSizes[current];
                    string prefixText = segmentTexts[current].Substring(0, offset);
                    // The spacing overload of MeasureTextWidth adds the run's spacing
                    // contribution. A non-empty prefix gets one extra spacing term, scaled by size
                    // when the flag is set and by ascent otherwise.
                    float spacingWidth = MeasureTextWidth(prefixText, prefixSpacing, prefixScale, prefixSize, prefixAscent, prefixFlag);
                    if (prefixText.Length != 0)
                    {
                        if (prefixFlag)
                        {
                            spacingWidth += prefixSpacing * prefixSize;
                        }
                        else
                        {
                            spacingWidth += prefixSpacing * prefixAscent;
                        }
                    }
                    prefixWidth += spacingWidth;
                    positionX += prefixWidth;
                }

                // The match's end is located next. lastSegment is a 1-based segment number, and
                // lastLength is how many of that segment's characters belong to the match.
                float width = 0f;
                int matched = 0;
                int lastSegment = 0;
                int lastLength = 0;
                int matchLength = match.Value.Length;
                // At a boundary, counting starts at segment index segment. For a match of length 5
                // over following segments of lengths 2 and 4, matched becomes 6, which exceeds 5,
                // so lastSegment is segment+2 and lastLength is 4-(6-5)=3.
                if (atBoundary)
                {
                    for (int i = segment; i < segmentTexts.Count; i++)
                    {
                        int length = segmentTexts[i].Length;
                        matched += length;
                        if (matched == matchLength)
                        {
                            lastSegment = i + 1;
                            lastLength = length;
                            break;
                        }
                        if (matched > matchLength)
                        {
                            lastSegment = i + 1;
                            lastLength = length - (matched - matchLength);
                            break;
                        }
                    }
                }
                else
                {
                    // The rest of the starting segment is counted first. If it already covers the
                    // match, lastSegment equals segment and the match lies in a single segment.
                    matched += segmentTexts[segment - 1].Length - offset;
                    if (matched < matchLength)
                    {
                        for (int i = segment; i < segmentTexts.Count; i++)
                        {
                            int length = segmentTexts[i].Length;
                            matched += length;
                            if (matched == matchLength)
                            {
                                lastSegment = i + 1;
                                lastLength = length;
                                break;
                            }
                            if (matched > matchLength)
                            {
                                lastSegment = i + 1;
                                lastLength = length - (matched - matchLength);
                                break;
                            }
                        }
                    }
                    else
                    {
                        lastSegment = segment;
                    }
                }

                // For a single-segment match, the width is the font or advance width of the
                // matched characters, plus the spacing overload, plus element widths between
                // firstElement and endElement.
                if (lastSegment == segment)
                {
                    int index = segment - 1;
                    Font matchFont = fontCache2[index];
                    List<string> matchElements = decodedElements[index];
                    string matchedText = segmentTexts[index].Substring(offset, matchLength);
                    int firstElement = 0;
                    int endElement = 0;
                    int position = 0;
                    int remainder = 0;
                    if (matchFont != null)
                    {
                        width += MeasureTextWidth(matchFont, matchedText);
                    }
                    else
                    {
                        List<float> matchAdvances = glyphAdvances[index];
                        // The bound on matchAdvances.Count keeps the loop from reading past the
                        // run's advance list.
                        for (int i = offset; i < offset + matchLength && i < matchAdvances.Count; i++)
                        {
                            width += matchAdvances[i];
                        }
                    }

                    float matchSize = glyphYs[index];
                    float matchAscent = glyphAscents[index];
                    float matchSpacing = glyphSpacings[index];
                    float matchScale = fontSizes[index];
                    bool matchFlag = glyphFlags[index];
                    width += MeasureTextWidth(match.Value, matchSpacing, matchScale, matchSize, matchAscent, matchFlag);

                    // This finds the element in which offset falls. remainder is how many of that
                    // element's characters come before the match, and it is 0 when offset sits
                    // exactly on an element boundary.
                    for (int i = 0; i < matchElements.Count; i++)
                    {
                        position += matchElements[i].Length;
                        if (position == offset)
                        {
                            firstElement = i + 1;
                            remainder = 0;
                            break;
                        }
                        if (position > offset)
                        {
                            firstElement = i;
                            remainder = matchElements[i].Length - (position - offset);
                            break;
                        }
                    }

                    position = 0;
                    // endElement is the first element at which the characters counted from the
                    // match start reach matchLength. It stays 0 if they never do.
                    for (int i = firstElement; i < matchElements.Count; i++)
                    {
                        if (i != firstElement)
                        {
                            position += matchElements[i].Length;
                        }
                        else
                        {
                            position += matchElements[i].Length - remainder;
                        }
                        if (position >= matchLength)
                        {
                            endElement = i;
                            break;
                        }
                    }

                    List<float> matchWidths = elementWidths[index];
                    if (matchWidths.Count > 0)
                    {
                        for (int i = firstElement; i < endElement; i++)
                        {
                            width += matchWidths[i] * matchSize;
                        }
                    }
                }
                else
                {
                    // For a multi-segment match, the width is built from the tail of the first
                    // segment, every full middle segment, and the head of the last segment.
                    int startIndex = atBoundary ? segment : segment - 1;
                    List<float> startAdvances = glyphAdvances[startIndex];
                    // The tail is skipped at a boundary, because offset then equals the segment's
                    // length.
                    if (offset < segmentTexts[segment - 1].Length)
                    {
                        int previous = segment - 1;
                        Font startFont = fontCache2[previous];
                        float startSize = glyphYs[previous];
                        float startAscent = glyphAscents[previous];
                        string fullText = segmentTexts[previous];
                        List<string> startElements = decodedElements[previous];
                        List<float> startWidths = elementWidths[previous];
                        string tail = fullText.Substring(offset);
                        int firstElement = 0;
                        int consumed = 0;
                        // segmentEnd is the run's start plus its full measured width. Any
                        // difference from the next run's start X is added to the width, covering
                        // the gap between runs.
                        float segmentEnd = glyphWidths[previous];
                        if (startFont != null)
                        {
                            width += MeasureTextWidth(startFont, tail);
                            segmentEnd += MeasureTextWidth(startFont, fullText);
                        }
                        else
                        {
                            for (int i = offset; i < fullText.Length; i++)
                            {
                                width += startAdvances[i];
                            }
                            for (int i = 0; i < startAdvances.Count; i++)
                            {
                                segmentEnd += startAdvances[i];
                            }
                        }

                        float startSpacing = glyphSpacings[previous];
                        float startScale = fontSizes[previous];
                        bool startFlag = glyphFlags[previous];
                        width += MeasureTextWidth(tail, startSpacing, startScale, startSize, startAscent, startFlag);
                        segmentEnd += MeasureTextWidth(fullText, startSpacing, startScale, startSize, startAscent, startFlag);

                        for (int i = 0; i < startElements.Count; i++)
                        {
                            consumed += startElements[i].Length;
                            if (consumed == offset)
                            {
                                firstElement = i + 1;
                                break;
                            }
                            if (consumed > offset)
                            {
                                firstElement = i;
                                break;
                            }
                        }

                        // Every element width extends segmentEnd, while the tail's width gains
                        // element widths only when firstElement is before the last element.
                        if (startWidths.Count > 0)
                        {
                            for (int i = 0; i < startWidths.Count; i++)
                            {
                                segmentEnd += startWidths[i] * startSize;
                            }
                            if (firstElement < startWidths.Count - 1)
                            {
                                for (int i = firstElement; i < startWidths.Count; i++)
                                {
                                    width += startWidths[i] * startSize;
                                }
                            }
                        }

                        float nextStart = glyphWidths[segment];
                        if (segmentEnd != nextStart)
                        {
                            width += nextStart - segmentEnd;
                        }
                    }

                    // Each middle segment adds its full width and the gap up to the following
                    // run's start. The last segment adds only its first lastLength characters.
                    for (int index = segment; index < lastSegment; index++)
                    {
                        List<float> advances = glyphAdvances[index];
                        float segmentWidth = 0f;
                        Font segmentFont = fontCache2[index];
                        if (index < lastSegment - 1)
                        {
                            if (segmentFont != null)
                            {
                                segmentWidth += MeasureTextWidth(segmentFont, segmentTexts[index]);
                            }
                            else
                            {
                                for (int i = 0; i < advances.Count; i++)
                                {
                                    segmentWidth += advances[i];
                                }
                            }

                            float size = glyphYs[index];
                            float ascent = glyphAscents[index];
                            float spacing = glyphSpacings[index];
                            float scale = fontSizes[index];
                            bool flag = glyphFlags[index];
                            segmentWidth += MeasureTextWidth(segmentTexts[index], spacing, scale, size, ascent, flag);
                            List<float> widths = elementWidths[index];
                            if (widths.Count > 0)
                            {
                                for (int i = 0; i < widths.Count; i++)
                                {
                                    segmentWidth += widths[i] * size;
                                }
                            }

                            width += segmentWidth;
                            float currentEnd = glyphWidths[index];
                            currentEnd += segmentWidth;
                            float followingStart = glyphWidths[index + 1];
                            if (currentEnd != followingStart)
                            {
                                width += followingStart - currentEnd;
                            }
                        }
                        else
                        {
                            if (segmentFont != null)
                            {
                                string head = segmentTexts[index].Substring(0, lastLength);
                                width += MeasureTextWidth(segmentFont, head);
                            }
                            else
                            {
                                for (int i = 0; i < lastLength; i++)
                                {
                                    width += advances[i];
                                }
                            }

                            float size = glyphYs[index];
                            float ascent = glyphAscents[index];
                            float spacing = glyphSpacings[index];
                            float scale = fontSizes[index];
                            bool flag = glyphFlags[index];
                            string headText = segmentTexts[index].Substring(0, lastLength);
                            width += MeasureTextWidth(headText, spacing, scale, size, ascent, flag);
                            List<float> widths = elementWidths[index];
                            List<string> elements = decodedElements[index];
                            int covered = 0;
                            int lastElement = 0;
                            if (widths.Count > 0)
                            {
                                // The loop does not break, so lastElement ends as the last element
                                // index whose cumulative length is at least lastLength.
                                for (int i = 0; i < elements.Count; i++)
                                {
                                    covered += elements[i].Length;
                                    if (covered >= lastLength)
                                    {
                                        lastElement = i;
                                    }
                                }
                                for (int i = 0; i < Math.Min(lastLength, lastElement) - 1; i++)
                                {
                                    float elementWidth = widths[i];
                                    elementWidth *= size;
                                    width += elementWidth;
                                }
                            }
                        }
                    }
                }

                PdfTextFind find = new PdfTextFind();
                find.SearchPage = this;
                find.SearchText = searchText;
                find.MatchText = match.Value;

                int fontIndex;
                // At a boundary, the font comes from run segment, clamped to the last glyphYs
                // index. Otherwise it comes from the run that contains the match start.
                if (atBoundary)
                {
                    if (segment > glyphYs.Count - 1)
                    {
                        fontIndex = glyphYs.Count - 1;
                    }
                    else
                    {
                        fontIndex = segment;
                    }
                }
                else
                {
                    fontIndex = segment - 1;
                }

                TextOperandParser fontParser = graphicStates[fontIndex];
                float textHeight = glyphYs[fontIndex];
                Font textFont = null;
                // An unloaded parser loads a font at textHeight, and a loaded one looks up the
                // font for that height.
                if (!fontParser.get_IsLoaded())
                {
                    textFont = fontParser.LoadFont(textHeight, fontParser.GetIsLoaded());
                }
                else
                {
                    textFont = fontParser.FindFont(textHeight);
                }

                find.TextFont = textFont;
                find.GraphicState = GraphicObject.Create();
                // The box top sits 0.8 times the height above the baseline. For example, origin.Y
                // 100 with height 10 gives Y 92. Bounds combine this position with the computed
                // width and height.
                float positionY = origin.Y - textHeight * 0.8f;
                find.Position = new PointF(positionX, positionY);
                find.Size = new SizeF(width, textHeight);
                find.Bounds = new RectangleF(find.Position, find.Size);

                // A multi-segment match joins segments fontIndex through lastSegment-1 into
                // OuterText, while a single-segment match uses one segment.
                if (lastSegment != segment)
                {
                    if (isTransparent)
                    {
                        find.LineText = lastLineText;
                    }
                    for (int i = fontIndex; i < lastSegment; i++)
                    {
                        find.OuterText += segmentTexts[i];
                    }
                }
                else
                {
                    find.OuterText = segmentTexts[fontIndex];
                    if (isTransparent)
                    {
                        find.LineText = lineTextList[fontIndex];
                    }
                }

                // Without isTransparent, LineText is always the whole joined page text, replacing
                // nothing set above.
                if (!isTransparent)
                {
                    find.LineText = allText;
                }

                // Each match adds exactly one entry, in the order the regex reported them.
                results.Add(find);
            }
        }
    }
}

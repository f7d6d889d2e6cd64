/*
 * Extracts a page's text as plain lines. ExtractText parses the page's combined content stream
 * into operations, gathers the page resources and passes both to DrawContents; afterwards it reads
 * TextRunTable, whose keys hold a row and a column split by separator and whose values hold a
 * label and a weight. Runs on nearby rows are merged onto one row, each row is sorted by column,
 * and column gaps become spaces at one space per 3.99 units. LoadFonts picks the current font
 * state for a font operand and caches loaded fonts in FontCache, adding the "%&%" marker to the
 * keys of template fonts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

using LanvoDex.Exporting;


namespace LanvoDex
{
	public abstract partial class PdfPageBase : IProvider2
	{
        /// <summary>
        /// Removes every "%&amp;%" marker, the suffix that keeps template font keys apart from page
        /// font keys.
        /// </summary>
        private string StripMarker(string s)
        {
            return s.Replace("%&%", "");
        }

        /// <summary>
        /// Looks the label up in the template node's resources first, then in the page resources
        /// under the plain key, and then under the key with the marker added.
        /// </summary>
        private void ResolveFont(string[] lines, PdfPageResources pdfPageResources, ResourceNode templateNode)
        {
            string label = StripMarker(lines[0]);
            ResourceNode node = null;
            if (templateNode != null)
            {
                // BuildResources can return null, so the result is checked before ContainsKey is
                // called.
                PdfPageResources resources = templateNode.BuildResources();
                if (resources != null && resources.ContainsKey(label))
                    node = resources[label] as ResourceNode;
            }
            if (node == null)
            {
                if (pdfPageResources.ContainsKey(label))
                    node = pdfPageResources[label] as ResourceNode;
                else if (pdfPageResources.ContainsKey(label + "%&%"))
                    node = pdfPageResources[label + "%&%"] as ResourceNode;
            }
        }

        /// <summary>
        /// Returns only the width added by character and word spacing, not the glyph widths. For
        /// example, "ab c" with charSpacing 1, wordSpacing 2 and horizontal scale 1 gives 3*1 + 1*2
        /// = 5.
        /// </summary>
        private float MeasureTextWidth(string text, float charSpacing, float wordSpacing, float horizontalScale, float verticalScale, bool isHorizontal)
        {
            float width = 0f;
            // An empty string returns here, before the Length - 1 factor could go negative.
            if (text.Length == 0)
                return 0f;
            if (isHorizontal)
                width += (text.Length - 1) * charSpacing * horizontalScale;
            else
                width += (text.Length - 1) * charSpacing * verticalScale;
            // The split is on single spaces only, so consecutive spaces make empty entries, and
            // each of those still adds one word spacing.
            string[] words = text.Split(new char[] { ' ' });
            if (words.Length <= 1)
                return width;
            if (isHorizontal)
                width += wordSpacing * (words.Length - 1) * horizontalScale;
            else
                width += wordSpacing * (words.Length - 1) * verticalScale;
            return width;
        }

        /// <summary>
        /// Only the first operand that carries the marker is handled, and every branch after it
        /// returns. The last operand is read as the scale, and the old key and scale are kept in
        /// PreviousKey and PreviousX.
        /// </summary>
        private void LoadFonts(string[] operands, bool isTemplate, PdfPageResources resources)
        {
            for (int i = 0; i < operands.Length; i++)
            {
                if (!operands[i].Contains("%&%"))
                    continue;
                PreviousKey = CurrentKey;
                PreviousX = scaleFactor;
                CurrentKey = operands[i].Replace("%&%", "");
                // float.Parse follows the current culture, which ExtractText sets to invariant
                // while it runs.
                scaleFactor = float.Parse(operands[operands.Length - 1]);
                if (resources != null && resources.ContainsKey(CurrentKey))
                {
                    // Template fonts are cached under the marked key, so a template font and a
                    // page font with the same name do not share one cache entry.
                    if (isTemplate)
                        CurrentKey += "%&%";
                    if (FontCache.ContainsKey(CurrentKey))
                    {
                        currentState = FontCache[CurrentKey];
                        return;
                    }
                    // The marker is removed again because the resources are looked up by the plain
                    // key; only the cache key carries the marker.
                    CurrentKey = operands[i].Replace("%&%", "");
                    PdfFontDecoder decoder = resources[CurrentKey] as PdfFontDecoder;
                    currentState = new FontLoader2(this, (IEnabledState)decoder.Resources());
                    currentState.LoadDescriptor();
                    if (isTemplate)
                        FontCache.Add(CurrentKey + "%&%", currentState);
                    else
                        FontCache.Add(CurrentKey, currentState);
                    return;
                }
                // If neither resource set has the key, CurrentKey and scaleFactor are already
                // updated but currentState stays as it was.
                if (!pageResources.ContainsKey(CurrentKey))
                    return;
                if (FontCache.ContainsKey(CurrentKey))
                {
                    currentState = FontCache[CurrentKey];
                    return;
                }
                PdfFontDecoder pageDecoder = pageResources[CurrentKey] as PdfFontDecoder;
                currentState = new FontLoader2(this, (IEnabledState)pageDecoder.Resources());
                currentState.LoadDescriptor();
                FontCache.Add(CurrentKey, currentState);
                return;
            }
        }

        /// <summary>
        /// Gives the same result as passing false: no blank lines are added for vertical gaps.
        /// </summary>
        public string ExtractText()
        {
            return ExtractText(false);
        }
		/// <summary>
		/// This method extracts all the text in the page.
		/// </summary>
		/// <param name="keepWhiteSpace">
		/// if it is true, blank lines are inserted for the vertical gaps between text rows.
		/// </param>
		/// <returns>The extracted text.</returns>
        public string ExtractText(bool keepWhiteSpace)
        {
            CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Clears the runs and buffers left from any earlier call, because the table is filled
            // again during DrawContents.
            TextRunTable.Clear();
            WordCache.Clear();
            TextBuffer = new StringBuilder();

            if (ContentItems == null)
                LoadPageLayers();
            if (ContentItems != null && ContentItems.Count > 0)
            {
                foreach (IEnabledState item in ContentItems)
                {
                    IEnabledState resolved = null;
                    // Indirect entries are resolved to their object before being wrapped as
                    // decoders in FormWidgets.
                    if (item is IndirectObjectEntry)
                        resolved = (item as IndirectObjectEntry).GetOrCreateObject();
                    PdfObjectDictionary dictionary = resolved as PdfObjectDictionary;
                    FormWidgets.Add(new PdfFontDecoder((IEnabledState)dictionary));
                }
            }

            using (MemoryStream layerStream = new MemoryStream())
            {
                // All layers are written into one buffer, so the parser sees the whole page as a
                // single content stream.
                PageLayers.WriteContents(layerStream);
                layerStream.Position = 0L;
                ContentStreamParser parser = new ContentStreamParser(layerStream.ToArray());
                ContentData = parser.ParseOperations();
            }
            pageResources = PageResourceBuilder.GetInstance().CollectResources(this);

            Image pageImage = null;
            // For pages rotated by 90 degrees, DrawContents gets a Graphics rotated 90 degrees,
            // drawn on a metafile sized to the page. The Graphics and the image are disposed right
            // after drawing.
            if (Rotation == PdfPageRotateAngle.RotateAngle90)
            {
                MemoryStream imageStream = new MemoryStream();
                pageImage = RenderToImage(imageStream, (int)Size.Width, (int)Size.Height);
                PageGraphics2 = System.Drawing.Graphics.FromImage(pageImage);
                PageGraphics2.PageUnit = GraphicsUnit.Point;
                PageGraphics2.TranslateTransform(0f, 0f);
                PageGraphics2.RotateTransform(90f);
            }
            DrawContents(ContentData, pageResources, false);
            if (PageGraphics2 != null)
            {
                PageGraphics2.Dispose();
                PageGraphics2 = null;
            }
            if (pageImage != null)
            {
                pageImage.Dispose();
                pageImage = null;
            }

            // With no runs, the method returns accumulatedText as it stands; the field is not
            // reset here.
            if (TextRunTable.Count <= 0)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                return accumulatedText;
            }

            List<string> keys = new List<string>();
            foreach (string key in TextRunTable.Keys)
                keys.Add(key);
            // The merge below compares each key against the base row moving forward through the
            // list, so it depends on this ordering by leading number.
            keys.Sort(new Comparison<string>(PdfPageBase.CompareLeadingNumbers));

            // merge runs whose rows lie close to the row they follow
            int baseRow = Convert.ToInt32(keys[0].Split(new char[] { separator })[0].Trim());
            // The base row moves only when a row is at least 6 units below it. For example, rows
            // 100, 103, 105 and 108 become 100, 100, 100 and 108, because each row is measured
            // against the base and not against its neighbour.
            for (int index = 1; index < keys.Count; index++)
            {
                string[] position = keys[index].Split(new char[] { separator });
                int row = Convert.ToInt32(position[0].Trim());
                if (row - baseRow >= 6)
                {
                    baseRow = row;
                    continue;
                }
                LabelInfo moved = (LabelInfo)TextRunTable[keys[index]];
                string label = moved.Label;
                double weight = moved.Weight;
                TextRunTable.Remove(keys[index]);
                // The list entry is rewritten along with the table key, so the grouping step sees
                // the merged row. If a run already sits at the merged key, the labels are joined
                // and the weights added.
                keys[index] = baseRow + separator.ToString() + position[1];
                if (TextRunTable.ContainsKey(keys[index]))
                {
                    LabelInfo target = (LabelInfo)TextRunTable[keys[index]];
                    target.Label = string.Concat(target.Label, label);
                    target.Weight = target.Weight + weight;
                    TextRunTable[keys[index]] = target;
                }
                else
                {
                    LabelInfo entry = default(LabelInfo);
                    entry.Weight = weight;
                    entry.Label = label;
                    TextRunTable.Add(keys[index], entry);
                }
            }

            // Builds one comma-joined string of keys for each row. Because the keys are sorted and
            // merged rows are adjacent, equal row strings come in one contiguous block.
            List<string> rows = new List<string>();
            string currentRow = keys[0].Split(new char[] { separator })[0];
            string rowKeys = string.Empty;
            for (int index = 0; index < keys.Count; index++)
            {
                if (currentRow != keys[index].Split(new char[] { separator })[0])
                {
                    rows.Add(rowKeys.TrimEnd(new char[] { ',' }));
                    rowKeys = string.Empty;
                }
                rowKeys = string.Concat(rowKeys, keys[index], ",");
                currentRow = keys[index].Split(new char[] { separator })[0];
            }
            if (!string.IsNullOrEmpty(rowKeys))
            {
                rows.Add(rowKeys.TrimEnd(new char[] { ',' }));
                rowKeys = string.Empty;
            }

            float lineHeight = 12f;
            float currentTop = 0f;
            float previousTop = 0f;
            string padding = string.Empty;
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                string[] items = rows[rowIndex].Split(new char[] { ',' });
                if (items.Length > 1)
                {
                    // Exchange sort of the row's keys by ascending column.
                    for (int i = 0; i < items.Length - 1; i++)
                    {
                        for (int j = i + 1; j < items.Length; j++)
                        {
                            if (Convert.ToDouble(items[j].Split(new char[] { separator })[1]) < Convert.ToDouble(items[i].Split(new char[] { separator })[1]))
                            {
                                string swap = items[i];
                                items[i] = items[j];
                                items[j] = swap;
                            }
                        }
                    }
                }

                string[] previous = items[0].Split(new char[] { separator });
                previousTop = currentTop;
                currentTop = Convert.ToInt32(previous[0]);
                if (rowIndex > 0 && keepWhiteSpace)
                {
                    // For example, a gap of 40 units with a line height of 12 gives floor(3.33) =
                    // 3 blank lines.
                    int blankLines = (int)Math.Floor((double)((currentTop - previousTop) / lineHeight));
                    for (int i = 0; i < blankLines; i++)
                        TextBuffer.Append(System.Environment.NewLine);
                }

                StringBuilder line = new StringBuilder();
                // The first run is indented by ceil(column / 3.99) spaces; a column of 10 gives 3
                // spaces.
                int leadingSpaces = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(previous[1]) / 3.99));
                for (int i = 0; i < leadingSpaces; i++)
                    padding += " ";
                LabelInfo first = (LabelInfo)TextRunTable[items[0]];
                string lineStart = System.Environment.NewLine + padding;
                line.Append(string.Concat(lineStart, first.Label));
                padding = string.Empty;

                for (int i = 1; i < items.Length; i++)
                {
                    string[] next = items[i].Split(new char[] { separator });
                    // The gap is the distance between the two columns minus the previous run's
                    // weight, so the weight is used as the run's width. For example, columns 50
                    // and 82 with a weight of 20 give round(12 / 3.99) = 3 spaces; a negative gap
                    // adds none.
                    double gap = Convert.ToDouble(next[1]) - Convert.ToDouble(previous[1]) - ((LabelInfo)TextRunTable[items[i - 1]]).Weight;
                    int gapSpaces = Convert.ToInt32(Math.Round(gap / 3.99, 0));
                    for (int k = 0; k < gapSpaces; k++)
                        padding += " ";
                    line.Append(string.Concat(padding, ((LabelInfo)TextRunTable[items[i]]).Label));
                    padding = string.Empty;
                    previous = next;
                }

                padding = string.Empty;
                string lineText = NormalizeText(line.ToString());
                TextBuffer.Append(lineText);
            }

            accumulatedText = StripDelimiters(TextBuffer.ToString());
            System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;

            return accumulatedText;
        }

        /// <summary>
        /// Records a new EMF+ dual metafile of width by height pixels into the stream, using the
        /// device context of a 96 dpi bitmap. The bitmap and its Graphics are disposed, and the
        /// caller owns the returned metafile.
        /// </summary>
        private Image RenderToImage(Stream pageContent, int width, int height)
        {
            Image image;
            using (Bitmap converBmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
            {
                converBmp.SetResolution(96, 96);
                using (System.Drawing.Graphics iG = System.Drawing.Graphics.FromImage(converBmp))
                {
                    IntPtr iHdc = iG.GetHdc();
                    RectangleF iFramRectF = new RectangleF(0, 0, width, height);
                    image = new Metafile(pageContent, iHdc, iFramRectF, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                    iG.ReleaseHdc(iHdc);
                }
            }
            return image;
        }
	}
}

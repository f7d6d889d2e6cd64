/*
 * Searches a page's text for a pattern and can list all extracted text entries with their
 * positions. The plain search cleans the pattern, resets the per-search buffers, parses the page
 * layers again into content and hands off to FindText2 under the invariant culture. The whole-word
 * search runs the plain search, then filters its finds by the words found on each line; the
 * three-argument overload first stores the ignoreCase field that this filter reads. FindAllText
 * extracts text into charMap, whose keys hold "y|x" coordinates, and orders those entries into
 * lines with GroupTextLines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Globalization;
using System.IO;
using LanvoDex.General.Find;
namespace LanvoDex
{
    public abstract partial class PdfPageBase : IPageNumberHost
    {
        #region

        public PdfTextFindCollection FindText(string searchPatternText, bool isSearchWholeWord)
        {
            // The isTransparent flag stays set while the plain search below runs, and it is
            // cleared before either return in this branch.
            isTransparent = isSearchWholeWord;

            if (isTransparent)
            {
                PdfTextFindCollection coll1 = new PdfTextFindCollection();

                PdfTextFindCollection coll2 = this.FindText(searchPatternText);
                if (coll2 == null)
                {
                    isTransparent = false;
                    return null;
                }

                // Maps a line's Y to the words on that line that contain the pattern. When two
                // finds share a Y, Add throws and the empty catch drops the later list, so that
                // line keeps only the words from its first find.
                Dictionary<float, List<string>> dic = new Dictionary<float, List<string>>();

                for (int i = 0; i < coll2.Finds.Length; ++i)
                {
                    string text = coll2.Finds[i].OuterText;

                    // Both the no-break space and the ordinary space separate words.
                    string[] textArray = text.Split(new char[] { '\u00A0', ' ' });

                    List<string> lst = new List<string>();

                    foreach (string str in textArray)
                    {
                        // Any word that equals the pattern also contains it, so every word
                        // containing the pattern is kept as a candidate, such as "foobar" for
                        // "foo".
                        if (string.Equals(str, searchPatternText, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)
                            || str.IndexOf(searchPatternText, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0)
                        {
                            lst.Add(str);
                        }
                    }

                    try
                    {
                        dic.Add(coll2.Finds[i].Position.Y, lst);
                    }
                    catch
                    {}
                }

                for (int i = 0; i < coll2.Finds.Length; ++i)
                {
                    PdfTextFind find = coll2.Finds[i];
                    float y = find.Position.Y;

                    // Finds on one line consume the line's word list in order, and a find is kept
                    // only when its word equals the pattern (ignoring case when ignoreCase is set). For example, "foo foobar foo"
                    // gives [foo, foobar, foo], so three finds for "foo" keep the first and third.
                    List<string> lst = dic[y];
                    if (lst.Count > 0)
                    {
                        if (string.Equals(lst[0], searchPatternText, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                        {
                            coll1.Add(find);
                        }
                        // The word is removed whether or not it matched, so the next find on the
                        // same Y is checked against the next word.
                        lst.RemoveAt(0);
                        dic[y] = lst;
                    }
                }

                isTransparent = false;
                return coll1;
            }

            // With whole-word search off, the result is the same as the plain search.
            return FindText(searchPatternText);
        }

        public PdfTextFindCollection FindText(string searchPatternText)
        {
            // Escapes are replaced before the blank check, so a pattern made only of whitespace
            // returns null before any parsing.
            searchPatternText = FontNameUtility.ReplaceEscapeCharactors(searchPatternText);

            if (string.IsNullOrEmpty(searchPatternText.Trim()))
                return null;

            if (findResults != null)
            {
                findResults.Clear();
            }

            pageLabel = searchPatternText;

            // Fresh buffers keep glyph data from an earlier search out of this one.
            InitializeCollections();

            pageResources3 = ResourceManager.GetInstance().BuildPageResources(this);

            // The page's layers are saved to memory and parsed again on every call, so contents
            // matches the current layers before FindText2 runs.
            MemoryStream m = new MemoryStream();
            try
            {
                PageLayers.Save(m);
                m.Position = 0L;
                this.contents = new ContentParser((m.ToArray())).Parse();
            }
            finally
            {
                if (m != null)
                    m.Dispose();
            }

            return ExecuteCommandFindText(searchPatternText);
        }

        public PdfTextFindCollection FindText(string searchPatternText, bool isSearchWholeWord, bool ignoreCase)
        {
            // The field is not reset afterwards, so later calls to the two-argument overload keep
            // this case setting.
            this.ignoreCase = ignoreCase;
            return this.FindText(searchPatternText, isSearchWholeWord);
        }

        public PdfTextFindCollection FindAllText()
        {
            ExtractText(true);

            CultureInfo cur = Thread.CurrentThread.CurrentCulture;
            // The invariant culture makes float.Parse read the '.' in charMap keys the same way
            // under any user culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            PdfTextFindCollection coll = new PdfTextFindCollection();
            // The rectangle spans the whole page, so only entries lying outside the page are
            // dropped.
            List<List<String>> lst = GroupTextLines(charMap, new RectangleF(0, 0, ActualSize.Width, ActualSize.Height));
            foreach (List<String> tline in lst)
            {
                foreach (String str in tline)
                {
                    PdfTextFind a = new PdfTextFind();
                    a.SearchPage = this;
                    a.SearchText = ((CachedTextInfo)charMap[str]).Text;
                    a.MatchText = ((CachedTextInfo)charMap[str]).Text;
                    a.Size = ((CachedTextInfo)charMap[str]).FontSize;
                    a.Bounds = ((CachedTextInfo)charMap[str]).Position;
                    // Keys are "y|x", so part 1 becomes X and part 0 becomes Y.
                    a.Position = new PointF(float.Parse(str.Split('|')[1]), float.Parse(str.Split('|')[0]));
                    coll.Add(a);
                }
            }
            Thread.CurrentThread.CurrentCulture = cur;
            return coll;
        }

        private List<List<string>> GroupTextLines(Hashtable txtPosInfo, RectangleF rc)
        {
            List<string> ylist = new List<string>();
            string[] springs = null;
            float[] pos = null;
            double width = 0;
            float height = 0;
            foreach (object txtpos in txtPosInfo.Keys)
            {
                string tstr = (string)txtpos;
                springs = tstr.Split('|');
                pos = new float[] { float.Parse(springs[0]), float.Parse(springs[1]) };
                width = ((CachedTextInfo)txtPosInfo[tstr]).FontWidth;
                height = ((CachedTextInfo)txtPosInfo[tstr]).FontSize.Height;
                // An entry is kept when its span from x to x + width overlaps the rectangle
                // horizontally, y exceeds rc.Y, and y minus 80% of the font height is below rc.Y +
                // rc.Height. For example, y = 100 and height = 10 give an estimated top of 92.
                if (pos[1] + width > rc.X && pos[1] < rc.X + rc.Width && pos[0] > rc.Y && pos[0] - height * 0.8f < rc.Y + rc.Height)
                {
                    ylist.Add(tstr);
                }
            }

            ylist.Sort(ComparePagesByIndex);
            List<List<string>> tmplist = new List<List<string>>();
            // An empty selection returns an empty list.
            if (ylist.Count != 0)
            {
                List<string> p = new List<string>();
                tmplist.Add(p);
                string prev = ylist[0];
                p.Add(prev);
                // A new line starts when an entry's Y differs from the previous entry's Y by more
                // than 1. For example, Y values 100.0, 100.6 and 102.0 in sorted order give
                // [100.0, 100.6] and [102.0]. Because each entry is compared with its neighbour
                // and not with the line's first entry, small steps can chain into one line.
                for (int i = 1; i < ylist.Count; i++)
                {
                    float tmp = float.Parse(prev.Split('|')[0]);
                    if (Math.Abs(tmp - float.Parse(ylist[i].Split('|')[0])) > 1f)
                    {
                        p = new List<string>();
                        tmplist.Add(p);
                    }
                    p.Add(ylist[i]);
                    prev = ylist[i];
                }
            }

            foreach (List<string> tline in tmplist)
            {
                // Entries are reordered within each line only after grouping, so the line breaks
                // depend only on the first sort.
                tline.Sort(CompareByWeight);
            }
            return tmplist;
        }

        private void InitializeCollections()
        {
            lineTexts = new List<string>();

            glyphWidths = new List<float>();
            glyphHeights = new List<float>();
            glyphXs = new List<float>();
            fontSizes = new List<float>();
            glyphSpacings = new List<float>();
            glyphYs = new List<float>();
            glyphAscents = new List<float>();
            glyphFlags = new List<bool>();

            fontCache2 = new List<Font>();

            graphicStates = new List<TextOperandParser>();

            origin = PointF.Empty;
        }


        public PdfTextFindCollection ExecuteCommandFindText(string searchPatternText)
        {
            // The search runs with no content reader and no element list.
            return FindTextInvariant(searchPatternText, null, null);
        }

        internal PdfTextFindCollection FindTextInvariant(string searchPatternText, PageContentReader contentReader, RecordList elementList)
        {
            CultureInfo cur = Thread.CurrentThread.CurrentCulture;
            // The culture is swapped for the whole search, and the finally block restores it even
            // if FindText2 throws.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                return this.FindText2(searchPatternText, contentReader, elementList);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cur;
            }
        }

        #endregion
    }
}

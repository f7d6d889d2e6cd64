using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LanvoDex.General.Find;

namespace LanvoDex
{
    /// <summary>
    /// Represents a PDF-page object.
    /// </summary>
    public abstract partial class PdfPageBase : IProvider2
    {
        #region Public method

        /// <summary>
        /// Find all specified text on this page.
        /// </summary>
        /// <param name="searchPatternText">text to be searched.</param>
        /// <param name="isSearchWholeWord">search whole word.</param>
        /// <returns>return a scollection object which containes all found text.</returns>
        public PdfTextFindCollection FindText(string searchPatternText,bool isSearchWholeWord)
        {
            // Without whole-word matching, the plain substring results are returned unchanged.
            if (!isSearchWholeWord)
            {
                return FindText(searchPatternText);
            }

            LanvoDex.General.Find.PdfTextFindCollection results = new LanvoDex.General.Find.PdfTextFindCollection();
            LanvoDex.General.Find.PdfTextFindCollection texts = FindText(searchPatternText);
            if (texts == null)
            {
                return null;
            }
            Dictionary<float, List<string>> dic = new Dictionary<float, List<string>>();
            for (int i = 0; i < texts.Finds.Length; i++)
            {
                // Words are split on both the non-breaking space and the plain space, so words
                // separated by either one are compared.
                var tmps = texts.Finds[i].LineText.Split(new char[] { '\u00A0',' '});

                List<string> txts1 = new List<string>();
                foreach (var text in tmps)
                {
                    var equal_text = text;
                    // Words that contain the pattern are kept as candidates, so each substring
                    // find on the line has its own word to check against.
                    if (equal_text == searchPatternText || equal_text.Contains(searchPatternText))
                    {
                        txts1.Add(equal_text);
                    }
                }
                try
                {
                    var p1 = texts.Finds[i].Position;
                    // Candidates are grouped by the find's Y position, so finds on the same line
                    // share one list. A later find on the same Y keeps the first find's list.
                    dic.Add(p1.Y, txts1);
                }
                catch { }
            }

            for (int i = 0; i < texts.Finds.Length; i++)
            {
                PdfTextFind find = texts.Finds[i];
                var p = find.Position;
                var y = p.Y;
                // Each find on a line takes the next candidate word of that line in order, and it
                // is kept only when that word equals the pattern exactly. For the pattern "cat" on
                // the line "cat category cat", the finds are kept, dropped and kept.
                var txts = dic[y];

                if (txts.Count > 0)
                {
                    if (txts[0] == searchPatternText)
                    {
                        results.Add(find);
                    }
                    txts.RemoveAt(0);
                    dic[y] = txts;
                }
            }
            return results;
        }
        /// <summary>
        /// Find all specified text on this page.
        /// </summary>
        /// <param name="searchPatternText">text to be searched.</param>
        /// <returns>return a scollection object which containes all found text.</returns>
        public PdfTextFindCollection FindText(string searchPatternText)
        {
            searchPatternText = PathHelper.NormalizeDelimiters(searchPatternText);
            // A pattern that is empty or only whitespace after normalizing gives null rather than
            // an empty collection.
            if (string.IsNullOrEmpty(searchPatternText.Trim()))
            {
                return null;
            }
            // Results from an earlier search on this page are cleared first.
            if (findResults != null)
            {
                findResults.Clear();
            }
            currentFontName = searchPatternText;
            // The text state is reset so that fragments and positions from an earlier search do
            // not mix into this one.
            ResetTextState();
            pageResources = PageResourceBuilder.GetInstance().CollectResources(this);
            using (MemoryStream stream = new MemoryStream())
            {
                this.PageLayers.WriteContents(stream);

                // The stream is rewound before parsing, so the parser gets all of the page's drawn
                // content.
                stream.Position = 0;
                ContentData = new ContentStreamParser(stream.ToArray()).ParseOperations();
            }
            Dictionary<string, ArrayList> LineText = new Dictionary<string, ArrayList>();
            _ = ExecuteCommandFindText(searchPatternText, out LineText).Finds;
            return ExecuteCommandFindText(searchPatternText, out LineText);
        }

        private void ResetTextState()
        {
            fragmentTexts = new List<string>();
            dashPattern = new List<float>();
            topPositions = new List<float>();
            widths = new List<float>();
            lineSpacings = new List<float>();
            angles = new List<float>();
            heights = new List<float>();
            baselines = new List<float>();
            flags2 = new List<bool>();
            fonts = new List<System.Drawing.Font>();
            stateHistory = new List<FontLoader2>();
            anchorPoint = System.Drawing.PointF.Empty;
        }

        /// <summary>
        /// Find all specified text on this page.
        /// </summary>
        /// <param name="searchPatternText">text to be searched.</param>
        /// <param name="LineText">the line of text</param>
        /// <returns>return a scollection object which containes all found text.</returns>
        public PdfTextFindCollection ExecuteCommandFindText(string searchPatternText,out Dictionary<string, ArrayList> LineText) 
        {
            LineText = new Dictionary<string, ArrayList>();
            return FindTextWithCulture(searchPatternText, null, null, out LineText);
        }

        /// <summary>
        /// Searches the text using the invariant culture and restores the previous culture afterwards.
        /// </summary>
        /// <param name="searchPatternText">patten text</param>
        /// <param name="resourceNode">the resources to use during the search.</param>
        /// <param name="operations">the content operations to search.</param>
        /// <param name="LineText">the line of text</param>
        internal PdfTextFindCollection FindTextWithCulture(string searchPatternText, ResourceNode resourceNode, OperatorCollection operations, out Dictionary<string, ArrayList> LineText) 
        {
            System.Globalization.CultureInfo orgCul = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under the invariant culture, numbers in the content parse the same on every machine.
            // The caller's culture is put back afterwards.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            LineText = new Dictionary<string, ArrayList>();
            try
            {
                return ExtractTextFinds(searchPatternText, resourceNode, operations, out LineText);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = orgCul;
            }
        }
        #endregion        
    }
}

// Find text of 056's viewer (DocDocumentViewer), held by no folder, written from its callers, the three search bars
// (FindStringPanel: FindChar, m_searchStringStruct, SetFindCharPosition, RemoveFindCharPositionControl; SearchPanel:
// SearchStringList, CurrSearchPosition, Search, OpenView, ForbiddenRestore; PanelControl: the same with
// DpViewerSetCurrentPage and ClearSearch; all three: FoundCharEvent), after its WPF sibling 057 (FindChar, FindCharInText,
// ArrangePageRegion, ClearHighlights). The bars name one member three ways; each name forwards to one body. The text and
// its bounds (points) come from WelriTec's laid-out pages: PrescanDocument raises one PageDataSet per page while it renders
// and empties the pages' blocks when it ends, so the walk runs in the page handler. A match's bounds are its block's bounds
// cut by character count (as 057). The second argument is the case-sensitive option, as FindStringPanel and PanelControl
// pass it; the result keeps it in IgnoreCase, the field the bars compare it with.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelriTec;
using WelriTec.Documents;

namespace Spire.DorveLioer.Forms
{
    public partial class DocDocumentViewer
    {
        internal static SearchStringStruct m_searchStringStruct;
        private int currSearchPosition = -1;
        private string findText;
        private bool findCaseSensitive;
        private int currentSearchPage;

        /// <summary>Raised for each match FindChar finds.</summary>
        internal event FoundCharEventHandler FoundCharEvent;

        internal SearchStringStruct SearchStringList
        {
            get { return m_searchStringStruct; }
            set { m_searchStringStruct = value; }
        }

        /// <summary>The index of the match Search shows (-1: none yet).</summary>
        internal int CurrSearchPosition
        {
            get { return currSearchPosition; }
            set { currSearchPosition = value; }
        }

        /// <summary>
        /// Finds every match of the text in the document (page and bounds); a repeat of the last text and option returns
        /// the last result.
        /// </summary>
        public SearchStringStruct FindChar(string findStr, bool caseSensitive)
        {
            if (findStr.Trim().Length <= 0)
                throw new ArgumentNullException("findStr");
            if (m_searchStringStruct.FindChar != findStr || m_searchStringStruct.IgnoreCase != caseSensitive)
            {
                m_searchStringStruct.StringPosition = new List<StringPosition>();
                findText = findStr;
                findCaseSensitive = caseSensitive;
                if (loadedDocument != null)
                    loadedDocument.PrescanDocument(ImageType.Metafile, false);
                m_searchStringStruct.FindChar = findStr;
                m_searchStringStruct.IgnoreCase = caseSensitive;
            }
            return m_searchStringStruct;
        }

        /// <summary>
        /// A new text or option finds anew (the bars' FoundCharEvent handlers show the first match); the same one shows
        /// the next match, after the last the first.
        /// </summary>
        internal void Search(string findStr, bool caseSensitive)
        {
            if (m_searchStringStruct.FindChar != findStr || m_searchStringStruct.IgnoreCase != caseSensitive)
            {
                currSearchPosition = -1;
                FindChar(findStr, caseSensitive);
            }
            else if (m_searchStringStruct.StringPosition.Count > 0)
            {
                currSearchPosition = (currSearchPosition + 1) % m_searchStringStruct.StringPosition.Count;
                StringPosition position = m_searchStringStruct.StringPosition[currSearchPosition];
                SetFindCharPosition(position.PageNum, position.Bounds);
            }
        }

        /// <summary>Marks the match (1-based page, bounds in points) and scrolls to it.</summary>
        internal void SetFindCharPosition(int pageNum, RectangleF bounds)
        {
            pagesView.SetFindStringOffset(pageNum, bounds);
        }

        internal void OpenView(int pageNum, RectangleF bounds)
        {
            SetFindCharPosition(pageNum, bounds);
        }

        internal void DpViewerSetCurrentPage(int pageNum, RectangleF bounds)
        {
            SetFindCharPosition(pageNum, bounds);
        }

        /// <summary>Removes the match mark.</summary>
        internal void RemoveFindCharPositionControl()
        {
            Control[] marks = pagesView == null ? new Control[0] : pagesView.Controls.Find("lblFindPos", true);
            if (marks.Length > 0)
                pagesView.Controls.Remove(marks[0]);
        }

        internal void ForbiddenRestore()
        {
            RemoveFindCharPositionControl();
        }

        internal void ClearSearch()
        {
            RemoveFindCharPositionControl();
        }

        private void OnPageGenerated(object sender, PageDataSet e)
        {
            currentSearchPage = e.GetLoadedPageNumber() + 1;
            foreach (RenderedElement element in e.GetLoadedPages()[e.GetLoadedPageNumber()].GetContentElements())
            {
                if (!(element.GetData() is HeaderFooter))
                    FindCharInElements(element.GetChildElements());
            }
        }

        private void FindCharInElements(List<RenderedElement> elements)
        {
            foreach (RenderedElement element in elements)
            {
                FindCharInText(element.GetBounds(), element.GetText());
                FindCharInElements(element.GetChildElements());
            }
        }

        private void FindCharInText(RectangleF bounds, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            StringComparison comparison = findCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            float sizeX = bounds.Width / text.Length;
            for (int index = text.IndexOf(findText, comparison); index >= 0; index = text.IndexOf(findText, index + findText.Length, comparison))
            {
                StringPosition position = new StringPosition();
                position.PageNum = currentSearchPage;
                position.Bounds = new RectangleF(bounds.X + sizeX * index, bounds.Y, sizeX * findText.Length, bounds.Height);
                m_searchStringStruct.StringPosition.Add(position);
                if (FoundCharEvent != null)
                    FoundCharEvent(this, EventArgs.Empty);
            }
        }
    }
}

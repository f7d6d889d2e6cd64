// Written from its callers: a cell hyperlink of a sheet and the sheet's hyperlink list (the xlsx sheet writer
// WorksheetXmlWriter5.WriteHyperLinks, the xlsx reader, XlsRange.Hyperlinks, the factories' CreateHyperLink and the
// exporters through IHyperLinks/IHyperLink), and the public HyperLink the factories make over each.
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsHyperLink : XlsObject, IHyperLink
    {
        internal XlsHyperLink(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal XlsHyperLink(IApplicationContext application, object parent, IXLSRange range)
            : this(application, parent)
        {
            Range = range;
        }

        // The cells the link is on.
        public IXLSRange Range { get; set; }

        public HyperLinkType Type { get; set; }

        // The target: a URL, a file or UNC path, or a place in this workbook (Type Workbook).
        public string Address { get; set; }

        // The place inside the target (the location attribute of an external link).
        public string SubAddress { get; set; }

        public string ScreenTip { get; set; }

        public string TextToDisplay { get; set; }
    }
}

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsHyperLinksCollection : XlsObject, IHyperLinks
    {
        private readonly List<IHyperLink> links = new List<IHyperLink>();

        internal XlsHyperLinksCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public int Count
        {
            get { return links.Count; }
        }

        public IHyperLink this[int index]
        {
            get { return links[index]; }
        }

        internal void Add(IHyperLink link)
        {
            links.Add(link);
        }

        internal void Remove(IHyperLink link)
        {
            links.Remove(link);
        }

        // The links on cells of the range given (a link over several cells belongs to each of them).
        internal IHyperLinks GetRangeHyperlinks(IXLSRange range)
        {
            XlsHyperLinksCollection result = new XlsHyperLinksCollection(AppImplementation, Parent);
            foreach (IHyperLink link in links)
            {
                IXLSRange cells = ((XlsHyperLink)link).Range;
                if (cells != null && cells.Row <= range.LastRow && range.Row <= cells.LastRow
                    && cells.Column <= range.LastColumn && range.Column <= cells.LastColumn)
                    result.Add(link);
            }
            return result;
        }
    }
}

namespace MellaRio
{
    public class HyperLink : XlsHyperLink
    {
        internal HyperLink(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal HyperLink(IApplicationContext application, object parent, IXLSRange range)
            : base(application, parent, range)
        {
        }
    }
}

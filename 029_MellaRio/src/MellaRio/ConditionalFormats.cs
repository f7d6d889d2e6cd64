// Written from its callers: the public conditional formats of a range (IXLSRange.ConditionalFormats,
// made by AppHost.Create(ICombinedRange) for XlsRange.ConditionalFormats, read by FormatResolver.ApplyFormats.ApplyFormats and
// SheetConditionalFormats/ConditionalFormatsCollection.AddCondition). It stands over the sheet's conditionalFormatting
// entry whose areas hold the range's rectangles (XlsWorksheetConditionalFormats.Find, as XlsRange.HasConditionFormats);
// AddCondition makes that entry over the range's rectangles when the sheet has none yet.
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio
{
    public class ConditionalFormats : XlsObject, IConditionalFormats, IEnumerable
    {
        private readonly ICombinedRange m_range;

        internal ConditionalFormats(IApplicationContext application, ICombinedRange range)
            : base(application, range)
        {
            m_range = range;
        }

        // The sheet's conditional formats (the range's worksheet).
        private XlsWorksheetConditionalFormats SheetFormats
        {
            get { return ((XlsRange)(object)m_range).InnerWorksheet.ConditionalFormats; }
        }

        // The conditionalFormatting entry over the range's rectangles, null when the sheet has none.
        private XlsConditionalFormats FindFormats()
        {
            return SheetFormats.Find(m_range.GetRectangles());
        }

        public int Count
        {
            get
            {
                XlsConditionalFormats formats = FindFormats();
                return formats == null ? 0 : formats.Count;
            }
        }

        // The rules are the public formats (FormatResolver.ApplyFormats casts them back to ConditionalFormatRule).
        public IConditionalFormat this[int index]
        {
            get
            {
                XlsConditionalFormats formats = FindFormats();
                if (formats == null)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                return (IConditionalFormat)(object)formats[index];
            }
        }

        // A new rule for the range: appended to the sheet's entry over the range's rectangles (made when missing).
        public IConditionalFormat AddCondition()
        {
            XlsConditionalFormats formats = FindFormats();
            if (formats == null)
            {
                formats = new XlsConditionalFormats(AppImplementation, SheetFormats);
                foreach (Rectangle rect in m_range.GetRectangles())
                {
                    formats.AddRectangle(rect);
                }
                formats = SheetFormats.Add(formats);
            }
            return (IConditionalFormat)(object)formats.AddCondition();
        }

        public IEnumerator GetEnumerator()
        {
            XlsConditionalFormats formats = FindFormats();
            return formats == null ? new ArrayList().GetEnumerator() : ((IEnumerable)formats).GetEnumerator();
        }
    }
}

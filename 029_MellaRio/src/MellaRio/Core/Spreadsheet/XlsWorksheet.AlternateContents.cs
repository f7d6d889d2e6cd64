// Written from its callers (WorksheetXmlWriter5.7/.WriteShape): the parts of the sheet's drawing kept as read - the
// mc:AlternateContent choice/fallback parts, two streams per anchor, written back around the anchor's shapes, and
// the drawing's kept streams (when there are any, every shape goes through the kept-stream writer); null when none.
using System.Collections.Generic;
using System.IO;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        internal List<Stream> AlternateContents { get; set; }

        internal List<Stream> DrawingStreams { get; set; }
    }
}

// The section list under the name the cross table reads it by (062 PdfDocumentWriter2: Sections.InnerList).
using System.Collections.Generic;

namespace LanvoDex
{
    public partial class PdfSectionCollection
    {
        internal List<PdfSection> InnerList
        {
            get { return __sections; }
        }
    }
}

/*
 * Defines a style font that adds nothing to XlsFont; each constructor passes its arguments
 * unchanged to the matching base constructor.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio
{
    public class XlsFontStyle : XlsFont
    {
        internal XlsFontStyle(ExcelObjectFactory application, object parent)
            : base(application, parent)
        {
        }

        internal XlsFontStyle(ExcelObjectFactory application, object parent, FontFormat fontFormat)
            : base(application, parent, fontFormat)
        {
        }

        /// <summary>
        /// The only public constructor, so outside code can build one from an existing IFont.
        /// </summary>
        public XlsFontStyle(IFont basedOn)
            : base(basedOn)
        {
        }
    }
}

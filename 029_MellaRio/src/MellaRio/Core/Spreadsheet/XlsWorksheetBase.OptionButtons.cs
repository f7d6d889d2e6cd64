// Written from its callers (RadioButtonShapeParser, SheetShapeCollection, ShapeCollection.2, XlsShape's
// group writer, XlsWorksheet.RadioButtons): the sheet's option buttons, made when first asked for.
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public abstract partial class XlsWorksheetBase
    {
        private OptionButtonCollection m_optionButtons;

        internal OptionButtonCollection TypedOptionButtons
        {
            get
            {
                if (m_optionButtons == null)
                    m_optionButtons = new OptionButtonCollection(AppImplementation, this);
                return m_optionButtons;
            }
        }
    }
}

// Written from its callers (XlsWorksheet.CheckBoxes, which hands out the sheet's check boxes; the out
// .xls shape factories WorksheetShapeFactory/ShapeCollection.2 and the out VML reader CheckBoxShapeReader add each
// check box read to TypedCheckBoxes): the sheet's check boxes, made when first asked for, as TypedOleObjects and
// TypedOptionButtons are.
using System;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        internal MellaRio.Core.Spreadsheet.Collections.CheckBoxCollection TypedCheckBoxes
        {
            get
            {
                if (m_checkBoxes == null)
                    m_checkBoxes = new MellaRio.Core.Spreadsheet.Collections.CheckBoxCollection(AppImplementation, this);
                return (MellaRio.Core.Spreadsheet.Collections.CheckBoxCollection)m_checkBoxes;
            }
        }
    }
}

namespace MellaRio.Core.Spreadsheet.Collections
{
    // The check boxes of a sheet, in the order they were read or added; the sheet hands it out as CheckBoxes.
    public class CheckBoxCollection : CollectionExtended<ICheckBox>, ICheckBoxes
    {
        internal CheckBoxCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public void AddCheckBox(ICheckBox checkBox)
        {
            if (checkBox == null)
                throw new ArgumentNullException("checkBox");

            Add(checkBox);
        }
    }
}

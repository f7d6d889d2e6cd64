/*
 * Supplies a worksheet's header and footer shapes as the shape set to work on, through the
 * IShapeGetter interface.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;


namespace MellaRio.Core.Spreadsheet
{
    public class HeaderImageGetter : Interfaces.IShapeGetter
    {
        
        #region PublicMethod
        public ShapeCollectionBase GetShapes(XlsWorksheetBase sheet)
        {
            return sheet.HeaderFooterShapes;
        }

        public Object Clone()
        {
            // Shallow copy; the class has no fields, so the copy carries no state.
            return this.MemberwiseClone();
        }
        #endregion
    }
}

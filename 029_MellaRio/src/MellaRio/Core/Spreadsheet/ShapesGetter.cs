/*
 * Returns the shape collection a worksheet already holds, throwing on a null sheet; the class has
 * no fields, so its memberwise clone is complete.
 */
using System;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet
{
    public class ShapesGetter : IShapeGetter
    {
        public ShapesGetter()
        { }

        #region IShapeGetter Members

        public Collections.ShapeCollectionBase GetShapes(XlsWorksheetBase sheet)
        {
            if (sheet == null)
                throw new ArgumentNullException("sheet");

            return sheet.InnerShapes;
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // With no fields to copy, this shallow clone is already fully independent.
            return this.MemberwiseClone();
        }
        #endregion
    }
}

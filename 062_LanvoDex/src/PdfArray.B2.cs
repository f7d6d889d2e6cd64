// The 015 copy of the PDF array, PdfArray2, is this class (same fields and members in the same order; joined in
// RenamedTypes.PdfCore.cs). Its member names that PdfArray lacks, forwarded to the member in the same place here.
using System.Collections.Generic;
using System.Drawing;

internal partial class PdfArray
{
    internal PdfObject akro(int index) { return this[index]; }
    internal PdfObject ItemAt(int index) { return this[index]; }
    internal List<PdfObject> GetItemList() { return list; }
    internal void Add(params PdfObject[] items) { AddRange(items); }
    public static PdfArray FromRectangle(RectangleF rectangle) { return FromRectangleF(rectangle); }
    public RectangleF ToRectangle() { return ToRectangleF(); }
    public void MarkModified() { MarkDirty(); }
}

// The DrawingML outline of the chart renderer (015 OutlineStyle2 implements it; 015 ShapeFactory.cs ThemeOutline is the theme outline). Held by
// no folder under this name or another (015 DmlOutlineFormat's IDmlCloneable and 062 DmlOutline's ICloneableFormat are the
// same role, held nowhere either); written from its callers: ElementScaler.CreatePen calls CreatePen(layout), OutlineStyle2.Clone
// returns it.
internal interface ActionValue
{
    PenSettings CreatePen(ChartElementLayout layout);

    ActionValue Clone();
}

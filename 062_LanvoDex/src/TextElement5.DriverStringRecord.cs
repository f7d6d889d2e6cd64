// Written from its callers (015 MetafileRecordBuilder.BuildDriverStringRecord; its copies 062 MetafileShapeBuilder, 015 RecordBuilder): the one-glyph text element of an EMF+ DrawDriverString record, made with the record's brush.
internal partial class TextElement5
{
    // The text colour is the brush's colour, black for a brush that is not solid (as the EMF+ text block 062 EmfPlusTextBlock takes it); no outline.
    public TextElement5(ScaledFont metrics, PsBrush brush, System.Drawing.PointF point, string value, float lineThickness)
        : this(metrics, (brush is SolidBrush2) ? ((SolidBrush2)brush).CreateDefault : ArgbColor.PredefinedColor008, ArgbColor.ArgbZero, point, value, lineThickness)
    {
    }
}

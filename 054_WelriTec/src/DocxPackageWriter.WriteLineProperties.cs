/*
 * Writes a picture as nested markup through the writer field. WritePicture2 first resolves the
 * picture's source id, then writes, in order: an optional block for pictures without a locked
 * aspect ratio, a shape carrying layout, wrap polygon, image adjustments, crop and chroma key,
 * then borders or line properties, text wrapping and, when present, an embedded OLE object. Within
 * WritePicture2, WriteLineProperties is called only for bordered pictures that are not inline.
 * Names come from ColumnCollection.b, and namespaces come from namespaceMap. The state it touches
 * is the writer, the counter behind NextSequenceCount and the hasBodyRefs flag.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class DocxPackageWriter : System.IDisposable {
    /// <summary>
    /// Callers get no result. All output goes to the writer, and an OLE picture also sets
    /// hasBodyRefs.
    /// </summary>
    private void WritePicture2(DocPicture picture) {
        // The id may be null, and a later check then skips writing it rather than writing an empty
        // value.
        string pictureId = this.ResolvePictureSource(picture, false, null);
        this.writer.vcr(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)]);
        // The two argument-less vcq calls at the end of this block match the two vcr calls inside
        // it. The method therefore has five vcr and five argument-less vcq calls when the aspect
        // ratio is unlocked, and three of each when it is locked.
        if (!picture.LockAspectRatio) {
            this.writer.vcr(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)]);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), WelriTec.Collections.ColumnCollection.b("", 15));
            this.writer.vcp(WelriTec.Collections.ColumnCollection.b("", 15), WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], WelriTec.Collections.ColumnCollection.b("", 15));
            this.writer.vcr(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)]);
            this.writer.vcp(WelriTec.Collections.ColumnCollection.b("", 15), WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], WelriTec.Collections.ColumnCollection.b("", 15));
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), WelriTec.Collections.ColumnCollection.b("", 15));
            this.writer.vcq();
            this.writer.vcq();
        }
        this.writer.vcr(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)]);
        // The id is built for every picture, so NextSequenceCount is called even when there is no
        // OLE object. The same string is written on the shape just below and passed to
        // WriteOleObject, which links the two.
        string shapeId = WelriTec.Collections.ColumnCollection.b("", 15) + this.NextSequenceCount().ToString();
        if (picture.EmbedOleObject != null)
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), shapeId);
        this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), WelriTec.Collections.ColumnCollection.b("", 15));
        // GetPictureLayout returns the whole layout as one string, which is written as a single
        // attribute value.
        string attributes = this.GetPictureLayout(picture);
        this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), attributes);
        // A null polygon and an empty array both skip the attribute, so FormatPolygon never sees
        // an empty array from here.
        if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0) {
            string polygon = this.FormatPolygon(picture.WrapPolygon);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), polygon);
        }
        // These two entries are written only when the flags are false, so a true flag produces
        // nothing.
        if (!picture.LayoutInCell)
            this.writer.vcq(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], WelriTec.Collections.ColumnCollection.b("", 15));
        if (!picture.AllowOverlap)
            this.writer.vcq(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], WelriTec.Collections.ColumnCollection.b("", 15));
        this.writer.vcr(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)]);
        // Only a non-null id from ResolvePictureSource is written. A null Title is skipped the
        // same way.
        if (pictureId != null)
            this.writer.vcq(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], pictureId);
        if (picture.Title != null)
            this.writer.vcq(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], picture.Title);
        // The values read by key are truncated to int by the cast. Whether they are written
        // depends on the Contrast and Brightness properties instead: contrast is skipped when it
        // equals UnitConverter.efd(1d), and brightness is skipped when it is exactly 0.
        int contrast = (int) picture.__nd4735e3a265e16eee03f5971(264);
        if (picture.Contrast != UnitConverter.efd(1d))
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), contrast.ToString() + WelriTec.Collections.ColumnCollection.b("", 15));
        int brightness = (int) picture.__nd4735e3a265e16eee03f5971(265);
        if (picture.Brightness != 0f)
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), brightness.ToString() + WelriTec.Collections.ColumnCollection.b("", 15));
        // A non-automatic Color and GrayScale emit the same attribute, so having both set still
        // writes it once.
        if (picture.Color != WelriTec.Documents.PictureColor.Automatic || picture.GrayScale)
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), WelriTec.Collections.ColumnCollection.b("", 15));
        // BlackAndWhite and BiLevel likewise share one attribute.
        if (picture.Color == WelriTec.Documents.PictureColor.BlackAndWhite || picture.BiLevel)
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 15), WelriTec.Collections.ColumnCollection.b("", 15));
        // Each non-zero crop is scaled by 65536 before the suffix is appended. For example, 0.25
        // becomes 16384 and -0.5 becomes -32768. Zero crops are omitted.
        if (picture.CropFromBottom != 0f) {
            float cropBottom = picture.CropFromBottom * 65536f;
            this.writer.vcq(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], cropBottom.ToString() + WelriTec.Collections.ColumnCollection.b("", 15));
        }
        if (picture.CropFromTop != 0f) {
            float cropTop = picture.CropFromTop * 65536f;
            this.writer.vcq(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], cropTop.ToString() + WelriTec.Collections.ColumnCollection.b("", 15));
        }
        if (picture.CropFromLeft != 0f) {
            float cropLeft = picture.CropFromLeft * 65536f;
            this.writer.vcq(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], cropLeft.ToString() + WelriTec.Collections.ColumnCollection.b("", 15));
        }
        if (picture.CropFromRight != 0f) {
            float cropRight = picture.CropFromRight * 65536f;
            this.writer.vcq(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], cropRight.ToString() + WelriTec.Collections.ColumnCollection.b("", 15));
        }
        // IsEmpty is true only for Color.Empty, so black or transparent chroma keys are still
        // written as a prefix plus ColorToHex.
        System.Drawing.Color chromaKey = picture.ChromaKey;
        if (!chromaKey.IsEmpty)
            this.writer.vcq(WelriTec.Collections.ColumnCollection.b("", 15), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 15)], WelriTec.Collections.ColumnCollection.b("", 15) + this.ColorToHex(picture.ChromaKey));
        this.writer.vcq();
        // Floating pictures get line properties from the shape-property store, while inline
        // pictures get their Borders collection written instead.
        if (picture.HasBorder) {
            if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
                this.WriteLineProperties(picture);
            else
                this.WriteBorders(picture.Borders);
        }
        // Wrapping is written for every picture, including inline ones, and receives both the
        // style and the type.
        this.WriteTextWrapping(picture.TextWrappingStyle, picture.TextWrappingType);
        this.writer.vcq();
        // The flag is set before WriteOleObject runs, so it stays true even if that call throws.
        if (picture.EmbedOleObject != null) {
            this.hasBodyRefs = true;
            this.WriteOleObject(picture.EmbedOleObject, shapeId);
        }
        this.writer.vcq();
    }

    /// <summary>
    /// Writes one element and adds an attribute for each shape-property key that is present, in a
    /// fixed order. If no key is present, the element is still opened and closed, with no
    /// attributes.
    /// </summary>
    private void WriteLineProperties(DocPicture shape) {
        // One object slot is reused for every key, and each read is unboxed to the type its
        // formatter expects.
        object value;
        this.writer.vcr(WelriTec.Collections.ColumnCollection.b("", 16), this.namespaceMap[WelriTec.Collections.ColumnCollection.b("", 16)]);
        // HasKey guards every read, so missing keys emit nothing. A stored value whose boxed type
        // differs from the cast target throws InvalidCastException.
        if (shape.ShapePr.HasKey(470)) {
            value = shape.__nd4735e3a265e16eee03f5971(470);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), ShapeEnumConverter.StrokeJoinStyleToName((WelriTec.StrokeJoinStyle) value));
        }
        if (shape.ShapePr.HasKey(462)) {
            value = shape.__nd4735e3a265e16eee03f5971(462);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), this.FormatLineDashing((WelriTec.LineDashing) value));
        }
        if (shape.ShapePr.HasKey(461)) {
            value = shape.__nd4735e3a265e16eee03f5971(461);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), this.FormatShapeLineStyle((WelriTec.Documents.ShapeLineStyle) value));
        }
        if (shape.ShapePr.HasKey(471)) {
            value = shape.__nd4735e3a265e16eee03f5971(471);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), this.FormatStrokeEndCap((WelriTec.StrokeEndCap) value));
        }
        // This key and the two after it form one arrow group in the order type, width, length. A
        // second group further down uses the same three converters on different keys.
        if (shape.ShapePr.HasKey(464)) {
            value = shape.__nd4735e3a265e16eee03f5971(464);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), ShapeEnumConverter.ArrowTypeToName((WelriTec.Fields.Shape.ArrowType) value));
        }
        if (shape.ShapePr.HasKey(466)) {
            value = shape.__nd4735e3a265e16eee03f5971(466);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), ShapeEnumConverter.StrokeArrowWidthToName((WelriTec.StrokeArrowWidth) value));
        }
        if (shape.ShapePr.HasKey(467)) {
            value = shape.__nd4735e3a265e16eee03f5971(467);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), ShapeEnumConverter.StrokeArrowLengthToName((WelriTec.StrokeArrowLength) value));
        }
        if (shape.ShapePr.HasKey(465)) {
            value = shape.__nd4735e3a265e16eee03f5971(465);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), ShapeEnumConverter.ArrowTypeToName((WelriTec.Fields.Shape.ArrowType) value));
        }
        if (shape.ShapePr.HasKey(468)) {
            value = shape.__nd4735e3a265e16eee03f5971(468);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), ShapeEnumConverter.StrokeArrowWidthToName((WelriTec.StrokeArrowWidth) value));
        }
        if (shape.ShapePr.HasKey(469)) {
            value = shape.__nd4735e3a265e16eee03f5971(469);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), ShapeEnumConverter.StrokeArrowLengthToName((WelriTec.StrokeArrowLength) value));
        }
        // This value is written through its own ToString with a suffix, with no conversion.
        if (shape.ShapePr.HasKey(449)) {
            value = shape.__nd4735e3a265e16eee03f5971(449);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), value.ToString() + WelriTec.Collections.ColumnCollection.b("", 16));
        }
        // This value must be stored as a System.Drawing.Color. It is written as a prefix followed
        // by ColorToHex.
        if (shape.ShapePr.HasKey(450)) {
            value = shape.__nd4735e3a265e16eee03f5971(450);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), WelriTec.Collections.ColumnCollection.b("", 16) + this.ColorToHex((System.Drawing.Color) value));
        }
        if (shape.ShapePr.HasKey(452)) {
            value = shape.__nd4735e3a265e16eee03f5971(452);
            this.writer.vco(WelriTec.Collections.ColumnCollection.b("", 16), ShapeEnumConverter.LineFillTypeToName((WelriTec.Fields.Shape.LineFillType) value));
        }
        // This closes the element opened at the start of the method, whichever keys were written.
        this.writer.vcq();
    }
}

/*
 * Turns action dictionaries into drawing commands. Each entry point reads values from a
 * dictionary's hoh table, mostly through keys from PdfNamedAction.b, and converts them to floats
 * with ParseLength. It then builds an AnnotationPath, either a plain or a rounded rectangle, or an
 * image drawing, wraps it in a container and adds that to the supplied RenderContext3. The public
 * draw methods catch every exception, so bad input gives no output instead of an error.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;

internal partial class ActionTextLayout
{
    // Methods
    internal void DrawAnnotations(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2, bool A_3)
    {
        // Any failure in the lookups or casts below ends the method here with nothing drawn.
        try
        {
            string text1 = "";
            // text1 stays empty when the key is absent, so the NodesByKey lookup below then runs
            // with an empty key.
            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 7)))
            {
                // Removes every occurrence of the key string from the stored value, and the rest
                // is used as the NodesByKey lookup name.
                text1 = A_0.hoh[PdfNamedAction.b("", 7)].ToString().Replace(PdfNamedAction.b("", 7), "");
            }
            if (this.NodesByKey.ContainsKey(text1))
            {
                ActionDictionary dictionary1 = (ActionDictionary)this.NodesByKey[text1];
                this.ProcessAnnotation(dictionary1, A_1, A_2, false, true);
            }
            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 7)))
            {
                // CleanName normalises the stored reference before the lookup, and the found
                // entry's Value is then laid out as a child tree.
                string text2 = this.CleanName(A_0.hoh[PdfNamedAction.b("", 7)].ToString());
                DictionaryEntry entry1 = (DictionaryEntry)this.NodesByKey[text2];
                this.LayoutChildren((ActionDictionary)entry1.Value, A_1, A_2);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Reads eight floats as four points in the pairs (0,1), (2,3), (4,5) and (6,7), passed in
    /// order to anvk, anvm, anvj and anvn. Fewer than eight elements throws.
    /// </summary>
    private BezierCurve BuildQuad(float[] A_0)
    {
        BezierCurve rectangle1;
        rectangle1 = new BezierCurve();
        rectangle1.anvk(new PointF(A_0[0], A_0[1]));
        rectangle1.anvm(new PointF(A_0[2], A_0[3]));
        rectangle1.anvj(new PointF(A_0[4], A_0[5]));
        rectangle1.anvn(new PointF(A_0[6], A_0[7]));
        return rectangle1;
    }

    /// <summary>
    /// Builds a closed outline from position and size entries, with rounded corners when a radius
    /// entry exists. When A_2 is true, y values are measured from the other edge of A_1.
    /// </summary>
    private AnnotationPath BuildBorderPath(ActionDictionary A_0, SizeF A_1, bool A_2)
    {
        AnnotationPath path1;
        float num1;
        float num2;
        float num3;
        float num4;
        float num5;
        float num6;
        float num7;
        float num8;
        ArrayList list1;
        path1 = new AnnotationPath();
        // hpf runs before any hoh lookup.
        A_0.hpf();
        // A dictionary missing any required entry gets an empty path and no transform.
        if (!A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)) || !A_0.hoh.ContainsKey(PdfNamedAction.b("", 11))
            || !A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)) || !A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)))
        {
            return path1;
        }
        num1 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
        num2 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
        if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)))
        {
            this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), "", A_0);
        }
        if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)))
        {
            this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), "", A_0);
        }
        num7 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
        num8 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
        // Each far edge is a parsed value plus an offset, e.g. parsed 50 with num7 10 gives num3 =
        // 60.
        num3 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0) + num7;
        num4 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0) + num8;
        if (A_2)
        {
            // Difference returns Height minus y, so with Height 200 a y of 30 becomes 170. Both
            // horizontal edges are flipped together.
            num2 = this.Difference(num2, A_1.Height);
            num4 = this.Difference(num4, A_1.Height);
        }
        // The rounded branch runs if either radius entry is present.
        if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)) || A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)))
        {
            num5 = 0f;
            num6 = 0f;
            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)))
            {
                num5 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
            }
            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)))
            {
                num6 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
            }
            // A single given radius is used for both axes, e.g. only num6 = 5 makes num5 = 5 as
            // well.
            if (!A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)))
            {
                num5 = num6;
            }
            if (!A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)))
            {
                num6 = num5;
            }
            // Each straight edge is shortened by the radius at both ends, leaving room for the
            // corner curves.
            path1.hww(new FloatVector(new float[] { num1, (num2 - num6), num1, (num4 + num6) }));
            // hqu gets a box 2*num5 wide and 2*num6 high at one corner. The element taken ([0] to
            // [3]) picks that corner's curve, so edges and corners alternate around the outline.
            list1 = BezierMath.hqu(num1, num4, (float)(num5 * 2f), (float)(num6 * 2f));
            path1.hww(new CurveSegment(this.BuildQuad((float[])list1[0])));
            path1.hww(new FloatVector(new float[] { (num1 + num5), num4, (num3 - num5), num4 }));
            list1 = BezierMath.hqu((num3 - (num5 * 2f)), num4, (float)(num5 * 2f), (float)(num6 * 2f));
            path1.hww(new CurveSegment(this.BuildQuad((float[])list1[1])));
            path1.hww(new FloatVector(new float[] { num3, (num4 + num6), num3, (num2 - num6) }));
            list1 = BezierMath.hqu((num3 - (num5 * 2f)), (num2 - (num6 * 2f)), (float)(num5 * 2f), (float)(num6 * 2f));
            path1.hww(new CurveSegment(this.BuildQuad((float[])list1[2])));
            path1.hww(new FloatVector(new float[] { (num3 - num5), num2, (num1 + num5), num2 }));
            list1 = BezierMath.hqu(num1, (num2 - (num6 * 2f)), (float)(num5 * 2f), (float)(num6 * 2f));
            path1.hww(new CurveSegment(this.BuildQuad((float[])list1[3])));
        }
        else
        {
            // Without radii the four edges run (num1,num2) to (num1,num4) to (num3,num4) to
            // (num3,num2) and back to the start.
            path1.hww(new FloatVector(new float[] { num1, num2, num1, num4 }));
            path1.hww(new FloatVector(new float[] { num1, num4, num3, num4 }));
            path1.hww(new FloatVector(new float[] { num3, num4, num3, num2 }));
            path1.hww(new FloatVector(new float[] { num3, num2, num1, num2 }));
        }
        path1.naq(true);
        if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 11)))
        {
            // The transform is applied only after the path is complete and closed.
            this.EmitTransformedPath(A_0, path1, A_1);
        }
        return path1;
    }

    /// <summary>
    /// Styles are applied to the container before it is added to A_1, and hxf is called afterwards
    /// on the same container.
    /// </summary>
    internal void DrawAnnotationAppearance(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2, bool A_3)
    {
        AnnotationPath path1;
        ActionInfo filledPath1;
        try
        {
            path1 = this.BuildBorderPath(A_0, A_2, A_3);
            filledPath1 = new ActionInfo();
            filledPath1.hww(path1);
            this.ApplyStyles(filledPath1, A_0, A_2, A_1);
            A_1.hww(filledPath1);
            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 5)) || A_0.hoh.ContainsKey(PdfNamedAction.b("", 5)))
            {
                filledPath1.hxf(this.ResolveNodes(A_2, A_0));
            }
        }
        catch (Exception)
        {
        }
    }

    internal void ValidateAnnotation(ActionDictionary A_0)
    {
    }

    /// <summary>
    /// Returns A_1 - A_0, e.g. (30, 200) gives 170. It is used to turn a coordinate into one
    /// measured from the opposite edge.
    /// </summary>
    internal float Difference(float A_0, float A_1) { float res = A_1 - A_0; return res; }

    /// <summary>
    /// Unlike DrawAnnotationAppearance, the container is added to A_1 first, filled after, and
    /// styled last.
    /// </summary>
    internal void DrawFieldAppearance(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2, bool A_3)
    {
        ActionInfo container1;
        try
        {
            container1 = new ActionInfo();
            A_1.hww(container1);
            container1.hww(this.BuildPath(A_0, A_3, A_2));
            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 8)) || A_0.hoh.ContainsKey(PdfNamedAction.b("", 8)))
            {
                container1.hxf(this.ResolveNodes(A_2, A_0));
            }
            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 8)))
            {
                this.EmitTransformedPath(A_0, container1, A_2);
            }
            this.ApplyStyles(container1, A_0, A_2, A_1);
        }
        catch (Exception) { }
    }

    /// <summary>
    /// A_0 is the source box [x, y, width, height], A_1 and A_2 are the target width and height,
    /// and A_3 picks the fit mode. num1 and num2 are the source and target aspect ratios.
    /// </summary>
    internal static TransformMatrix CreateAlignmentMatrix(float[] A_0, float A_1, float A_2, string A_3)
    {
        TransformMatrix matrixParam1;
        float num1;
        float num2;
        float value;
        matrixParam1 = new TransformMatrix();
        num1 = A_0[2] / A_0[3];
        num2 = A_1 / A_2;
        // This mode scales each axis on its own (A_1/width, A_2/height), so the source fills the
        // target without keeping its shape.
        if (A_3 == PdfNamedAction.b("", 1))
        {
            matrixParam1.ahbv((A_1 / A_0[2]), (A_2 / A_0[3]));
            matrixParam1.ahbt(-A_0[0], -A_0[1]);
            return matrixParam1;
        }
        // A source narrower than the target fits to the height. Source 100x200 in target 300x300
        // gives scale 1.5, leaving 150 units of width to spare.
        if (num1 < num2)
        {
            value = A_2 / A_0[3];
            matrixParam1.ahbv(value, value);
            // The first mode group keeps the left edge. The second centres: A_1*h/A_2 = 200, so
            // the offset is -x + (200-100)/2 = -x + 50 source units (75 after scaling). The rest
            // align to the far side with -x + 100.
            if (A_3 == PdfNamedAction.b("", 1) || A_3 == PdfNamedAction.b("", 1) || A_3 == PdfNamedAction.b("", 1))
            {
                matrixParam1.ahbt(-A_0[0], -A_0[1]);
            }
            else if (A_3 == PdfNamedAction.b("", 1) || A_3 == PdfNamedAction.b("", 1) || A_3 == PdfNamedAction.b("", 1))
            {
                matrixParam1.ahbt((-A_0[0] - ((A_0[2] - (A_1 * A_0[3] / A_2)) / 2f)), -A_0[1]);
            }
            else
            {
                matrixParam1.ahbt((-A_0[0] - (A_0[2] - (A_1 * A_0[3] / A_2))), -A_0[1]);
            }
        }
        else
        {
            // A wider source fits to the width instead, and the same three groups place it
            // vertically using the spare height.
            value = A_1 / A_0[2];
            matrixParam1.ahbv(value, value);
            if (A_3 == PdfNamedAction.b("", 1) || A_3 == PdfNamedAction.b("", 1) || A_3 == PdfNamedAction.b("", 1))
            {
                matrixParam1.ahbt(-A_0[0], -A_0[1]);
            }
            else if (A_3 == PdfNamedAction.b("", 1) || A_3 == PdfNamedAction.b("", 1) || A_3 == PdfNamedAction.b("", 1))
            {
                matrixParam1.ahbt(-A_0[0], (-A_0[1] - ((A_0[3] - (A_2 * A_0[2] / A_1)) / 2f)));
            }
            else
            {
                matrixParam1.ahbt(-A_0[0], (-A_0[1] - (A_0[3] - (A_2 * A_0[2] / A_1))));
            }
        }
        return matrixParam1;
    }

    /// <summary>
    /// Reads position (num1, num2), requested size (num3, num4), an image resource and an optional
    /// fit mode from hoh. It draws the image only if the resource has bytes.
    /// </summary>
    internal void DrawTextAppearance(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2)
    {
        RenderContext3 container1;
        float num1;
        float num2;
        float num3;
        float num4;
        float num5;
        float num6;
        string text1;
        string text2;
        byte[] buffer1;
        TransformMatrix matrixParam1;
        RectangleF rectangle1;
        SizeF ef1;
        float[] numArray1;
        try
        {
            num1 = 0f;
            num2 = 0f;
            num3 = 0f;
            num4 = 0f;
            // An empty buffer stays empty when no image entry exists, and the length check below
            // then skips drawing.
            buffer1 = new byte[0];
            foreach (DictionaryEntry entry1 in A_0.hoh)
            {
                text1 = entry1.Key.ToString();
                if (text1 == PdfNamedAction.b("", 15))
                {
                    num1 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 15)].ToString(), PdfNamedAction.b("", 15), A_0);
                    continue;
                }
                if (text1 == PdfNamedAction.b("", 15))
                {
                    num2 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 15)].ToString(), PdfNamedAction.b("", 15), A_0);
                    continue;
                }
                if (text1 == PdfNamedAction.b("", 15))
                {
                    num3 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 15)].ToString(), PdfNamedAction.b("", 15), A_0);
                    continue;
                }
                if (text1 == PdfNamedAction.b("", 15))
                {
                    num4 = this.ParseLength(A_0.hoh[PdfNamedAction.b("", 15)].ToString(), PdfNamedAction.b("", 15), A_0);
                    continue;
                }
                if (text1 == PdfNamedAction.b("", 15))
                {
                    buffer1 = this.resourceLoader.__n5feceb66ffc86f38d952786c(this, new ResourceKey(A_0.hoh[PdfNamedAction.b("", 15)].ToString())).tsl();
                }
            }
            if (buffer1.Length > 0)
            {
                container1 = new RenderContext3();
                // The matrix flips the y axis about A_2.Height for everything in the nested
                // context.
                container1.aevg(new TransformMatrix(1f, 0f, 0f, -1f, 0f, A_2.Height));
                num5 = 0f;
                num6 = 0f;
                // The natural pixel size comes from decoding the bytes, and it becomes the source
                // box [0, 0, w, h].
                ReadImageSize(buffer1, ref num5, ref num6);
                ef1 = new SizeF(num5, num6);
                float[] textArray1 = new float[4];
                textArray1[2] = num5;
                textArray1[3] = num6;
                numArray1 = textArray1;
                // The requested size is clamped to the area, e.g. width 500 in a 400-wide area
                // becomes 400.
                num5 = Math.Min(num3, A_2.Width);
                num6 = Math.Min(num4, A_2.Height);
                // A default mode key is used when the dictionary has no mode entry.
                text2 = PdfNamedAction.b("", 15);
                if (A_0.hoh.Contains(PdfNamedAction.b("", 15)))
                {
                    text2 = (string)A_0.hoh[PdfNamedAction.b("", 15)];
                }
                matrixParam1 = CreateAlignmentMatrix(numArray1, num5, num6, text2);
                rectangle1 = new RectangleF(0f, 0f, ef1.Width, ef1.Height);
                // Mapping the image bounds through the matrix gives the scaled size and alignment
                // offset, and that offset is added to the stored position.
                rectangle1 = matrixParam1.ahbt(rectangle1);
                container1.hww(new ImageDrawing(new PointF((num1 + rectangle1.X), (num2 + rectangle1.Y)), rectangle1.Size, buffer1));
                A_1.hww(container1);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Decodes the bytes with System.Drawing only to read width and height. Data that cannot be
    /// decoded throws, and the caller's catch handles it.
    /// </summary>
    private static void ReadImageSize(byte[] A_0, ref float A_1, ref float A_2)
    {
        using (Bitmap image1 = new Bitmap(new MemoryStream(A_0)))
        {
            A_1 = image1.Width;
            A_2 = image1.Height;
        }
    }
}

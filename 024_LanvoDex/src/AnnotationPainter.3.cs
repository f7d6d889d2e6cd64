/*
 * Draws parts of an annotation's appearance into a ShapeGroup2 and builds the matrix that fits a
 * bounding box into a canvas. Appearances are found by name in appearanceCache and handed to
 * LayoutNode or LayoutChildren. Border outlines are built from the node's entries converted to
 * points, either as a plain rectangle or with elliptical corners, and then wrapped in a styled
 * PdfPath2. Fills use BuildPathGeometry. When flipY is set, vertical coordinates are measured down
 * from the canvas height through Difference. Each drawing method swallows its own exceptions, so a
 * failing node only stops drawing at that point.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Xmp;
using LanvoDex.Texts;
using LanvoDex.General;
using LanvoDex.FileStructure;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using LanvoDex.Bookmarks;
using LanvoDex.Exporting.Text;
using System.Drawing.Imaging;
using System.Drawing;
using LanvoDex.Widget;
using LanvoDex.General.Find;
using LanvoDex.Security;
using LanvoDex.Graphics.Colors;
using LanvoDex.Print;
using LanvoDex.Actions;

internal partial class AnnotationPainter 
    {
        /// <summary>
        /// Reads a name from the node, removes from it every occurrence of the lookup key's own
        /// string, and draws the cached appearance for that name with LayoutNode. If the entry is
        /// missing, the empty string is used as the cache key. A second lookup uses the normalized
        /// full name and lays out the children of the cached DictionaryEntry's value. Any
        /// exception, such as a missing cache key, ends the method silently.
        /// </summary>
        internal void DrawAppearance(ActionDictionary node, ShapeGroup2 group, SizeF size, bool flipY)
        {
            try
            {
                string text = "";
                if (node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
                {
                    text = node.Entries[PdfNamedAction.GetString(text, 7)].ToString().Replace(PdfNamedAction.GetString(text, 7), "");
                }
                if (this.appearanceCache.ContainsKey(text))
                {
                    ActionDictionary pdfAnnotationWidget = (ActionDictionary)this.appearanceCache[text];
                    this.LayoutNode(pdfAnnotationWidget, group, size, false, true);
                }
                if (node.Entries.ContainsKey(PdfNamedAction.GetString("", 7)))
                {
                    string key = this.NormalizeName(node.Entries[PdfNamedAction.GetString("", 7)].ToString());
                    System.Collections.DictionaryEntry dictionaryEntry = (System.Collections.DictionaryEntry)this.appearanceCache[key];
                    this.LayoutChildren((ActionDictionary)dictionaryEntry.Value, group, size);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Expects at least eight floats in the order start, first control, second control, end,
        /// each as an x,y pair. A shorter array throws IndexOutOfRangeException.
        /// </summary>
        private BezierPoints BuildBezier(float[] points)
        {
            BezierPoints result = default(BezierPoints);
            result.SetStartPoint(new PointF(points[0], points[1]));
            result.SetFirstControlPoint(new PointF(points[2], points[3]));
            result.SetSecondControlPoint(new PointF(points[4], points[5]));
            result.SetEndPoint(new PointF(points[6], points[7]));
            return result;
        }

        /// <summary>
        /// Returns a closed outline whose corners are (num2,num3) and (num6,num7). The far corner
        /// is a converted entry plus an offset, so with num4 = 10 and an entry of 50, num6 is 60.
        /// If a required entry is missing, the figure comes back empty and not closed.
        /// </summary>
        private PathFigure2 BuildBorderPath(ActionDictionary node, SizeF size, bool flipY)
        {
            string text = "";
            PathFigure2 pdfTemplateicon = new PathFigure2();
            // Entries must be loaded before any ContainsKey or indexer call below.
            node.EnsureLoaded();
            if (!node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7))
                || !node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7))
                || !node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7))
                || !node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
            {
                return pdfTemplateicon;
            }
            float num2 = this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), PdfNamedAction.GetString(text, 7), node);
            float num3 = this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), PdfNamedAction.GetString(text, 7), node);
            if (node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
            {
                this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), text, node);
            }
            if (node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
            {
                this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), text, node);
            }
            float num4 = this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), PdfNamedAction.GetString(text, 7), node);
            float num5 = this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), PdfNamedAction.GetString(text, 7), node);
            float num6 = this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), PdfNamedAction.GetString(text, 7), node) + num4;
            float num7 = this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), PdfNamedAction.GetString(text, 7), node) + num5;
            // Difference returns height minus value, so with a height of 100 a y of 20 becomes 80.
            // Both vertical edges are flipped together, which keeps the outline the same height.
            if (flipY)
            {
                num3 = this.Difference(num3, size.Height);
                num7 = this.Difference(num7, size.Height);
            }
            // Rounded corners are used when either radius entry is present. Otherwise the else
            // branch draws four straight edges.
            if (node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)) || node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
            {
                float radius = 0f;
                float radius2 = 0f;
                if (node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
                {
                    radius = this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), PdfNamedAction.GetString(text, 7), node);
                }
                if (node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
                {
                    radius2 = this.ConvertToPoints(node.Entries[PdfNamedAction.GetString(text, 7)].ToString(), PdfNamedAction.GetString(text, 7), node);
                }
                // If only one radius is given, the other copies it. A lone value of 5 gives
                // circular corners of radius 5.
                if (!node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
                {
                    radius = radius2;
                }
                if (!node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
                {
                    radius2 = radius;
                }
                // Each straight edge stops short by the corner radius at both ends, so the arcs
                // between them close the gaps.
                pdfTemplateicon.Add(new PointPath(new float[]
                {
                    num2,
                    num3 - radius2,
                    num2,
                    num7 + radius2
                }));
                // GetQuadrantArcs gets the box corner and the diameters (twice each radius), and
                // one of its four quadrant arcs is taken at each corner: 0, 1, 2, 3 in path order.
                ArrayList arrayList = ArcMath.GetQuadrantArcs(num2, num7, radius * 2f, radius2 * 2f);
                pdfTemplateicon.Add(new BezierCurve2(this.BuildBezier((float[])arrayList[0])));
                pdfTemplateicon.Add(new PointPath(new float[]
                {
                    num2 + radius,
                    num7,
                    num6 - radius,
                    num7
                }));
                // The arc box is moved back by one diameter so that it ends on the num6 edge. With
                // num6 = 100 and radius 10, the box spans 80 to 100.
                arrayList = ArcMath.GetQuadrantArcs(num6 - radius * 2f, num7, radius * 2f, radius2 * 2f);
                pdfTemplateicon.Add(new BezierCurve2(this.BuildBezier((float[])arrayList[1])));
                pdfTemplateicon.Add(new PointPath(new float[]
                {
                    num6,
                    num7 + radius2,
                    num6,
                    num3 - radius2
                }));
                // This box ends on both num6 and num3, so both offsets use the full diameter.
                arrayList = ArcMath.GetQuadrantArcs(num6 - radius * 2f, num3 - radius2 * 2f, radius * 2f, radius2 * 2f);
                pdfTemplateicon.Add(new BezierCurve2(this.BuildBezier((float[])arrayList[2])));
                pdfTemplateicon.Add(new PointPath(new float[]
                {
                    num6 - radius,
                    num3,
                    num2 + radius,
                    num3
                }));
                arrayList = ArcMath.GetQuadrantArcs(num2, num3 - radius2 * 2f, radius * 2f, radius2 * 2f);
                pdfTemplateicon.Add(new BezierCurve2(this.BuildBezier((float[])arrayList[3])));
            }
            else
            {
                // The edges go left, then along num7, then right, then back along num3. SetClosed
                // joins the last point to the first.
                pdfTemplateicon.Add(new PointPath(new float[]
                {
                    num2,
                    num3,
                    num2,
                    num7
                }));
                pdfTemplateicon.Add(new PointPath(new float[]
                {
                    num2,
                    num7,
                    num6,
                    num7
                }));
                pdfTemplateicon.Add(new PointPath(new float[]
                {
                    num6,
                    num7,
                    num6,
                    num3
                }));
                pdfTemplateicon.Add(new PointPath(new float[]
                {
                    num6,
                    num3,
                    num2,
                    num3
                }));
            }
            pdfTemplateicon.SetClosed(true);
            // AppendPathContent runs only after closing, and only when this entry exists.
            if (node.Entries.ContainsKey(PdfNamedAction.GetString(text, 7)))
            {
                this.AppendPathContent(node, pdfTemplateicon, size);
            }
            return pdfTemplateicon;
        }

        /// <summary>
        /// ApplyStyle runs before the path joins the group. When either style entry is present,
        /// ParseStyle then replaces the style on the path already added. If an exception is thrown
        /// after group.Add, the path stays in the group.
        /// </summary>
        internal void DrawBorderShape(ActionDictionary node, ShapeGroup2 group, SizeF size, bool flipY)
        {
            try
            {
                PathFigure2 pdfFieldTypeTemplateicon = this.BuildBorderPath(node, size, flipY);
                PdfPath2 template = new PdfPath2();
                template.Add(pdfFieldTypeTemplateicon);
                this.ApplyStyle(template, node, size, group);
                group.Add(template);
                if (node.Entries.ContainsKey(PdfNamedAction.GetString("", 9)) || node.Entries.ContainsKey(PdfNamedAction.GetString("", 9)))
                {
                    template.SetStyle(this.ParseStyle(size, node));
                }
            }
            catch (Exception)
            {
            }
        }

        internal void Prepare(ActionDictionary node)
        {
        }

        /// <summary>
        /// For example, value 30 and total 100 give 70. Used to flip y against the canvas height.
        /// </summary>
        internal float Difference(float value, float total)
        {
            return total - value;
        }

        /// <summary>
        /// The path is added to the group before its geometry is built, so a later exception leaves
        /// the path there, possibly empty. ParseStyle and AppendPathContent each run only when
        /// their entries exist. ApplyStyle always runs last.
        /// </summary>
        internal void DrawFill(ActionDictionary node, ShapeGroup2 group, SizeF size, bool flipY)
        {
            try
            {
                PdfPath2 pdfFieldTemplateicon = new PdfPath2();
                group.Add(pdfFieldTemplateicon);
                pdfFieldTemplateicon.Add(this.BuildPathGeometry(node, flipY, size));
                if (node.Entries.ContainsKey(PdfNamedAction.GetString("", 12)) || node.Entries.ContainsKey(PdfNamedAction.GetString("", 12)))
                {
                    pdfFieldTemplateicon.SetStyle(this.ParseStyle(size, node));
                }
                if (node.Entries.ContainsKey(PdfNamedAction.GetString("", 12)))
                {
                    this.AppendPathContent(node, pdfFieldTemplateicon, size);
                }
                this.ApplyStyle(pdfFieldTemplateicon, node, size, group);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the matrix that maps the bounding box onto the canvas for the given scale mode.
        /// </summary>
        /// <param name="bbox">The bounding box (x, y, width, height)</param>
        /// <param name="width">The canvas width</param>
        /// <param name="height">The canvas height</param>
        /// <param name="scale">The scale mode</param>
        /// <returns>The matrix used to place the embedded elements</returns>
        internal static TransformMatrix3 CreateAlignedTransform(float[] bbox, float width, float height, string scale)
        {
            string text = "";
            // The six names map to indices 0 to 5. This dictionary classifies scale when the box
            // is relatively narrower than the canvas, and dictionary2 does so otherwise.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(PdfNamedAction.GetString(text, 13), 0);
            dictionary.Add(PdfNamedAction.GetString(text, 13), 1);
            dictionary.Add(PdfNamedAction.GetString(text, 13), 2);
            dictionary.Add(PdfNamedAction.GetString(text, 13), 3);
            dictionary.Add(PdfNamedAction.GetString(text, 13), 4);
            dictionary.Add(PdfNamedAction.GetString(text, 13), 5);
            Dictionary<string, int> dictionary2 = new Dictionary<string, int>(6);
            dictionary2.Add(PdfNamedAction.GetString(text, 13), 0);
            dictionary2.Add(PdfNamedAction.GetString(text, 13), 1);
            dictionary2.Add(PdfNamedAction.GetString(text, 13), 2);
            dictionary2.Add(PdfNamedAction.GetString(text, 13), 3);
            dictionary2.Add(PdfNamedAction.GetString(text, 13), 4);
            dictionary2.Add(PdfNamedAction.GetString(text, 13), 5);
            TransformMatrix3 pdfContentMatrix = new TransformMatrix3();
            // These are the aspect ratios of the box and the canvas. A zero height gives an
            // infinite or NaN ratio rather than an exception, because this is float division.
            float num = bbox[2] / bbox[3];
            float num2 = width / height;
            // In this mode, x and y are scaled separately to fill the canvas. A box 200 wide shown
            // in a canvas 100 wide scales x by 0.5, whatever happens to y.
            if (scale == PdfNamedAction.GetString(text, 13))
            {
                pdfContentMatrix.Scale(width / bbox[2], height / bbox[3]);
                pdfContentMatrix.Translate(-bbox[0], -bbox[1]);
            }
            else if (num < num2)
            {
                // The box is relatively narrower, so it is scaled by height and the spare room
                // lies horizontally.
                float pDFreal2 = height / bbox[3];
                pdfContentMatrix.Scale(pDFreal2, pDFreal2);
                int index;
                if (scale == null || !dictionary.TryGetValue(scale, out index))
                {
                    index = -1;
                }
                // Indices 0 to 2 add no shift, indices 3 to 5 centre the box, and a null or
                // unknown scale (-1) shifts by the full spare width.
                if (index >= 0 && index <= 2)
                {
                    pdfContentMatrix.Translate(-bbox[0], -bbox[1]);
                }
                else if (index >= 3)
                {
                    // The spare width, in box units, is bbox[2] minus width*bbox[3]/height. For a
                    // box (0,0,100,200) in a 200x100 canvas, that is 100 - 400 = -300, so centring
                    // shifts x by +150.
                    pdfContentMatrix.Translate(-bbox[0] - (bbox[2] - width * bbox[3] / height) / 2f, -bbox[1]);
                }
                else
                {
                    pdfContentMatrix.Translate(-bbox[0] - (bbox[2] - width * bbox[3] / height), -bbox[1]);
                }
            }
            else
            {
                // The box is relatively wider or equal, so it is scaled by width and the spare
                // room lies vertically.
                float pDFreal = width / bbox[2];
                pdfContentMatrix.Scale(pDFreal, pDFreal);
                int index;
                if (scale == null || !dictionary2.TryGetValue(scale, out index))
                {
                    index = -1;
                }
                if (index >= 0 && index <= 2)
                {
                    pdfContentMatrix.Translate(-bbox[0], -bbox[1]);
                }
                else if (index >= 3)
                {
                    // For a box (0,0,200,100) in a 100x100 canvas, the scale is 0.5 and the spare
                    // height is 100 - 200 = -100, so centring shifts y by +50 and the end case by
                    // +100.
                    pdfContentMatrix.Translate(-bbox[0], -bbox[1] - (bbox[3] - height * bbox[2] / width) / 2f);
                }
                else
                {
                    pdfContentMatrix.Translate(-bbox[0], -bbox[1] - (bbox[3] - height * bbox[2] / width));
                }
            }
            return pdfContentMatrix;
        }
    }

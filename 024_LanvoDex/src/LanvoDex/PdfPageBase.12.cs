/*
 * Handles a page's annotations and background: copying annotation arrays from another page,
 * reading them back, and painting their appearance streams onto a canvas. CollectAnnotations and
 * RegisterAnnotations both rebuild this page's annotation array from a source page's array.
 * CollectAnnotations also resolves named or string destinations through the document and can
 * append each new annotation to an array inside a referenced dictionary. DrawAnnotations turns
 * each annotation into a template through CreateTemplate2 and positions it with GetMinPoint and
 * TransformPoint. OnBeginSave paints the background through DrawBackground before notifying
 * subscribers, and the LoadFromRTF overloads lay out RTF as a metafile on this page.
 */
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex
{
    public abstract partial class PdfPageBase : IAutomaticFieldCollection
    {
        #region Methods
        /// <summary>
        /// Replaces this page's annotation array with a new one and adds one entry per annotation
        /// of oldPage. Every destination array it resolves is also added to resolvedArrays, so the
        /// caller can find the arrays it created. Nothing happens when oldPage has no annotation
        /// array.
        /// </summary>
        internal void CollectAnnotations(PdfDocumentBase doc, PdfPageBase oldPage, List<PdfArray> resolvedArrays)
        {
            PdfArray annots = oldPage.GetAnnotations();

            if (null == annots)
                return;

            PdfArray newAnnos = new PdfArray();
            PdfReference pageReference = new PdfReference(this);
            // The new array is attached before it is filled; any annotation array already on this
            // page is replaced, not merged.
            this.Dictionary.SetItem(PdfName.Label(PdfDictionary.PdfName_Annots), newAnnos);

            foreach (IStatusHolder member in annots)
            {
                // Each annotation becomes a new PdfDictionary built from the unwrapped source
                // entry, and is then pointed at this page and added by reference.
                PdfDictionary newAnnotation = new PdfDictionary(PdfCrossTable.UnwrapReference(member) as PdfDictionary);
                newAnnotation.SetOrRemove(PdfName.Label(PdfDictionary.PdfName_P), pageReference); //p
                newAnnos.Add(new PdfReference(newAnnotation));

                if (newAnnotation.HasName(PdfNamedAction.DecodeString("", 13)))
                {
                    // A null result means the destination value could not be found or was of
                    // another type, so the annotation keeps its value unchanged.
                    PdfArray resolved = this.ResolveAnnotationArray(doc, newAnnotation);
                    if (resolved != null)
                    {
                        resolvedArrays.Add(resolved);
                        newAnnotation.SetItem(PdfNamedAction.DecodeString("", 13), resolved);
                    }
                }

                // Runs only when the document has no form. It appends a reference to the new
                // annotation to an array held in the dictionary that the annotation references, if
                // that dictionary has the key.
                if (doc.Form == null && newAnnotation.HasName(PdfNamedAction.DecodeString("", 13)))
                {
                    PdfDictionary parent = PdfCrossTable.UnwrapReference(newAnnotation[PdfNamedAction.DecodeString("", 13)]) as PdfDictionary;
                    if (parent.HasName(PdfNamedAction.DecodeString("", 13)))
                        (parent[PdfNamedAction.DecodeString("", 13)] as PdfArray).Add(new PdfReference(newAnnotation));
                }
            }
        }
        /// <summary>
        /// Rebuilds the annotation array as CollectAnnotations does, but without the destination
        /// lookup and the second dictionary step.
        /// </summary>
        internal void RegisterAnnotations(PdfDocumentBase doc, PdfPageBase oldPage )
        {
            PdfArray annots = oldPage.GetAnnotations();

            if (null == annots)
                return;

            PdfArray newAnnos = new PdfArray();
            PdfReference pageReference = new PdfReference(this);
            this.Dictionary.SetItem(PdfName.Label(PdfDictionary.PdfName_Annots), newAnnos);

            foreach (IStatusHolder member in annots)
            {
                PdfDictionary newAnnotation = new PdfDictionary(PdfCrossTable.UnwrapReference(member) as PdfDictionary);
                newAnnotation.SetOrRemove(PdfName.Label(PdfDictionary.PdfName_P), pageReference); //p
                newAnnos.Add(new PdfReference(newAnnotation));
            }
        }

        /// <summary>
        /// Gets a destination as an array. A name or a string is looked up through
        /// doc.FindDestination, and an array value is used as it is. The result is a new PdfArray
        /// built from the one found, not that instance itself. Any other value type, or a failed
        /// lookup, gives null.
        /// </summary>
        private PdfArray ResolveAnnotationArray(PdfDocumentBase doc, PdfDictionary annotation)
        {
            IStatusHolder value = annotation[PdfNamedAction.DecodeString("", 2)];
            value = PdfCrossTable.UnwrapReference(value);
            PdfName name = value as PdfName;
            PdfString text = value as PdfString;
            PdfArray array = value as PdfArray;

            if (PdfName.AreDifferentNames(name, null))
                array = doc.FindDestination(name);
            else if (text != null)
                array = doc.FindDestination(text);

            if (array != null)
                array = new PdfArray(array);
            return array;
        }

        /// <summary>
        /// The lookup may return a reference or an array directly. A reference is resolved, and
        /// anything that is not an array gives null.
        /// </summary>
        internal PdfArray GetAnnotations()
        {
            IStatusHolder current = Dictionary.ResolveOrNull(PdfNamedAction.DecodeString("", 3), PdfNamedAction.DecodeString("", 3));
            PdfReference holder = current as PdfReference;

            if (holder != null)
                return holder.ResolvedObject as PdfArray;

            return current as PdfArray;
        }

       /// <summary>
       /// Walks from this page up through the parent chain until a numeric rotation is found,
       /// directly or through a reference. If none is found it uses 0. Integer division by 90
       /// truncates, and the mod-4 result is shifted into 0..3. For example, 270 gives 3, 450 gives
       /// 5 and then 1, 45 gives 0, and -90 gives -1, which becomes 3.
       /// </summary>
       private PdfPageRotateAngle GetRotateAngle()
        {
            int angle = 90;
            PdfDictionary current = Dictionary;
            NumericPrimitive number = null;
            int val = 0;
            // A rotation entry that is neither numeric nor a reference to a number leaves number
            // null, so the search continues to the parent.
            while (null != current && null == number)
            {
                if (current[PdfName.Label(PdfDictionary.PdfName_Rotate)] is PdfReference)
                {
                    number = (current[PdfName.Label(PdfDictionary.PdfName_Rotate)] as PdfReference).ResolvedObject as NumericPrimitive;
                }
                if (current[PdfName.Label(PdfDictionary.PdfName_Rotate)] is NumericPrimitive)
                {
                    number = current[PdfName.Label(PdfDictionary.PdfName_Rotate)] as NumericPrimitive;
                }
                current = PdfCrossTable.UnwrapReference(current[PdfName.Label(PdfDictionary.PdfName_Parent)]) as PdfDictionary;
            }
            if (null == number)
                number = new NumericPrimitive(0);

            val = number.IntValue / angle;
            val = val % 4;
            if (val < 0)
                val = val + 4;
            PdfPageRotateAngle retVal = (PdfPageRotateAngle)val;
            return retVal;
        }

        /// <summary>
        /// Draws each annotation that has a usable appearance stream as a template. The template is
        /// placed at the rectangle's minimum corner, converted to canvas coordinates. Annotations
        /// without an appearance are skipped.
        /// </summary>
        private void DrawAnnotations(PdfCanvas canvas)
        {
            PdfArray annots = GetAnnotations();
            if (annots != null)
            {
                foreach (IStatusHolder primitive in annots)
                {
                    // Entries may be references or inline dictionaries, so both forms are
                    // accepted.
                    PdfReference holder = primitive as PdfReference;
                    PdfDictionary dic;
                    if (holder != null)
                        dic = holder.ResolvedObject as PdfDictionary;
                    else
                        dic = primitive as PdfDictionary;
                    PdfTemplate form = CreateTemplate2(dic);
                    if (form != null)
                    {
                        PointF pointF = GetMinPoint(dic);
                        pointF = this.TransformPoint(pointF, canvas, form);
                        canvas.DrawTemplate(form, pointF);
                    }
                }
            }
        }
        /// <summary>
        /// Flips the Y axis so the point becomes the template's top-left corner on the canvas. For
        /// example, a canvas height of 792, y = 100 and a template height of 50 give 792 - 100 - 50
        /// = 642.
        /// </summary>
        private PointF TransformPoint(PointF pointF, PdfCanvas canvas, PdfTemplate template)
        {
                pointF.Y = canvas.Size.Height - pointF.Y - template.Height;
                return pointF;
        }

        #region NewApi
        /// <summary>
        /// Takes the smaller of elements 0 and 2 as X and the smaller of elements 1 and 3 as Y, so
        /// the corner order in the rectangle does not matter. For example, [200, 300, 100, 350]
        /// gives (100, 300). A missing rectangle or one with fewer than four entries throws
        /// PdfDocumentException.
        /// </summary>
        private PointF GetMinPoint(PdfDictionary annotDictionary)
        {
            IStatusHolder element = annotDictionary[PdfName.Label(PdfDictionary.PdfName_Rect)];
            PdfArray rect = PdfCrossTable.UnwrapReference(element) as PdfArray;
            if (rect != null && rect.Count >= 4)
            {
                NumericPrimitive left = rect.Elements[0] as NumericPrimitive;
                NumericPrimitive right = rect.Elements[1] as NumericPrimitive;
                NumericPrimitive x1 = rect.Elements[2] as NumericPrimitive;
                NumericPrimitive y1 = rect.Elements[3] as NumericPrimitive;

                float xMin = Math.Min(left.Priority, x1.Priority);
                float yMin = Math.Min(right.Priority, y1.Priority);
                PointF location = new PointF(xMin, yMin);
                return location;
            }
            else
            {
                throw new PdfDocumentException(PdfNamedAction.DecodeString("1", 19));
            }
        }
        private SizeF GetBoxSize(PdfDictionary annotDictionary)
        {
            return this.GetBoxSize(annotDictionary, PdfNamedAction.DecodeString("1", 3));
        }
        /// <summary>
        /// Width and height are absolute differences, so reversed corners still give a positive
        /// size. For example, [100, 200, 250, 260] gives 150 by 60. It throws PdfDocumentException
        /// when the array is missing or has fewer than four entries.
        /// </summary>
        private SizeF GetBoxSize(PdfDictionary annotDictionary, string keyString)
        {
            IStatusHolder element = annotDictionary[keyString];
            PdfArray rect = PdfCrossTable.UnwrapReference(element) as PdfArray;
            if (rect != null && rect.Count >= 4)
            {
                NumericPrimitive left = rect.Elements[0] as NumericPrimitive;
                NumericPrimitive right = rect.Elements[1] as NumericPrimitive;
                NumericPrimitive x1 = rect.Elements[2] as NumericPrimitive;
                NumericPrimitive y1 = rect.Elements[3] as NumericPrimitive;
                float width = Math.Abs(left.Priority - x1.Priority);
                float height = Math.Abs(right.Priority - y1.Priority);
                SizeF size = new SizeF(width, height);
                return size;
            }
            else
            {
                throw new PdfDocumentException(PdfNamedAction.DecodeString("1", 8));
            }
        }
        /// <summary>
        /// Get PdfTemplate of annotation
        /// </summary>
        /// <param name="annotDictionary">Annotation dictionary</param>
        /// <returns></returns>
        private PdfTemplate CreateTemplate2(PdfDictionary annotDictionary)
        {
            // Returns null unless the annotation has an appearance dictionary whose normal entry
            // leads to a content stream.
            IStatusHolder element = annotDictionary[PdfName.Label(PdfDictionary.PdfName_AP)];
            PdfDictionary ap = PdfCrossTable.UnwrapReference(element) as PdfDictionary;
            PdfTemplate template = null;
            if (ap != null)
            {
                element = ap[PdfName.Label(PdfDictionary.PdfName_N)];
                PdfDictionary normal = PdfCrossTable.UnwrapReference(element) as PdfDictionary;
                if (normal != null)
                {
                    ContentStream normalStream = normal as ContentStream;
                    // When the normal entry is a dictionary of states rather than a stream, the
                    // state is chosen by the annotation's appearance-state name. If that name is
                    // absent, the first key in the dictionary is used.
                    if (normalStream == null)
                    {
                        PdfName state = null;
                        if (annotDictionary.HasName(PdfName.Label(PdfDictionary.PdfName_AS)))
                        {
                            state = PdfCrossTable.UnwrapReference(annotDictionary[PdfName.Label(PdfDictionary.PdfName_AS)]) as PdfName;
                        }
                        else
                        {
                            IEnumerator keys = normal.GetKeys().GetEnumerator();
                            if (keys.MoveNext())
                                state = keys.Current as PdfName;
                        }
                        if (PdfName.AreDifferentNames(state, null))
                        {
                            normalStream = PdfCrossTable.UnwrapReference(normal[state]) as ContentStream;
                        }
                    }
                    if (normalStream != null)
                    {
                        template = new PdfTemplate(normalStream);
                    }
                }
            }

            return template;
        }


        #endregion NewApi

        #endregion

        /// <summary>
        /// The RTF is rendered as a metafile of the given width and drawn at the page origin.
        /// IsSplitLine sets whether text lines may be split during layout.
        /// </summary>
        public void LoadFromRTF(string rtf, float width, bool IsSplitLine)
        {
            PdfMetafile pdfMetafile = (PdfMetafile)PdfImage.FromRtf(rtf, width, PdfImageType.Metafile);
            PdfMetafileLayoutFormat format = new PdfMetafileLayoutFormat();
            format.SplitTextLines = IsSplitLine;
            pdfMetafile.Draw(this, 0, 0, format);
        }

        /// <summary>
        /// Same as the origin overload, but the metafile is drawn at the given point.
        /// </summary>
        public void LoadFromRTF(string rtf, float width, bool IsSplitLine, PointF point)
        {
            PdfMetafile pdfMetafile = (PdfMetafile)PdfImage.FromRtf(rtf, width, PdfImageType.Metafile);
            PdfMetafileLayoutFormat format = new PdfMetafileLayoutFormat();
            format.SplitTextLines = IsSplitLine;
            pdfMetafile.Draw(this, point.X, point.Y, format);
        }

        /// <summary>
        /// Also fixes the metafile height, and draws it at the page origin.
        /// </summary>
        public void LoadFromRTF(string rtf, float width, float height, bool IsSplitLine)
        {
            PdfMetafile pdfMetafile = (PdfMetafile)PdfImage.FromRtf(rtf, width, height, PdfImageType.Metafile);
            PdfMetafileLayoutFormat format = new PdfMetafileLayoutFormat();
            format.SplitTextLines = IsSplitLine;
            pdfMetafile.Draw(this, 0, 0, format);
        }

        public void LoadFromRTF(string rtf, float width, float height, bool IsSplitLine , PointF point)
        {
            PdfMetafile pdfMetafile = (PdfMetafile)PdfImage.FromRtf(rtf, width, height, PdfImageType.Metafile);
            PdfMetafileLayoutFormat format = new PdfMetafileLayoutFormat();
            format.SplitTextLines = IsSplitLine;
            pdfMetafile.Draw(this, point.X, point.Y, format);
        }

        #region events
        /// <summary>
        /// The background is painted before the handlers run, so anything they draw goes over it.
        /// </summary>
        protected virtual void OnBeginSave(EventArgs e)
        {
            DrawBackground();

            if (beginSaveHandler != null)
                beginSaveHandler(this, e);
        }
        #endregion

        #region Background
        /// <summary>
        /// A background image takes precedence over a background color. When neither is set, the
        /// method returns without touching the canvas. Both cases apply backgroundOpacity as the
        /// canvas transparency with normal blending before drawing.
        /// </summary>
        protected void DrawBackground()
        {
            PdfImage background = null;
            PdfBrush solidBrush = null;
            if (backgroundImage != null)
            {
                background = new PdfBitmap(backgroundImage);
                Canvas.SetTransparency(backgroundOpacity, backgroundOpacity, PdfBlendMode.Normal);
            }
            else if (!Color.Empty.Equals(this.backgroundColor))
            {
                solidBrush = new PdfSolidBrush(this.backgroundColor);
                Canvas.SetTransparency(backgroundOpacity, backgroundOpacity, PdfBlendMode.Normal);
            }
            else
                return;

            // Empty bounds mean the whole page is covered. The color fills Size, while the image
            // is stretched to Canvas.ClientSize.
            if ((RectangleF.Empty == this.backgroundBounds))
            {
                if (background == null)
                    Canvas.DrawRectangle(solidBrush, new RectangleF(PointF.Empty, Size));
                else
                    Canvas.DrawImage(background, new RectangleF(PointF.Empty, Canvas.ClientSize));
                return;
            }

            if (background == null)
                Canvas.DrawRectangle(solidBrush, this.backgroundBounds);
            else
                Canvas.DrawImage(background, this.backgroundBounds);

        }
        #endregion
    }
}

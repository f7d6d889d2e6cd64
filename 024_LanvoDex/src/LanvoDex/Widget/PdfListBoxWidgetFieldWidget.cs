/*
 * A list box form field widget built from a PDF field dictionary, with one item per resolved Kids
 * entry. Draw renders the list, with its current selection, onto each kid's page when there are
 * two or more kids, and otherwise onto the field's own page. BeginSave rebuilds the normal
 * appearance stream of every widget that has one. It keeps the old stream's text before the DA
 * marker, or draws a fresh border when the marker is absent, then renders the items and stores the
 * result as the new /N entry. GetFontHeight picks a font size of at most 12 so the widest item
 * text fits the field width.
 */
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.IO;
using System;
using System.Drawing;
using System.Text;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represent the field widget of ListBox type.
    /// </summary>
    public class PdfListBoxWidgetFieldWidget : PdfChoiceWidgetFieldWidget
    {
        internal PdfListBoxWidgetFieldWidget(PdfDictionary dictionary, PdfCrossTable crossTable) : base(dictionary, crossTable)
        {
            //Kids
            PdfArray kids = Kids;

            // The collection is created even without kids, so Items is empty rather than null.
            m_Items = new PdfListWidgetFieldItemCollection();

            if (kids != null)
            {
                for (int i = 0; i < kids.Count ; i++)
                {
                    PdfDictionary itemDict = crossTable.ResolveReference(kids[i]) as PdfDictionary;
                    // Each item's index is its position in Kids, and Draw and BeginSave look up
                    // Items[i] by that same position, so the two must stay in the same order and
                    // have the same count.
                    PdfListFieldWidgetItem item = new PdfListFieldWidgetItem(this, i, itemDict);
                    m_Items.AddItem(item);
                }
            }
        }

        private byte emitStyleMask;
        private byte[] exportValuesAP;

        private PdfListWidgetFieldItemCollection m_Items;
        /// <summary>
        /// Represects a collection of the Items.
        /// </summary>
        public PdfListWidgetFieldItemCollection Items
        {
            get
            {
                return m_Items;
            }
        }

        /// <summary>
        /// Gets/Sets the option whether to offer support for multiple selections in the List box.
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                return (FieldFlags.MultiSelect & Flags) != 0;
            }
            set
            {
                if (value)
                {
                    Flags |= FieldFlags.MultiSelect;
                }
                else
                {
                    // Clearing only this bit leaves every other field flag unchanged.
                    Flags &= ~FieldFlags.MultiSelect;
                }
            }
        }

        internal override void Draw()
        {
            base.Draw();

            RectangleF rect = Bounds;

            PdfTemplate tmp = new PdfTemplate(rect.Size);

            PdfArray kids = Kids;

            // A single kid is not drawn per item; it falls through to the field-level drawing at
            // Bounds on Page.
            if (kids != null && kids.Count > 1)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    // This relies on the constructor having added exactly one item per kid. If
                    // Kids changes after construction, the index can run past Items.
                    PdfFieldWidgetItem item = Items[i];
                    tmp = new PdfTemplate(item.Size);
                    PrepareForEditing(tmp.Graphics, item);

                    item.Page.Canvas.DrawTemplate(tmp, item.Bounds.Location);
                }
            }
            else
            {
                PrepareForEditing(tmp.Graphics, null);
                Page.Canvas.DrawTemplate(tmp, Bounds.Location);
            }
        }

        internal override void BeginSave()
        {
            base.BeginSave();

            PdfArray kids = Kids;

            if (kids != null)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    PdfDictionary d = CrossTable.ResolveReference(kids[i]) as PdfDictionary;
                    // Unlike Draw, this rebuilds every kid whenever Kids exists, even when there
                    // is only one.
                    PrepareForSaving(d, Items[i]);
                }
            }
            else
            {
                // Without kids, the widget annotation is looked up from the field dictionary
                // itself and drawn with the whole field's bounds.
                PdfDictionary d = GetWidgetAnnotationDictionary(Dictionary, CrossTable);
                PrepareForSaving(d, null);
            }
        }

        #region Drawing

        /// <summary>
        /// Transfor a collection of widget item to a collection of field item
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        private PdfListFieldItemCollection ToPdfListFieldItemCollection(PdfListWidgetItemCollection arr)
        {
            PdfListFieldItemCollection col = new PdfListFieldItemCollection();

            foreach (PdfListWidgetItem item in arr)
            {
                col.Add(new PdfListFieldItem(item.Text, item.Value));
            }

            return col;
        }

        private void PrepareForSaving(PdfDictionary widgetDict, PdfFieldWidgetItem fwi)
        {
            // A widget with no /AP, or whose appearance lacks /N, keeps whatever it had, because
            // the method returns before anything is rebuilt.
            if (widgetDict == null || !widgetDict.HasName(PdfName.AP))
            {
                return;
            }

            PdfDictionary dict = CrossTable.ResolveReference(widgetDict[PdfName.AP]) as PdfDictionary;

            if (dict == null || !dict.HasName(PdfName.N))
            {
                return;
            }

            PdfDictionary appearance;
            // /N may be stored either as an indirect reference or as a direct dictionary, so both
            // forms are handled.
            if (dict[PdfName.N] is PdfReferenceHolder)
            {
                appearance = (dict[PdfName.N] as PdfReferenceHolder).ResolvedObject as PdfDictionary;
            }
            else
            {
                appearance = dict[PdfName.N] as PdfDictionary;
            }

            new ContentHelper(appearance, Guid.NewGuid().ToString());
            PdfStream apStream = appearance as PdfStream;
            apStream.ResolveReferences();

            // A null item means the field is drawn as a whole and uses the field's bounds.
            RectangleF boundBox = fwi == null ? Bounds : fwi.Bounds;

            PdfTemplate template = new PdfTemplate(boundBox.Size, false);

            // The stream bytes are read as ASCII and searched for the DA name text. If it is found
            // at index 40, the first 40 characters are copied unchanged into the new template
            // ahead of the list drawing.
            string actualValue = Encoding.ASCII.GetString(apStream.DataStream.ToArray());
            int exportValuesIdx = actualValue.IndexOf(PdfName.DA);

            if (exportValuesIdx >= 0)
            {
                if (!string.IsNullOrEmpty(actualValue))
                {
                    string prefix = actualValue.Substring(0, exportValuesIdx);

                    if (!string.IsNullOrEmpty(prefix))
                    {
                        ((IPdfStream)template.Graphics.StreamWriter).WriteString(prefix);
                    }
                }
            }
            else
            {
                // With no marker, a border is drawn instead. The inner rectangle is inset by 0.5
                // so a one-unit stroke stays inside the box. For example, a 100 by 20 box gives a
                // rectangle at (0.5, -0.5) of size 99 by -19.
                template.Graphics.StreamWriter.SetGraphicsState(PdfName.W);
                template.Graphics.StreamWriter.AppendRectangle(new RectangleF(0, 0, boundBox.Width, -boundBox.Height));
                template.Graphics.StreamWriter.SetLineDashPatern(false);

                //edge semi-transparent surronding border
                template.Graphics.StreamWriter.SetColorSpace(PdfName.CS_DEVICE_GRAY_PERSIST);
                template.Graphics.StreamWriter.AppendRectangle(new RectangleF(0.5f, -0.5f, boundBox.Width - 1, -(boundBox.Height - 1)));
                template.Graphics.StreamWriter.Stroke();
            }

            // The list drawing is wrapped between BMC and the end of the marked-content sequence,
            // with the graphics state saved first.
            template.Graphics.StreamWriter.Write(PdfName.BMC);
            template.Graphics.Save();
            PrepareForEditing(template.Graphics, fwi);
            template.Graphics.StreamWriter.EndMarkupSequence();

            // The old /N is removed before the new template is set, and the updated AP dictionary
            // is written back onto the widget.
            dict.RemoveName(PdfName.N);
            dict.SetOrRemove(PdfName.N, new PdfReferenceHolder(template));
            widgetDict.SetOrRemove(PdfName.AP, dict);
        }

        private void PrepareForEditing(PdfCanvas g, PdfFieldWidgetItem fwi)
        {
            PdfStyledFieldWidget.GraphicsProperties prop;

            GetGraphicsProperties(out prop, fwi);
            // Drawing happens in the template's own coordinates, so the rectangle is moved to the
            // origin.
            prop.Rect.Location = PointF.Empty;

            PdfAppearanceStyle winForm = new PdfAppearanceStyle(prop.Rect, prop.BackBrush, prop.ForeBrush,
                prop.Pen, prop.Style, prop.BorderWidth, prop.ShadowBrush, prop.RotationAngle, Flatten,
                PdfFieldWidgetTypes.ListBox);

            PdfListFieldItemCollection fieldItems = ToPdfListFieldItemCollection(Values);
            // The selected index decides which entry the renderer highlights.
            FormFieldRenderer.DrawListItems(g, winForm, fieldItems, SelectedIndex, prop.Font, prop.StringFormat);
        }

        internal override float GetFontHeight(PdfFontFamily family)
        {
            PdfListWidgetItemCollection items = this.Values;

            float result = 0; //result is the heighest font could set

            if (items.Count > 0)
            {
                // Every item text is measured at 12 points to find the widest one.
                PdfFontBase smallFont = new PdfFont(family, 12);

                float maxLenght = smallFont.MeasureString(items[0].Text).Width;
                int count = items.Count;

                for (int i = 1; i < count; i++)
                {
                    float lenght = smallFont.MeasureString(items[i].Text).Width;
                    maxLenght = maxLenght > lenght ? maxLenght : lenght;
                }

                // This scales 12 by the ratio of the usable width to the widest text. For example,
                // a width of 104 with border 1 leaves 100; a widest text of 200 gives 12 * 100 /
                // 200 = 6. An empty list returns 0.
                result = 12 * (Bounds.Size.Width - 4 * this.BorderWidth) / maxLenght;
                // Sizes above 12 are capped, so narrow texts never grow the font past 12.
                result = result > 12 ? 12 : result;
            }

            return result;
        }

        #endregion
    }
}

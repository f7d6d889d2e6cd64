/*
 * Wraps a loaded list-box form field and redraws its appearance from the field's list values. The
 * constructor builds Items with one entry per Kids widget, so Items and Kids stay index-aligned.
 * Draw and BeginSave both use DrawItem, which turns Values into field items and paints them with
 * the current SelectedIndex. BeginSave writes the drawn template into each widget's existing
 * normal appearance, or marks the form as needing appearances when none exists. GetFontHeight
 * picks an automatic font size that fits the widest value.
 */
using System;
using System.Drawing;

using LanvoDex.Graphics;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a list-box form field widget.
    /// </summary>
    public class PdfListBoxWidgetFieldWidget : PdfChoiceWidgetFieldWidget
    {
        /// <summary>
        /// Gets or sets a value indicating whether more than one item can be selected.
        /// </summary>
        /// <value>True if multiple items can be selected, false otherwise.</value>
        public bool MultiSelect
        {
            get
            {
                // Tests only the MultiSelect bit, so other flag bits do not affect the result.
                return ((this.Flags & Fields.FieldFlags.MultiSelect) != 0);
            }
            set
            {
                if (value)
                {
                    this.Flags |= Fields.FieldFlags.MultiSelect;
                }
                else
                {
                    this.Flags &= ~Fields.FieldFlags.MultiSelect;
                }
            }
        }

        /// <summary>     
        /// Get items
        /// </summary>
        public PdfListWidgetFieldItemCollection Items
        {
            get
            {
                return m_items;
            }
        }

        /// <summary>
        /// Each Kids entry is resolved and wrapped with its index. If an entry does not resolve to
        /// a dictionary, the item still gets a null widget, keeping positions aligned. When there
        /// are no Kids, Items stays empty.
        /// </summary>
        internal PdfListBoxWidgetFieldWidget(PdfDictionary dictionary, PdfDocumentWriter2 crossTable) : base(dictionary, crossTable)
        {
          
                PdfArray kids = Kids;
                m_items = new PdfListWidgetFieldItemCollection();
                if (kids != null)
                {
                    for (int i = 0; i < kids.Count; i++)
                    {
                        PdfDictionary widget = crossTable.ResolveObject(kids.GetItem(i)) as PdfDictionary;
                        PdfListFieldWidgetItem item = new PdfListFieldWidgetItem(this, i, widget);
                        m_items.AddItem(item);
                    }
                }
            
        }

        internal override void Draw()
        {
            base.Draw();
            RectangleF rect = Bounds;
            // Sized to the whole field; the multi-kid loop replaces it with one template per item.
            PdfTemplate template = new PdfTemplate(rect.Size);

            PdfArray kids = Kids;
            // Per-item drawing happens only with two or more kids. With one kid or none, the field
            // is drawn once on its own page. Each item's template is drawn on that item's page at
            // the field's Bounds location.
            if ((kids != null) && (kids.Count > 1))
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    PdfFieldWidgetItem item = Items[i];
                    template = new PdfTemplate(item.Size);
                    DrawItem(template.Graphics, item);
                    item.Page.Canvas.DrawTemplate(template, Bounds.Location);
                }
            }
            else
            {
                DrawItem(template.Graphics, null);
                Page.Canvas.DrawTemplate(template, Bounds.Location);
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
                    // Items[i] relies on Items having at least as many entries as Kids, which the
                    // constructor guarantees for Kids read at load time.
                    PdfDictionary widget = CrossTable.ResolveObject(kids.GetItem(i)) as PdfDictionary;
                    SetAppearance(widget, Items[i]);
                }                
            }
            else
            {
                // With no Kids, the field dictionary itself acts as the single widget.
                PdfDictionary widget = GetDictionary(Dictionary, CrossTable);
                SetAppearance(widget, null);
            }
        }

        private void SetAppearance(PdfDictionary widget, PdfFieldWidgetItem widgetItem)
        {
            PdfDictionary normalAppearance = null;
            // An existing AP entry is only refreshed: if it does not resolve to a dictionary or
            // has no N entry, the widget is left unchanged.
            if ((widget != null) && widget.ContainsKey("AP"))
            {
                normalAppearance = CrossTable.ResolveObject(widget.GetItem("AP")) as PdfDictionary;
                if ((normalAppearance == null) || !normalAppearance.ContainsKey("N"))
                {
                    return;
                }

                RectangleF boundingBox;
                if (widgetItem != null)
                {
                    // A kid is drawn at its own size; the single-widget case uses the field's
                    // Bounds.
                    boundingBox = widgetItem.Bounds;
                }
                else
                {
                    boundingBox = this.Bounds;                   
                }
                PdfTemplate normalTemplate = new PdfTemplate(boundingBox.Size);
                DrawItem(normalTemplate.Graphics, widgetItem);               

                // DN is dropped and N now points to the freshly drawn template, so the new
                // appearance replaces any earlier one.
                normalAppearance.Remove("DN");
                normalAppearance.SetItem("N", new PdfReferenceHolder(normalTemplate));
                widget.SetItem("AP", normalAppearance);
            }
            else
            {
                // Without an AP entry nothing is drawn. The viewer is asked to build appearances
                // instead, but only when the form allows setting the appearance dictionary.
                if (Form.SetAppearanceDictionary)
                {
                    Form.NeedAppearances = true;
                }
            }
        }

        private void DrawItem(PdfCanvas graphics, PdfFieldWidgetItem item)
        {
            PdfStyledFieldWidget.GraphicsProperties graph;
            GetGraphicsProperties(out graph, item);
            // Template coordinates start at the origin, so the rectangle is moved to 0,0 and keeps
            // only its size.
            graph.Rect.Location = PointF.Empty;

            FieldAppearance list = new FieldAppearance(
                  graph.Rect,
                  graph.BackBrush,
                  graph.ForeBrush,
                  graph.Pen,
                  graph.Style,
                  graph.BorderWidth,
                  graph.ShadowBrush,
                  graph.RotationAngle);

            Fields.PdfListFieldItemCollection values = GetFieldWidgetItems(Values);         
            // All values are painted, with the entry at SelectedIndex shown as selected.
            FormFieldPainter.DrawListItems(graphics, list, values, SelectedIndex, graph.Font, graph.StringFormat);
        }

        private Fields.PdfListFieldItemCollection GetFieldWidgetItems(PdfListWidgetItemCollection values)
        {
            // Copies only Text and Value from each widget item into a new collection for the
            // painter.
            Fields.PdfListFieldItemCollection items = new Fields.PdfListFieldItemCollection();
            foreach (PdfListWidgetItem item in values)
            {
                items.Add(new Fields.PdfListFieldItem(item.Text, item.Value));
            }           
            return items;
        }

        internal override float GetFontHeight(PdfFontFamily family)
        {
            // Returns 0 when Values is empty.
            float size = 0f;
            PdfListWidgetItemCollection items = Values;            
            if (items.Count > 0)
            {
                PdfFontBase font = new PdfFont(family, 12.0f);
                // Text is measured at 12 points to find the widest value, which is then scaled.
                float width = font.MeasureString(items[0].Text).Width;
                for (int i = 1, count = items.Count; i < count; i++)
                {
                    float itemWidth = font.MeasureString(items[i].Text).Width;
                    if (width < itemWidth)
                    {
                        width = itemWidth;
                    }
                }
                SizeF size1 = Bounds.Size;
                // For example, a field 100 wide with border 1 and a widest text of 192 gives 12 ×
                // (100 − 4) / 192 = 6. The size is capped at 12, so narrow text never enlarges the
                // font.
                size = 12.0f * (size1.Width - 4 * BorderWidth) / width;
                if (size > 12.0f)
                {
                    size = 12.0f;
                }
            }
            return size;
        }

        #region Fields
        
        /// <summary>
        /// Filled once in the constructor and never rebuilt when Kids change.
        /// </summary>
        PdfListWidgetFieldItemCollection m_items;
        #endregion
    }
}

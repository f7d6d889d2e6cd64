/*
 * Wraps a PDF combo box field dictionary and builds its appearance. The constructor makes one item
 * wrapper per entry of Kids, in the same order, so item i always matches kid i. Draw paints
 * templates straight onto page canvases, while BeginSave stores a fresh normal appearance stream
 * in each widget dictionary. Both paths end in the canvas overload of SetItemAppearance, which
 * reads DA from the widget or form dictionary, takes the font size from it, maps V to a display
 * text through CreateItems and writes one marked text block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using LanvoDex.Exceptions;
using LanvoDex.Fields;
using LanvoDex.General;
using LanvoDex.Graphics;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represets comobox field widget.
    /// </summary>
    public class PdfComboBoxWidgetFieldWidget: PdfChoiceWidgetFieldWidget
    {
        /// <summary>
        /// Filled once in the constructor with one entry per kid, in kid order; the shown code
        /// never changes it afterwards.
        /// </summary>
        private PdfComboBoxWidgetItemCollection m_items;

        #region Property
        /// <summary>
        /// Gets or sets the combo box is editable or not.
        /// </summary>
        /// <value><c>true</c> if editable; otherwise, <c>false</c>.</value>
        public bool Editable
        {
            get
            {
                // True when the Edit bit is set in the field flags, whatever the other bits are.
                return (Flags & FieldFlags.Edit) != 0;
            }
            set
            {
                // Sets or clears only the Edit bit and leaves all other flag bits as they were.
                if (value)
                    this.Flags |= FieldFlags.Edit;
                else
                    this.Flags &= ~FieldFlags.Edit;
            }
        }

        /// <summary>
        ///Gets the combo box items.
        /// </summary>
        /// <value>The combo box items.</value>
        public PdfComboBoxWidgetItemCollection WidgetItems
        {
            get
            {
                return this.m_items;
            }
        }
        /// <summary>
        /// Gets or sets the index of the selected.
        /// </summary>
        /// <value>The index of the selected.</value>
        internal int SelectedIndex
        {
            get
            {
                // Reports only the first entry of the array returned by GetSelectedIndex.
                return this.GetSelectedIndex()[0];
            }
            set
            {
                // Wraps the single index in a one-element array for the base setter.
                this.SetSelectedIndex(new int[] { value });
            }
        }
        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        /// <value>The selected value.</value>
        public string SelectedValue
        {
            get
            {
                return this.GetSelectedValue()[0];
            }
            set
            {
                this.SetSelectedValue(new string[] { value });
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Kids are walked in order, and each position i is passed on so every item knows its own
        /// index.
        /// </summary>
        internal PdfComboBoxWidgetFieldWidget(PdfDictionary widget, PdfCrossTable crossTable)
            : base(widget, crossTable)
        {
            var kids = this.Kids;
            m_items = new PdfComboBoxWidgetItemCollection();
            if (kids != null)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    // Kids may be indirect references, so each is resolved first; a kid that does
                    // not resolve to a dictionary is passed on as null.
                    var itemDictionary = crossTable.ResolveReference(kids[i]) as PdfDictionary;
                    var item = new PdfComboBoxWidgetWidgetItem(this, i, itemDictionary);
                    m_items.Add(item);
                }
            }
        }
        #endregion
        #region Methods
        internal override void Draw()
        {
            base.Draw();
            var widgetRect = this.Bounds;
            widgetRect.Location = PointF.Empty;
            string text = string.Empty;

            if (this.SelectedIndex != -1)
            {
                text = this.SelectedItem[0].Text;
            }
            else if (this.Dictionary.HasName(PdfDictionary.V))
            {
                text = (this.Dictionary.GetValue(PdfDictionary.V) as PdfString).ReadText();
            }

            // This template, sized to the field bounds, is used only in the single-widget branch
            // below.
            PdfTemplate fieldTemplate = new PdfTemplate(widgetRect.Size);
            PdfArray kids = this.Kids;
            // With more than one kid, each kid is painted at its own bounds on its own page; with
            // one kid or none, the whole field is painted once at the field bounds.
            if (kids != null && kids.Count > 1)
            {
                #region Item Appearance
                for (int i = 0; i < kids.Count; i++)
                {
                    // Indexing WidgetItems by kid position relies on the constructor having built
                    // one item per kid.
                    var item = this.WidgetItems[i];
                    fieldTemplate = new PdfTemplate(item.Size);
                    widgetRect = item.Bounds;
                    widgetRect.Location = PointF.Empty;
                    this.SetItemAppearance(fieldTemplate.Graphics, item);
                    // The template is placed at the item's page position, its bounds location, on
                    // the item's page.
                    item.Page.Canvas.DrawTemplate(fieldTemplate, item.Bounds.Location);
                }
                #endregion
            }
            else
            {
                #region FieldAppearance
                this.SetItemAppearance(fieldTemplate.Graphics, null);
                this.Page.Canvas.DrawTemplate(fieldTemplate, Bounds.Location);
                #endregion
            }
        }
        /// <summary>
        /// After the base save step, the normal appearance stream of every widget is rebuilt so the
        /// saved file shows the current value.
        /// </summary>
        internal override void BeginSave()
        {
            base.BeginSave();
            var kids = this.Kids;
            if (kids != null)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    var itemDictionary = this.CrossTable.ResolveReference(kids[i]) as PdfDictionary;
                    // Each kid dictionary is paired with the item that has the same index.
                    this.SetItemAppearance(itemDictionary, m_items[i]);
                }
            }
            else
            {
                // Without kids, the appearance goes on the dictionary returned by
                // GetWidgetDictionary, and no item is passed.
                var dictionary = this.GetWidgetDictionary(this.Dictionary, this.CrossTable);
                this.SetItemAppearance(dictionary, null);
            }
        }

        /// <summary>
        /// A null dictionary is skipped; otherwise an existing AP dictionary is reused, or a new
        /// one is created and attached.
        /// </summary>
        private void SetItemAppearance(PdfDictionary itemDictionary, PdfFieldWidgetItem item)
        {
            if (itemDictionary == null)
            {
                return;
            }
            PdfDictionary appearance;
            if (itemDictionary.HasName(PdfDictionary.Appearance))
            {
                appearance = this.CrossTable.ResolveReference(itemDictionary.GetValue(PdfDictionary.Appearance)) as PdfDictionary;
            }
            else
            {
                appearance = new PdfDictionary();
                itemDictionary.SetOrRemove(PdfDictionary.Appearance, appearance);
            }
            // Any old normal entry is removed before the new template reference is set.
            if (appearance.HasName(PdfDictionary.Normal))
            {
                appearance.RemoveName(PdfDictionary.Normal);
            }
            // The template size always comes from the field Bounds, even when an item is passed.
            var normal = Bounds;
            var fieldTemplate = new PdfTemplate(normal.Size);
            this.SetItemAppearance(fieldTemplate.Graphics, item);
            appearance.SetOrRemove(PdfDictionary.Normal, new PdfReferenceHolder(fieldTemplate));
        }

        /// <summary>
        /// Builds an appearance style from the graphics properties, with the rectangle moved to the
        /// origin, and draws only the border frame.
        /// </summary>
        private void DrawExistState(PdfCanvas canvas, PdfFieldWidgetItem fieldItem)
        {
            GraphicsProperties gp;
            this.GetGraphicsProperties(out gp, fieldItem);
            gp.Rect.Location = PointF.Empty;
            PdfAppearanceStyle style = new PdfAppearanceStyle(gp.Rect, gp.BackBrush, gp.ForeBrush, gp.Pen, gp.Style, gp.BorderWidth, gp.ShadowBrush, gp.RotationAngle);
            FormFieldRenderer.DrawBorderFrame(canvas, style);
        }
        private void SetItemAppearance(PdfCanvas canvas, PdfFieldWidgetItem fieldItem)
        {
            PdfDictionary dict;
            RectangleF bounds;
            float fontSize;
            if (fieldItem != null)
            {
                dict = fieldItem.Dictionary;
            }
            else
            {
                dict = this.Dictionary;
            }
            PdfDictionary formDictionary = this.FormWidget.Dictionary;
            bounds = new RectangleF(new PointF(0, 0), canvas.Size);
            // DA is read from the item dictionary, or from the field dictionary when no item is
            // given, and falls back to the form's DA.
            PdfString daString = dict.ResolveOrNull(PdfDictionary.DA, PdfDictionary.DA) as PdfString;
            if (daString == null)
            {
                daString = formDictionary.GetString(PdfDictionary.DA);
            }
            NumericPrimitive quadding = dict.ResolveOrNull(PdfDictionary.Q, PdfDictionary.Q) as NumericPrimitive;
            if (quadding == null)
            {
                quadding = new NumericPrimitive(formDictionary.GetInt(PdfDictionary.Q));
            }
            // Stays 0 when there is no DA or it holds no font operator, so the text is then not
            // moved upward.
            fontSize = 0f;

            if (daString != null)
            {
                ContentParser parser = new ContentParser(daString.GetCachedBytes());
                IContentElementList operations = parser.Parse();
                foreach (ContentOperation operation in operations)
                {
                    if (operation.OperatorName == PdfOperators.Font)
                    {
                        // The font operator's second operand is its size; for a DA of "/Helv 12 Tf
                        // 0 g", fontSize becomes 12. If there are several font operators, the last
                        // one wins.
                        fontSize = float.Parse(operation.Operands[1], CultureInfo.InvariantCulture);
                    }
                }
            }

            PdfString text = new PdfString(string.Empty);
            IPdfPrimitive value = dict.GetValue(PdfDictionary.V);
            // V may be an array, and then only its first element counts; an empty array is treated
            // like a missing V.
            if (value is PdfArray)
            {
                value = (value as PdfArray).Count > 0 ? (value as PdfArray)[0] : null;
            }
            if (value != null)
            {
                // V is compared with each item's export Value, and the matching item's Text is
                // shown; if several items match, the last one wins.
                foreach (PdfListWidgetItem item in this.CreateItems())
                {
                    if (item.Value.Equals((value as PdfString).ReadText()))
                    {
                        text = new PdfString(item.Text);
                    }
                }
            }

            // The block is marked as an Artifact and clipped to the canvas rectangle.
            canvas.StreamWriter.BeginMarkupSequence(PdfDictionary.Artifact);
            canvas.StreamWriter.SaveGraphicsState();
            canvas.StreamWriter.AppendRectangle(bounds);
            canvas.StreamWriter.SetClipping(false);
            canvas.StreamWriter.BeginText();
            // The DA bytes are copied into the text object as they are, so its font and color
            // operators apply to the text shown below.
            if (daString != null)
            {
                ((IPdfStream)canvas.StreamWriter).WriteBytes(daString.GetCachedBytes());
            }
            ((IPdfStream)canvas.StreamWriter).WriteString(PdfOperators.NewLine);

            // An empty text still writes an empty BT/ET block, keeping the stream's structure the
            // same.
            if (!string.IsNullOrEmpty(text.ReadText()))
            {
                canvas.StreamWriter.MoveTextPosition(0f, fontSize);
                canvas.StreamWriter.ShowText(text);
            }
            canvas.StreamWriter.EndText();
            canvas.StreamWriter.RestoreGraphicsState();
            canvas.StreamWriter.EndMarkupSequence();
        }
        /// <summary>
        /// Measures each selected item's text at 12 points, takes the widest after sorting, and
        /// scales 12 so that width fits the bounds width minus four border widths. For a width of
        /// 100, a border of 1 and a widest text of 48, the result is 12 × 96 / 48 = 24.
        /// </summary>
        internal override float GetFontHeight(PdfFontFamily family)
        {
            float heigh = 0f;
            List<float> widths = new List<float>();

            foreach (PdfListWidgetItem item in this.SelectedItem)
            {
                PdfFont font = new PdfFont(family,12f);
                widths.Add(font.MeasureString(item.Text).Width);
            }
            widths.Sort();
            heigh = 12 * (this.Bounds.Size.Width - 4 * this.BorderWidth) / widths[widths.Count - 1];
            return heigh;
        }
        #endregion
    }
}

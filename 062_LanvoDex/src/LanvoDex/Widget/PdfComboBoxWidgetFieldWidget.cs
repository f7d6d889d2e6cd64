/*
 * Wraps a PDF combo box field dictionary as a widget with one item per entry of its Kids array,
 * kept in the same index order as Kids. Draw picks the display text (the selected item's text,
 * else the DV default, else empty) and paints it over a border background into templates placed on
 * the page canvas. BeginSave replaces each widget's normal appearance stream with a freshly drawn
 * background template, or sets the form's NeedAppearances when no appearance dictionary exists.
 * Both paths share DrawBackground, which takes a null item to mean the field itself.
 */
using System;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Actions;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a ComboBox widget field.
    /// </summary>
    public class PdfComboBoxWidgetFieldWidget : PdfChoiceWidgetFieldWidget
    {
		#region Variables
		float width;
        long[] selectedIndex;
        string selectedValue;
        string[] selectedValues;
        PdfComboBoxWidgetItemCollection widgetItems;
        #endregion

        #region Properties       
        public bool Editable
        {
            get
            {
                return (FieldFlags.Edit & this.Flags) != 0;
            }
            set
            {
                // Sets or clears only the Edit bit; the other flag bits are left unchanged.
                if (value) this.Flags |= FieldFlags.Edit;
                else this.Flags &= ~FieldFlags.Edit;
            }
        }
        public PdfComboBoxWidgetItemCollection WidgetItems 
        {
            get
            {
                return widgetItems;
            }
        }
         //<summary>
         //Gets or sets the selected index of the item.
         //</summary>
        internal int SelectedIndex
        {
            get
            {
				// Exposes only the first entry of the selection array, and the setter passes a
				// one-element array.
				return GetSelectedIndex()[0];
            }
            set
            {
				SetSelectedIndex(new int[]{value});
            }
        }
		/// <summary>
		/// Gets or sets selected value.
		/// </summary>
		public string SelectedValue 
		{
			get
			{
				// Like SelectedIndex, this reads only the first entry and the setter wraps the
				// value in a one-element array.
				return GetSelectedValue()[0];
			}
			set
			{
				SetSelectedValue(new string[]{value});
			}
		}
        #endregion

        #region Constructors
        internal PdfComboBoxWidgetFieldWidget(PdfDictionary dic, PdfDocumentWriter2 crossTable)
            : base(dic, crossTable)
        {
            PdfArray opt = this.Kids;
            widgetItems = new PdfComboBoxWidgetItemCollection();
            if (opt != null)
            {
                for (int i = 0; i < opt.Count; i++)
                {
                    // The cast yields null when the resolved object is not a dictionary, and that
                    // null is passed to the item along with its index.
                    PdfDictionary entry = crossTable.ResolveObject(opt[i]) as PdfDictionary;
                    PdfComboBoxWidgetWidgetItem item =
                        new PdfComboBoxWidgetWidgetItem(this, i, entry);
                    widgetItems.Add(item);
                }
            }
        }
       
        #endregion

        #region Overrides
        internal override void Draw()
        {           
            base.Draw();

            RectangleF r = this.Bounds;
            // The template has its own coordinate space, so the rectangle starts at the origin and
            // the template is later placed at Bounds.Location.
            r.Location = PointF.Empty;

            string s = string.Empty;
            // The getter re-reads the selection on each access. With no selection, the DV entry is
            // cast to PdfString, and the text stays empty when DV is absent.
            if (SelectedIndex != -1)
            {
                s = this.SelectedItem[0].Text;
            }
            else if (this.Dictionary.ContainsKey(PdfName.DV))
            {
                s = (this.Dictionary[PdfName.DV] as PdfString).Text;
            }
            PdfTemplate tmpl = new PdfTemplate(r.Size);
            PdfArray opt = this.Kids;
            // With two or more kids, each item is drawn in its own template on its own page with
            // the same text, and the method returns before the field-level drawing below. A single
            // kid or no Kids falls through to one template on the field's page.
            if (opt != null && opt.Count > 1)
            {
                for (int i = 0; i < opt.Count; i++)
                {
                    PdfFieldWidgetItem item = this.widgetItems[i];
                    PdfTemplate child = new PdfTemplate(item.Size);
                    RectangleF rect = item.Bounds;
                    rect.Location = PointF.Empty;
                    DrawBackground(child.Graphics, item);
                    child.Graphics.DrawString(s, item.Font,
                        item.ForeBrush, rect, item.StringFormat);
                    item.Page.Canvas.DrawTemplate(child, item.Bounds.Location);
                }
                return;
            }
            DrawBackground(tmpl.Graphics, null);
            tmpl.Graphics.DrawString(s, this.Font, ForeBrush, r, StringFormat);
            this.Page.Canvas.DrawTemplate(tmpl, Bounds.Location);
        }

        internal override void BeginSave()
        {      
            base.BeginSave();
            PdfArray opt = this.Kids;
            if (opt != null)
            {
                for (int i = 0; i < opt.Count; i++)
                {
                    // Kids entries and WidgetItems are paired by index, matching the order built
                    // in the constructor.
                    PdfDictionary entry = CrossTable.ResolveObject(opt[i]) as PdfDictionary;
                    this.SetWidgetAppearance(entry, this.WidgetItems[i]);
                }
            }
            else
            {
                // Without Kids, the widget annotation is taken from the field's own dictionary.
                PdfDictionary child = WidgetAnnotation(this.Dictionary, this.CrossTable);
                SetWidgetAppearance(child, null);
            }
        }

        private void SetWidgetAppearance(PdfDictionary widget, PdfFieldWidgetItem item)
        {
            // Only an existing AP dictionary with an N entry is rewritten. The new template holds
            // just the border and background and is sized from the field's Bounds.
            if (widget != null && widget.ContainsKey(PdfName.AP))
            {
                PdfDictionary ap = CrossTable.ResolveObject(widget[PdfName.AP]) as PdfDictionary;
                if (ap != null && ap.ContainsKey(PdfName.N))
                {
                    RectangleF r = this.Bounds;
                    PdfTemplate tmpl = new PdfTemplate(r.Size);
                    DrawBackground(tmpl.Graphics, item);
                    ap.Remove(PdfName.N);
                    ap[PdfName.N] = new PdfReferenceHolder(tmpl);
                    widget[PdfName.AP] = ap;
                }
            }
            else if (this.Form.SetAppearanceDictionary)
            {
                // When no AP entry exists, the form is marked so that viewers build the
                // appearances themselves.
                this.Form.NeedAppearances = true;
            }
        }

        private void DrawBackground(PdfCanvas canvas, PdfFieldWidgetItem item)
        {
            PdfStyledFieldWidget.GraphicsProperties gp;
            this.GetGraphicsProperties(out gp, item);
            // The rectangle is moved to the origin because it is drawn inside a template or item
            // canvas.
            gp.Rect.Location = PointF.Empty;
            FieldAppearance appearance = new FieldAppearance(gp.Rect, gp.BackBrush, gp.ForeBrush,
                gp.Pen, gp.Style, gp.BorderWidth, gp.ShadowBrush, gp.RotationAngle);
            FormFieldPainter.DrawFieldBorder(canvas, appearance);
        }

        internal override float GetFontHeight(PdfFontFamily family)
        {
            List<float> width = new List<float>();
            foreach (PdfListWidgetItem item in this.SelectedItem)
            {
                PdfFont f = new PdfFont(family, 12);
                width.Add(f.MeasureString(item.Text).Width);
            }
            width.Sort();
            float height = 0;
            // Each selected text is measured at 12 points, and the widest one is scaled to fit the
            // inner width. For example, a field width of 108 with border 1 and a widest width of
            // 50 gives 12 * 104 / 50 = 24.96.
            height = 12 * (this.Bounds.Size.Width - 4 * this.BorderWidth) / width[width.Count - 1];
            return height;
        }
        #endregion
    }
}

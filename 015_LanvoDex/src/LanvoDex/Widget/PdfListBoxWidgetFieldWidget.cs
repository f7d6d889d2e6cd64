/*
 * Wraps a loaded list-box form field so its multi-select flag, per-widget items and appearance can
 * be read and regenerated. The constructor builds one item per entry in Kids. Draw paints the
 * option list onto page canvases, while BeginSave writes fresh appearance templates into the
 * widget dictionaries. Both paths go through DrawAppearance, which renders Values with the current
 * SelectedIndex into a template sized to the field or item bounds.
 */
namespace LanvoDex.Widget {
	using LanvoDex.Actions;
	using LanvoDex.Graphics;
	using LanvoDex.Fields;
	using System.Drawing;
	
	public class PdfListBoxWidgetFieldWidget : PdfChoiceWidgetFieldWidget {
		PdfListWidgetFieldItemCollection items;
		
		public bool MultiSelect {
			get {
				// Reads and toggles a single bit of Flags, leaving every other flag unchanged.
				return ((FieldFlags.MultiSelect & this.Flags) != 0);
			}
			set {
				if (value) {
					this.Flags = (this.Flags | FieldFlags.MultiSelect);
				}
				else {
					this.Flags = (this.Flags & ~(FieldFlags.MultiSelect));
				}
			}
		}
		
		public PdfListWidgetFieldItemCollection Items {
			get {
				return this.items;
			}
		}
		
		internal PdfListBoxWidgetFieldWidget(PdfObjectDictionary dictionary, PdfFileWriter crossTable) : 
				base(dictionary, crossTable) {
			PdfArray2 kids = this.Kids;
			this.items = new PdfListWidgetFieldItemCollection();
			if ((kids != null)) {
				for (int i = 0; (i < kids.ItemCount()); i = (i + 1)) {
					// Item index i matches the kid position, which Draw and BeginSave rely on when
					// they index Items by kid number.
					PdfObjectDictionary annotDict = (crossTable.WriteObject(kids.GetItem(i)) as PdfObjectDictionary);
					PdfListFieldWidgetItem item = new PdfListFieldWidgetItem(this, i, annotDict);
					this.items.AddItem(item);
				}
			}
		}
		
		internal override void Draw() {
			base.Draw();
			System.Drawing.RectangleF widgetBounds = this.Bounds;
			LanvoDex.Graphics.PdfTemplate widgetTmplt = new LanvoDex.Graphics.PdfTemplate(widgetBounds.Size);
			PdfArray2 kids = this.Kids;
			// A single kid falls through to one drawing on the field's own page, the same as
			// having no kids.
			if (((kids != null) 
						&& (kids.ItemCount() > 1))) {
				for (int ind = 0; (ind < kids.ItemCount()); ind = (ind + 1)) {
					PdfFieldWidgetItem item = this.Items[ind];
					LanvoDex.Graphics.PdfTemplate itemTmplt = new LanvoDex.Graphics.PdfTemplate(item.Size);
					this.DrawAppearance(itemTmplt.Graphics, item);
					// Each item template is drawn on the item's page but placed at the field's
					// Bounds location, not the item's.
					item.Page.Canvas.DrawTemplate(itemTmplt, this.Bounds.Location);
				}
				return;
			}
			this.DrawAppearance(widgetTmplt.Graphics, null);
			this.Page.Canvas.DrawTemplate(widgetTmplt, this.Bounds.Location);
		}
		
		internal override void BeginSave() {
			base.BeginSave();
			PdfArray2 kids = this.Kids;
			if ((kids != null)) {
				for (int i = 0; (i < kids.ItemCount()); i = (i + 1)) {
					PdfObjectDictionary widget = (this.CrossTable.WriteObject(kids.GetItem(i)) as PdfObjectDictionary);
					this.SetAppearance(widget, this.Items[i]);
				}
				return;
			}
			PdfObjectDictionary fieldDictionary = this.Dictionary;
			PdfObjectDictionary fieldWidget = this.GetWidgetDictionary(fieldDictionary, this.CrossTable);
			this.SetAppearance(fieldWidget, null);
		}
		
		void SetAppearance(PdfObjectDictionary widget, PdfFieldWidgetItem item) {
			PdfObjectDictionary appearance;
			System.Drawing.RectangleF itemBounds;
			LanvoDex.Graphics.PdfTemplate tmplt;
			if (((widget == null) 
						|| (widget.ContainsName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9)) == false))) {
				if (this.Form.SetAppearanceDictionary) {
					this.Form.NeedAppearances = true;
				}
				return;
			}
			string name = LanvoDex.Actions.PdfNamedAction.DecodeString("", 9);
			appearance = (this.CrossTable.WriteObject(widget.GetValue(name)) as PdfObjectDictionary);
			// The resolved dictionary must itself hold an entry under the same name, otherwise the
			// widget is left as it was.
			if (((appearance == null) 
						|| (appearance.ContainsName(name) == false))) {
				return;
			}
			if ((item == null)) {
				itemBounds = this.Bounds;
			}
			else {
				itemBounds = item.Bounds;
			}
			tmplt = new LanvoDex.Graphics.PdfTemplate(itemBounds.Size);
			this.DrawAppearance(tmplt.Graphics, item);
			// The old entry is removed, then the new template is stored as an indirect reference
			// and the dictionary is put back on the widget.
			appearance.RemoveName(name);
			appearance.PutEntry(name, new IndirectObjectEntry(tmplt));
			widget.PutEntry(name, appearance);
			this.Form.SetAppearanceDictionary = true;
		}
		
		void DrawAppearance(LanvoDex.Graphics.PdfCanvas canvas, PdfFieldWidgetItem item) {
			PdfStyledFieldWidget.GraphicsProperties graphProps;
			this.GetGraphicsProperties(out graphProps, item);
			// The location is zeroed so painting starts at the template origin; callers position
			// the finished template themselves.
			graphProps.Rect.Location = System.Drawing.PointF.Empty;
			FieldPaintContext data = new FieldPaintContext(graphProps.Rect, graphProps.BackBrush, graphProps.ForeBrush, graphProps.Pen, graphProps.Style, graphProps.BorderWidth, graphProps.ShadowBrush, graphProps.RotationAngle);
			// The options always come from the field's Values; item only changes the graphics
			// properties.
			LanvoDex.Fields.PdfListFieldItemCollection itms = this.ConvertItems(this.Values);
			FieldAppearanceRenderer.DrawListItems(canvas, data, itms, this.SelectedIndex, graphProps.Font, graphProps.StringFormat);
		}
		
		LanvoDex.Fields.PdfListFieldItemCollection ConvertItems(PdfListWidgetItemCollection values) {
			LanvoDex.Fields.PdfListFieldItemCollection ret = new LanvoDex.Fields.PdfListFieldItemCollection();
			foreach (PdfListWidgetItem itm in values) {
				ret.Add(new LanvoDex.Fields.PdfListFieldItem(itm.Text, itm.Value));
			}
			return ret;
		}
		
		internal override float GetFontHeight(LanvoDex.Graphics.PdfFontFamily family) {
			PdfListWidgetItemCollection items = this.Values;
			float height = 0f;
			// With no options the method returns 0.
			if ((items.Count > 0)) {
				LanvoDex.Graphics.PdfFontBase font = new LanvoDex.Graphics.PdfFont(family, 12f);
				float area = font.MeasureString(items[0].Text).Width;
				for (int i = 1; (i < items.Count); i = (i + 1)) {
					float newArea;
					newArea = font.MeasureString(items[i].Text).Width;
					if ((area < newArea)) {
						area = newArea;
					}
				}
				// Scales size 12 by available width over the widest text: widest 80 at size 12 and
				// width 100 with border 1 gives 12*(100-4)/80 = 14.4, capped to 12; width 50 gives
				// 12*46/80 = 6.9.
				height = ((12f * (this.Bounds.Size.Width - (4 * this.BorderWidth))) 
							/ area);
				if ((height > 12)) {
					height = 12;
				}
			}
			return height;
		}
	}
}

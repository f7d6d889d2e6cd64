/*
 * Exposes a check box form field whose checked state lives in per-widget items when they exist,
 * and otherwise in the field dictionary. The base constructor builds one item per kid, or one for
 * the field itself, through GetItem. Draw and BeginSave then walk the same kids by index, pairing
 * kid i with item i, to paint states on page canvases or to write appearance streams before
 * saving.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Fields;
using LanvoDex.Graphics;
namespace LanvoDex.Widget
{    
    public partial class PdfCheckBoxWidgetFieldWidget : PdfStateFieldWidget
    {
        private const string PdfHeadField = "4";
        /// <summary>
        /// Reads the item at DefaultIndex, so false is returned when there are no items. Writes are
        /// dropped silently when the field is read-only, and each accepted write sets
        /// Form.SetAppearanceDictionary, which WriteAppearance later reads to decide whether to
        /// raise NeedAppearances.
        /// </summary>
        public bool Checked
        {
            get
            {
                bool isChecked = false;
                if (WidgetWidgetItems.Count > 0)
                {
                    isChecked = WidgetWidgetItems[DefaultIndex].Checked;
                }
                return isChecked;
            }
            set
            {
                if ((Flags & FieldFlags.ReadOnly) != 0)
                {
                    return;
                }
                if (WidgetWidgetItems.Count > 0)
                {
                    WidgetWidgetItems[DefaultIndex].Checked = value;
                }
                else
                {
                    SetCheckedStatus(value);
                }
                Form.SetAppearanceDictionary = true;
            }
        }
        public PdfCheckBoxWidgetWidgetItemCollection WidgetWidgetItems
        {
            get
            {
                // Returns null if the base collection is of another type; the constructor here
                // supplies this type.
                return WidgetItems as PdfCheckBoxWidgetWidgetItemCollection;
            }
        }    
        internal PdfCheckBoxWidgetFieldWidget(PdfDictionary dictionary,PdfDocumentWriter2 crossTable)
            :base(dictionary,crossTable,new PdfCheckBoxWidgetWidgetItemCollection())
        {
        }

        /// <summary>
        /// Called from the base constructor for each kid, before this class's constructor body
        /// runs.
        /// </summary>
        internal override PdfStateWidgetItem GetItem(int index, PdfDictionary itemDictionary)
        {
            PdfCheckBoxWidgetWidgetItem item = new PdfCheckBoxWidgetWidgetItem(this, index,itemDictionary);
            return item;
        }
        internal override void Draw()
        {
            base.Draw();
            PdfArray kids = Kids;
            if (kids != null)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    PdfCheckBoxWidgetWidgetItem item = WidgetWidgetItems[i];
                    // Each item is drawn on its own page with its checked or unchecked appearance.
                    DrawState(item.Page.Canvas, item.Checked ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked, item);
                }
                return;
            }
            // Without kids the field dictionary is itself the widget, so the field's own page and
            // state are used with no item.
            DrawState(Page.Canvas,Checked ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked, null);
        }    
        internal override void BeginSave()
        {
            base.BeginSave();
            PdfArray kids = Kids;
            if (kids != null)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    // Kid i is resolved to its widget dictionary and paired with item i.
                    PdfDictionary appearanceStates1 = CrossTable.ResolveObject(kids.GetElement(i)) as PdfDictionary;
                    WriteAppearance(appearanceStates1,WidgetWidgetItems[i]);
                }
                return;
            }
            PdfDictionary appearanceStates = GetWidgetDictionary(Dictionary, CrossTable);
            WriteAppearance(appearanceStates, null);
        }    
    }
}

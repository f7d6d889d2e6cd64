/*
 * Base for form fields with on and off states, such as check boxes, that keep a list of per-widget
 * items. The constructor fills that list through the derived GetItem, making one item per kid or a
 * single item for the field dictionary. ReadStateName finds a widget's on-state name from its AS
 * entry or its normal appearance dictionary. CreateState, DrawState and WriteAppearance use that
 * name to fetch or generate appearance streams, and SetItemChecked uses it to keep items that
 * share an on-state in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Fields;
namespace LanvoDex.Widget
{
    public abstract class PdfStateFieldWidget : PdfStyledFieldWidget
    {
        /// <summary>
        /// Derived classes return the item type that matches their own collection; it is called
        /// from the constructor.
        /// </summary>
        internal abstract  PdfStateWidgetItem GetItem(int index,PdfDictionary itemDictionary);
        private PdfStateWidgetItemCollection m_WidgetItems;
        /// <summary>
        /// Set while SetItemChecked updates the other items, so that a nested call returns at once.
        /// </summary>
        private bool m_Updating;
        public PdfStateWidgetItemCollection WidgetItems
        {
            get
            {
                return m_WidgetItems;
            }
        }
         internal PdfStateFieldWidget(PdfDictionary dictionary,PdfDocumentWriter2 crossTable,PdfStateWidgetItemCollection items)
            :base(dictionary,crossTable)
        {
            if(crossTable == null)
                throw new ArgumentNullException("crossTable");
            if(dictionary == null)
                throw new ArgumentNullException("dictionary");
            if(items == null)
                throw new ArgumentNullException("items");
            PdfArray kids = Kids;
            m_WidgetItems  =items;
            if(kids != null)
            {
                for(int i =0;i< kids.Count;i++)
                {
                    // Kid entries may be references, so each is resolved to its widget dictionary
                    // before an item is made for it.
                    PdfDictionary itemDictionary = crossTable.ResolveReference(kids.GetElement(i)) as PdfDictionary;
                    PdfStateWidgetItem item = GetItem(i,itemDictionary);
                    m_WidgetItems.AddItem(item);
                }    
                return;
            }
            // No kids means the field dictionary is itself the widget, which gives one item at
            // index 0.
            PdfStateWidgetItem item2 = GetItem(0,dictionary);
            m_WidgetItems.AddItem(item2);
         }    
        private PdfTemplate CreateState(PdfCheckFieldState state, PdfStateWidgetItem item)
        {
            string name;
            PdfDictionary appearance;
            if (item != null)
            {
                appearance = item.Dictionary;
            }
            else
            {
                appearance = Dictionary;
            }
            // Only Checked maps to the on-state name; Unchecked and both pressed states read the
            // Off stream.
            if (state == PdfCheckFieldState.Checked)
            {
                name = ReadStateName(appearance, CrossTable);
            }
            else
            {
                name = PdfName.Off.Value;
            }
            // The stream is looked up as AP, then N, then the state name. The result is null when
            // the named entry is missing or is not a content stream.
            PdfDictionary appearanceStates = PdfDocumentWriter2.Dereference(appearance.GetValue(PdfName.AP.Value)) as PdfDictionary;
            PdfDictionary appearanceDictionary = PdfDocumentWriter2.Dereference(appearanceStates.GetValue(PdfName.N.Value)) as PdfDictionary;
            ContentStream stream = PdfDocumentWriter2.Dereference(appearanceDictionary.GetValue(name)) as ContentStream;
            if (stream != null)
            {
                return new PdfTemplate(stream);
            }
            return null;
        }
        protected void SetCheckedStatus(bool @value)
        {
            // Turning the state on writes the on-state name to AS and DV; turning it off removes
            // AS.
            if (@value)
            {
                string state = ReadStateName(Dictionary, CrossTable);
                Dictionary.SetName(PdfName.AS.Value, state);
                Dictionary.SetItem(PdfName.DV.Value, new PdfName(state));
            }
            else
            {
                Dictionary.Remove(PdfName.AS.Value);
                Dictionary.SetItem(PdfName.DV.Value, new PdfName(PdfName.AS.Value));
            }
            Changed = true;
        }
        /// <summary>
        /// Returns the AS name if it is present and not Off. Otherwise it returns the first key of
        /// the normal appearance dictionary other than Off, and otherwise an empty string. For AS =
        /// Off and N keys Off and Yes, the result is Yes.
        /// </summary>
        internal static string ReadStateName(PdfDictionary dictionary, PdfDocumentWriter2 table)
        {
            string state = string.Empty;
            PdfName curstate = null;
            if (dictionary.ContainsKey(PdfName.AS.Value))
            {
                curstate = (table.ResolveReference(dictionary.GetValue(PdfName.AS.Value))) as PdfName;
                if (curstate != null && curstate.GetValue() != PdfName.Off.Value)
                    state = curstate.GetValue();
            }
            if (state == string.Empty && dictionary.ContainsKey(PdfName.AP.Value))
            {
                PdfDictionary aP = (table.ResolveReference(dictionary.GetValue(PdfName.AP.Value))) as PdfDictionary;
                if (aP.ContainsKey(PdfName.N.Value))
                {
                    IndirectReference rN = table.GetObjectId(aP.GetValue(PdfName.N.Value));
                    PdfDictionary normalStates = (table.ResolveReference(rN)) as PdfDictionary;
                    List<object> list = new List<object>();
                    // Keys are copied to a list first and scanned in the order the dictionary
                    // yields them, so the first key that is not Off wins.
                    foreach (PdfName o in normalStates.GetKeys())
                        list.Add(o);
                    for (int i = 0; i < list.Count; i++)
                    {
                        curstate = list[i] as PdfName;
                        if (curstate != null && curstate.GetValue() != PdfName.Off.Value)
                            return curstate.GetValue();
                    }
                }
            }
            return state;
        }

        /// <summary>
        /// Every item other than selectedItem is set to newState only if its on-state equals state,
        /// and is unchecked otherwise. With on-states A, B, A, selecting item 0 with state A and
        /// newState true checks item 2 and unchecks item 1.
        /// </summary>
        internal void SetItemChecked(PdfStateWidgetItem selectedItem, string state, bool newState)
        {
            int i;
            int count ;
            PdfStateWidgetItem item;
            bool value;
            if (m_Updating)
            {
                return;
            }
            m_Updating = true;
            count  = m_WidgetItems.Count;
            for (i = 0; i < count; i++)
            {
                item = m_WidgetItems[i];
                if (item == selectedItem)
                    continue;
                value = ReadStateName(item.Dictionary, CrossTable) == state;
                item.Checked = value ? newState : false;
            }
            m_Updating = false;
        }    

        /// <summary>
        /// Without an AP entry no streams are made. Instead NeedAppearances is raised on the form,
        /// but only once a Checked write has set SetAppearanceDictionary.
        /// </summary>
        internal void WriteAppearance(PdfDictionary dictionary, PdfCheckBoxWidgetWidgetItem item)
        {
            if (dictionary == null || !dictionary.ContainsKey(PdfName.AP.Value))
            {
                if (Form.SetAppearanceDictionary)
                {
                    Form.NeedAppearances = true;
                }
                return;
            }
            PdfDictionary appearanceStates = CrossTable.ResolveObject(dictionary.GetValue(PdfName.AP.Value)) as PdfDictionary;
            // Normal streams are generated only when the N key is present but does not resolve to
            // a dictionary. Down streams are generated when D is absent or not a dictionary.
            // Existing state dictionaries are kept.
            if (appearanceStates != null && appearanceStates.ContainsKey(PdfName.N.Value))
            {
                string onState;
                if (item != null)
                    onState = ReadStateName(item.Dictionary, item.CrossTable);
                else
                    onState = ReadStateName(Dictionary, CrossTable);
                RectangleF bounds;
                if (item != null)
                    bounds = item.Bounds;
                else
                    bounds = Bounds;
                SizeF size = bounds.Size;
                PdfDictionary appearanceStates1 = PdfDocumentWriter2.Dereference(appearanceStates.GetValue(PdfName.N.Value)) as PdfDictionary;
                if (appearanceStates1 == null)
                {
                    appearanceStates1 = new PdfDictionary();
                    PdfTemplate newState = new PdfTemplate(size);
                    PdfTemplate @checked = new PdfTemplate(size);
                    // The checked drawing is stored under the on-state name and the unchecked
                    // drawing under Off, both sized to the widget bounds.
                    DrawState(newState.Graphics, PdfCheckFieldState.Checked, item);
                    DrawState(@checked.Graphics, PdfCheckFieldState.Unchecked, item);
                    appearanceStates1.SetItem(PdfName.Off.Value, new PdfReferenceHolder(@checked));
                    appearanceStates1.SetItem(onState, new PdfReferenceHolder(newState));
                    appearanceStates.SetProperty(PdfName.N.Value, new PdfReferenceHolder(appearanceStates1));
                }
                PdfDictionary downStates1 = PdfDocumentWriter2.Dereference(appearanceStates.GetValue(PdfName.D.Value)) as PdfDictionary;
                if (downStates1 == null)
                {
                    downStates1 = new PdfDictionary();
                    PdfTemplate down1 = new PdfTemplate(size);
                    PdfTemplate down2 = new PdfTemplate(size);
                    // Down appearances follow the same pattern using the pressed states.
                    DrawState(down1.Graphics, PdfCheckFieldState.PressedChecked, item);
                    DrawState(down2.Graphics, PdfCheckFieldState.PressedUnchecked, item);
                    downStates1.SetItem(PdfName.Off.Value, new PdfReferenceHolder(down2));
                    downStates1.SetItem(onState, new PdfReferenceHolder(down1));
                    appearanceStates.SetProperty(PdfName.D.Value, new PdfReferenceHolder(downStates1));
                }
            }
            // The resolved AP dictionary is stored back directly on the widget dictionary.
            dictionary.SetItem(PdfName.AP.Value, appearanceStates);
        }    
        internal void DrawState(PdfCanvas canvas,PdfCheckFieldState state,PdfStateWidgetItem item)
        {
            GraphicsProperties outProperties;
            GetGraphicsProperties(out outProperties, item);
            // When the field is not flattened, the rectangle's location is reset to the origin.
            if (!Flatten)
            {
                outProperties.Rect.Location = PointF.Empty;
            }
            FieldAppearance info = new FieldAppearance(outProperties.Rect, outProperties.BackBrush, outProperties.ForeBrush, outProperties.Pen, outProperties.Style, outProperties.BorderWidth, outProperties.ShadowBrush, outProperties.RotationAngle);
            canvas.StreamWriter.SetTextRenderingMode(TextRenderingMode.Fill);
            PdfTemplate template = CreateState(state, item);
            // If no stored stream exists for the state, nothing is drawn.
            if (template == null)
            {
                return;
            }

            RectangleF bounds;
            if(item != null)
                bounds =item.Bounds;
            else
                bounds =Bounds;
            // The template is placed at the item's bounds, or at the field's bounds when item is
            // null.
            canvas.DrawTemplate(template, bounds.Location);
        }    
    }
}

 /*
  * Base for fields whose widgets switch between an on state and Off. The constructor turns each
  * kid dictionary, or the field dictionary alone when there are no kids, into an item through the
  * abstract GetItem and stores it in the supplied collection. ResolveStateName finds a widget's
  * on-state name, and the other members build on it: SetCheckedStatus writes V,
  * SetItemCheckedState keeps sibling items consistent, GetStateTemplate picks the normal
  * appearance stream for a state, and DrawStateAppearance and CreateItemAppearance paint and build
  * appearances.
  */
 using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using LanvoDex.Fields;
using LanvoDex.Graphics;


namespace LanvoDex.Widget
{
    public abstract class PdfStateFieldWidget : PdfStyledFieldWidget
    {
        #region Fields

        /// <summary>
        /// Filled once in the constructor; each item's index equals the index of its kid.
        /// </summary>
        PdfStateWidgetItemCollection widgetItems;

        /// <summary>
        /// Check field is changing.
        /// </summary>
        bool isChangingState;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the collection of <see cref="PdfStateWidgetItem"/>.
        /// </summary>
        public PdfStateWidgetItemCollection WidgetItems { get { return widgetItems; } }
        #endregion  

        #region Constructors

        
        internal PdfStateFieldWidget(PdfObjectDictionary dictionary, PdfFileWriter crossTable, PdfStateWidgetItemCollection widgetItems)
            : base(dictionary, crossTable)
        {
            if (crossTable == null)
                throw new ArgumentNullException("crossTable");
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");
            if (widgetItems == null)
                throw new ArgumentNullException("widgetItems");

            // GetItem dispatches to the derived override even here, before the derived constructor
            // body has run, so an override must not rely on state that body sets.
            var kids = Kids;
            this.widgetItems = widgetItems;
            if (kids != null)
            {
                for (int index = 0; index < kids.ItemCount(); index++)
                {
                    // The kid element is passed through crossTable.WriteObject, and the result,
                    // taken as a dictionary, becomes the item at the same index.
                    var itemDictionary = crossTable.WriteObject(kids.GetElement(index)) as PdfObjectDictionary;
                    var item = GetItem(index, itemDictionary);
                    this.widgetItems.AddItem(item);
                }
            }
            else
            {
                // With no kids the field dictionary doubles as the only widget and is stored as
                // item 0.
                var item = GetItem(0, dictionary);
                this.widgetItems.AddItem(item);
            }
        }
        #endregion

        #region Methods

        internal abstract PdfStateWidgetItem GetItem(int index, PdfObjectDictionary itemDictionary);

        #region Private Methods


        /// <summary>
        /// Returns null when AP or its N dictionary is missing, or when N holds no stream under the
        /// chosen state name.
        /// </summary>
        PdfTemplate GetStateTemplate(PdfCheckFieldState state, PdfStateWidgetItem item)
        {
            PdfObjectDictionary itemDictionary;
            PdfObjectDictionary appearanceDictionary;
            PdfObjectDictionary streamDictionary;

            PdfTemplate appearance = null;
            string itemState;

            // An item uses its own dictionary; a null item means the field's dictionary.
            if (item != null)
                appearanceDictionary = item.Dictionary;
            else
                appearanceDictionary = Dictionary;
            // Only Checked maps to the resolved on-state name; Unchecked and the pressed states
            // all look up the Off entry.
            if (state == PdfCheckFieldState.Checked)
                itemState = ResolveStateName(appearanceDictionary, CrossTable);
            else
                itemState = "Off";

            itemDictionary = PdfFileWriter.ResolveObject(appearanceDictionary.GetEntry("AP")) as PdfObjectDictionary;
            if (itemDictionary == null)
                return null;
            streamDictionary = PdfFileWriter.ResolveObject(itemDictionary.GetEntry("N")) as PdfObjectDictionary;
            if (streamDictionary == null)
                return null;

            var xobjectStream = PdfFileWriter.ResolveObject(streamDictionary.GetEntry(itemState)) as PdfStream;
            if (xobjectStream != null)
                appearance = new PdfTemplate(xobjectStream);

            return appearance;
        }
        #endregion

        
        /// <summary>
        /// Sets the status of the check.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        protected void SetCheckedStatus(bool value)
        {
            bool checkStatus = value;
            // Unchecking stores the name Off in V; checking stores the on-state name from
            // ResolveStateName.
            if (!checkStatus)
            {
                Dictionary.RemoveName("V");
                Dictionary.PutEntry("V", new PdfName("Off"));
            }
            else
            {
                var state = ResolveStateName(Dictionary, CrossTable);

                Dictionary.SetNameValue("V", state);
                Dictionary.PutEntry("V", new PdfName(state));

            }
            Changed = true;
         
  }
        /// <summary>
        /// Finds the widget's on-state name. AS is used when it names something other than Off;
        /// otherwise the first key of AP/N that is not Off is taken, and string.Empty is returned
        /// when neither gives a name. Example: with AS set to Off and AP/N keys Off and Yes, AS is
        /// skipped and the loop returns Yes.
        /// </summary>
        internal static string ResolveStateName(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
        {
            string value = string.Empty;
            PdfName offvalueState = null;

            if (dictionary.ContainsName("AS"))
            {
                offvalueState = crossTable.WriteObject(dictionary.GetEntry("AS")) as PdfName;
                if (PdfName.NotEqual(offvalueState, null) && offvalueState.Encoded != "Off")
                    value = offvalueState.Encoded;
            }

            if (value == string.Empty && dictionary.ContainsName("AP"))
            {
                //no usable AS, take the first state other than Off from the AP/N dictionary
                var nd = crossTable.WriteObject(dictionary.GetEntry("AP")) as PdfObjectDictionary;
                if (nd.ContainsName("N"))
                {
                    var sd = crossTable.GetReference(nd.GetEntry("N"));
                    var normal = crossTable.WriteObject(sd) as PdfObjectDictionary;
                    var values = new List<object>();
                    // Keys are scanned in the order GetKeys yields them, so when there are several
                    // non-Off keys, the first one listed wins.
                    foreach (PdfName item in normal.GetKeys())
                    {
                        values.Add(item);
                    }

                    for (int index = 0; index < values.Count; index++)
                    {
                        offvalueState = values[index] as PdfName;
                        if (offvalueState.Encoded != "Off")
                        {
                            value = offvalueState.Encoded;
                            break;
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Brings every other item in line after item changes: an item whose on-state name equals
        /// stateName takes isChecked, and any other item is set unchecked. Example: items A and B
        /// have on-state Yes and C has No; checking A with Yes makes B checked and C unchecked.
        /// </summary>
        internal void SetItemCheckedState(PdfStateWidgetItem item, string stateName, bool isChecked)
        {
            // The flag stops a nested call made while the loop is running from starting a second
            // pass.
            if (!isChangingState)
            {
                isChangingState = true;
                int count = WidgetItems.Count;
                for (int stateIndex = 0; stateIndex < count; stateIndex++)
                {
                    var widgetItem = WidgetItems[stateIndex];
                    bool checkStatus;

                    // The item that triggered the change keeps its own value.
                    if (widgetItem == item)
                        continue;
                    if (ResolveStateName(widgetItem.Dictionary, CrossTable) != stateName)
                        checkStatus = false;
                    else
                        checkStatus = isChecked;

                    widgetItem.Checked = checkStatus;
                }

                isChangingState = false;
            }
        }

        /// <summary>
        /// Builds appearances only when dictionary has an AP with an N entry; the on-state name and
        /// the size come from item, or from the field when item is null. If N does not resolve to a
        /// dictionary, fresh checked and unchecked templates are drawn at the widget's size and
        /// keyed by N and by the on-state name.
        /// </summary>
        internal void CreateItemAppearance(PdfObjectDictionary dictionary, PdfCheckBoxWidgetWidgetItem item)
        {
            RectangleF rect;
            string OnstateName;
            PdfObjectDictionary appearDictionary;
            // Without an AP entry nothing is built here; if the form's SetAppearanceDictionary is
            // on, NeedAppearances is set so the viewer generates the appearances instead.
            if (dictionary != null && dictionary.ContainsName("AP"))
            {
                var apnormal = CrossTable.WriteObject(dictionary.GetEntry("AP")) as PdfObjectDictionary;
                if (apnormal != null && apnormal.ContainsName("N"))
                {
                    if (item != null)
                    {
                        OnstateName = ResolveStateName(item.Dictionary, item.CrossTable);
                        rect = item.Bounds;
                    }
                    else
                    {
                        OnstateName = ResolveStateName(Dictionary, CrossTable);
                        rect = Bounds;
                    }

                    appearDictionary = PdfFileWriter.ResolveObject(apnormal.GetEntry("N")) as PdfObjectDictionary;
                    if (appearDictionary == null)
                    {
                        appearDictionary = new PdfObjectDictionary();
                        var ONtemplate = new PdfTemplate(rect.Size);
                        var OFFtemplate = new PdfTemplate(rect.Size);
                        DrawStateAppearance(ONtemplate.Graphics, PdfCheckFieldState.Checked, item);
                        DrawStateAppearance(OFFtemplate.Graphics, PdfCheckFieldState.Unchecked, item);

                        appearDictionary.PutEntry("N", new IndirectObjectEntry((IProvider2)OFFtemplate));
                        appearDictionary.PutEntry(OnstateName, new IndirectObjectEntry((IProvider2)ONtemplate));
                        apnormal.SetValue("AP", new IndirectObjectEntry(appearDictionary));
                    }

                    var state = PdfFileWriter.ResolveObject(apnormal.GetEntry("AP")) as PdfObjectDictionary;
                    if (state == null)
                    {
                        var PressedONtemplate = new PdfTemplate(rect.Size);
                        var PressedOFFtemplate = new PdfTemplate(rect.Size);
                        DrawStateAppearance(PressedONtemplate.Graphics, PdfCheckFieldState.PressedChecked, item);
                        DrawStateAppearance(PressedOFFtemplate.Graphics, PdfCheckFieldState.PressedUnchecked, item);
                    }
                }
                // The AP dictionary, possibly updated above, is written back into the widget
                // dictionary.
                dictionary.PutEntry("AP", apnormal);
            }
            else if (Form.SetAppearanceDictionary)
                Form.NeedAppearances = true;
        }
        /// <summary>
        /// Paints the stored appearance stream for state onto canvas at the item's bounds, or at
        /// the field's bounds when item is null; nothing is drawn when GetStateTemplate finds no
        /// stream.
        /// </summary>
        internal void DrawStateAppearance(PdfCanvas canvas, PdfCheckFieldState state, PdfStateWidgetItem item)
        {
            PdfTemplate appearance = null;
            GraphicsProperties properties;
            GetGraphicsProperties(out properties, item);
            RectangleF rectangle;
            if (!Flatten)
            {
                properties.Rect.Location = new PointF();
            }
            FieldPaintContext brush = new FieldPaintContext(properties.Rect, properties.BackBrush, properties.ForeBrush, properties.Pen, properties.Style, properties.BorderWidth, properties.ShadowBrush, properties.RotationAngle);
            canvas.StreamWriter.SetTextRenderingMode(TextRenderingMode.Fill);
            appearance = GetStateTemplate(state, item);
            if (appearance != null)
            {
                rectangle = item == null ? Bounds : item.Bounds;
                canvas.DrawTemplate(appearance, rectangle.Location);
            }
        }
        #endregion
    }
}

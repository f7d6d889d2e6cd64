/*
 * Shared base for widgets with an on/off state, such as check boxes: it holds one state item per
 * Kids entry and reads, sets and renders the on state through the appearance dictionaries.
 * GetStateName finds the on state's name, and SetCheckedStatus, GetAppearance and BuildAppearance
 * all use that name as the key into the AP sub-dictionaries. DrawItemState paints a state by
 * drawing the matching appearance stream. BuildAppearance creates normal and pressed appearances
 * where they are absent. UpdateItemStates keeps sibling items consistent and guards against
 * reentrant calls with the _drawing flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Fields;
using LanvoDex.Graphics;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Widget of the states fields (Check box).
    /// </summary>
    public abstract class PdfStateFieldWidget : PdfStyledFieldWidget
    {
        private PdfStateWidgetItemCollection widgetItems;
        /// <summary>
        /// True while UpdateItemStates is running. A call that arrives during that pass returns at
        /// once.
        /// </summary>
        private bool _drawing;

        /// <summary>
        /// Widget items collection.
        /// </summary>
        public PdfStateWidgetItemCollection WidgetItems
        {
            get
            {
                return widgetItems;
            }
        }
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStateFieldWidget"/> class.
        /// </summary>
        /// <param name="dictionary">The widget dictionary.</param>
        /// <param name="crossTable">The cross table.</param>
        /// <param name="collection">The <see cref="PdfStateWidgetItemCollection"/>.</param>
        internal PdfStateFieldWidget(PdfDictionary dictionary, PdfCrossTable crossTable, PdfStateWidgetItemCollection collection)
            : base(dictionary, crossTable)
        {
            if (crossTable == null)
                throw new ArgumentNullException("crossTable");
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");
            if (collection == null)
                throw new ArgumentNullException("collection");
            // The collection is stored before any item is created, so GetItem overrides can reach
            // it through the property.
            PdfArray kids = Kids;
            widgetItems = collection;

            if (kids != null)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    PdfDictionary kidDictionary = crossTable.ResolveReference(kids[i]) as PdfDictionary;
                    PdfStateWidgetItem item = GetItem(i, kidDictionary);
                    widgetItems.AddItem(item);
                }
            }
            else
            {
                // With no Kids, the field dictionary itself acts as the single item at index 0.
                PdfStateWidgetItem item = GetItem(0, dictionary);
                widgetItems.AddItem(item);
            }
        }
        #endregion

        #region Abstract
        internal abstract PdfStateWidgetItem GetItem(int index, PdfDictionary itemDictionary);
        #endregion

        private PdfTemplate GetAppearance(PdfCheckFieldState state, PdfStateWidgetItem item)
        {
            // A null item means the field's own dictionary supplies the appearance.
            PdfDictionary ap = item == null ? Dictionary : item.Dictionary;

            string stateName;
            // Checked looks up the on state name, for example "Yes", and every other state uses
            // the fixed "Off" key.
            if (state == PdfCheckFieldState.Checked)
                stateName = GetStateName(ap, CrossTable);
            else
                stateName = "Off";

            // The stream is found by walking AP, then N (normal appearance), then the state name,
            // unwrapping references at each step.
            PdfDictionary n = PdfCrossTable.UnwrapReference(ap["AP"]) as PdfDictionary;

            PdfDictionary d = PdfCrossTable.UnwrapReference(n["N"]) as PdfDictionary;

            ContentStream apStream = PdfCrossTable.UnwrapReference(d[stateName]) as ContentStream;


            PdfTemplate app = null;

            // When no stream is stored under that state name, the method returns null and the
            // caller draws nothing.
            if (apStream != null)
                app = new PdfTemplate(apStream);

            return app;
        }

        /// <summary>
        /// Set the value of the field checked status.
        /// </summary>
        protected void SetCheckedStatus(bool value)
        {

            // Checking writes the same on state name to both AS and V, so the displayed appearance
            // and the value agree.
            if (value)
            {
                string stateName = GetStateName(Dictionary, CrossTable);
                Dictionary.SetName("AS", stateName);
                Dictionary.SetOrRemove("V", new PdfName(stateName));
            }
            else
            {
                Dictionary.RemoveName("AS");
                // Unchecking removes AS and stores Boolean.FalseString as a name in V.
                Dictionary.SetOrRemove("V", new PdfName(Boolean.FalseString));
            }

            Changed = true;
        }

        /// <summary>
        /// Returns V when it names a state other than "Off". Otherwise it returns the first key of
        /// AP/N that is not "Off", and String.Empty when neither source gives a name. For example,
        /// with V = /Off and N keys Off and Yes, the loop skips Off and returns "Yes".
        /// </summary>
        internal static string GetStateName(PdfDictionary itemDict, PdfCrossTable crossTable)
        {
            String stateName = String.Empty;
            PdfName stateOn = null;
            if (itemDict.HasName("V"))
            {
                PdfName stateValue = crossTable.ResolveReference(itemDict["V"]) as PdfName;
                if (stateValue != null && stateValue.EncodedValue() != "Off")
                {
                    stateName = stateValue.EncodedValue();
                }
            }
            if (stateName == String.Empty && itemDict.HasName("AP"))
            {
                PdfDictionary apDictionary = crossTable.ResolveReference(itemDict["AP"]) as PdfDictionary;
                if (apDictionary.HasName("N"))
                {
                    OptionalContentMembership reference = crossTable.GetReference(apDictionary["N"]);
                    PdfDictionary onDictionary = crossTable.ResolveReference(reference) as PdfDictionary;
                    // The keys are copied into a list so they can be scanned by index in
                    // dictionary order.
                    List<object> keys = new List<object>();
                    foreach (PdfName key in onDictionary.GetKeys())
                    {
                        keys.Add(key);
                    }
                    int n = 0;
                    int m = keys.Count;
                    while (n < m)
                    {
                        stateOn = keys[n] as PdfName;
                        if (stateOn.EncodedValue() != "Off")
                        {
                            stateName = stateOn.EncodedValue();
                            break;
                        }
                        n++;
                    }
                }
            }
            return stateName;


        }

        #region Rendering



        /// <summary>
        /// For every item except itemToExclude, an item is set to setChecked when its on state name
        /// equals stateName and is cleared otherwise. For example, with stateName "A" and
        /// setChecked true, siblings named "A" become checked and all others are unchecked.
        /// </summary>
        internal void UpdateItemStates(PdfStateWidgetItem itemToExclude, string stateName, bool setChecked)
        {
            if (_drawing)
                return;
            _drawing = true;
            int i = 0;
            int j = WidgetItems.Count;

            while (i < j)
            {
                PdfStateWidgetItem item = WidgetItems[i];

                if (item != itemToExclude)
                {
                    bool flag = GetStateName(item.Dictionary, CrossTable) == stateName;
                    bool checkedStatus = flag ? setChecked : false;
                    PdfStateWidgetItem currentItem = item;
                    currentItem.Checked = checkedStatus;
                }

                i++;
            }
            _drawing = false;
        }

        /// <summary>
        /// Builds the normal and pressed appearances of the item when they are missing.
        /// </summary>
        /// <param name="dictionary">The widget dictionary.</param>
        /// <param name="item">The item. "Null" means the very field.</param>
        internal void BuildAppearance(PdfDictionary dictionary, PdfCheckBoxWidgetWidgetItem item)
        {
            // Nothing is built for a dictionary without an AP entry. Existing N and D dictionaries
            // are also kept unchanged.
            if (dictionary == null || !dictionary.HasName("AP"))
                return;

            PdfDictionary ap = CrossTable.ResolveReference(dictionary["AP"]) as PdfDictionary;
            if (ap != null && ap.HasName("N"))
            {
                string stateName = String.Empty;
                if (item == null)
                {
                    stateName = GetStateName(Dictionary, CrossTable);
                }
                else
                {
                    stateName = GetStateName(item.Dictionary, item.CrossTable);
                }
                // The new templates are sized to the item's bounds, or to the field's bounds when
                // the item is null.
                RectangleF bounds = item == null ? Bounds : item.Bounds;

                PdfDictionary apNDictionary = PdfCrossTable.UnwrapReference(ap["N"]) as PdfDictionary;
                if (apNDictionary == null)
                {
                    apNDictionary = new PdfDictionary();
                    PdfTemplate checkedTemplate = new PdfTemplate(bounds.Size);
                    PdfTemplate uncheckedTemplate = new PdfTemplate(bounds.Size);
                    DrawItemState(checkedTemplate.Graphics, PdfCheckFieldState.Checked, item);
                    DrawItemState(uncheckedTemplate.Graphics, PdfCheckFieldState.Unchecked, item);
                    // Each state dictionary maps "Off" to the unchecked drawing and the on state
                    // name to the checked drawing, the same keys GetAppearance looks up.
                    apNDictionary.SetOrRemove("Off", new PdfReference(uncheckedTemplate));
                    apNDictionary.SetOrRemove(stateName, new PdfReference(checkedTemplate));
                    ap.SetReference("N", new PdfReference(apNDictionary));
                }

                // D holds the pressed appearances and is built the same way as N, using the
                // pressed states.
                PdfDictionary apDDictionary = PdfCrossTable.UnwrapReference(ap["D"]) as PdfDictionary;
                if (apDDictionary == null)
                {
                    apDDictionary = new PdfDictionary();
                    PdfTemplate pressedCheckedTemplate = new PdfTemplate(bounds.Size);
                    PdfTemplate pressedUncheckedTemplate = new PdfTemplate(bounds.Size);
                    DrawItemState(pressedCheckedTemplate.Graphics, PdfCheckFieldState.PressedChecked, item);
                    DrawItemState(pressedUncheckedTemplate.Graphics, PdfCheckFieldState.PressedUnchecked, item);
                    apDDictionary.SetOrRemove("Off", new PdfReference(pressedUncheckedTemplate));
                    apDDictionary.SetOrRemove(stateName, new PdfReference(pressedCheckedTemplate));
                    ap.SetReference("D", new PdfReference(apDDictionary));
                }
            }
            dictionary.SetOrRemove("AP", ap);
        }

        /// <summary>
        /// Draws the specified item on the canvas.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="state">State of the item.</param>
        /// <param name="item">The item. "Null" means the very field rendering </param>
        internal void DrawItemState(PdfCanvas canvas, PdfCheckFieldState state, PdfStateWidgetItem item)
        {
            GraphicsProperties prop;
            GetGraphicsProperties(out prop, item);

            // When not flattening, the rectangle is moved to the origin because drawing then
            // targets a template with its own coordinate space.
            if (!Flatten)
                prop.Rect.Location = PointF.Empty;
            new FieldAppearance(prop.Rect, prop.BackBrush, prop.ForeBrush, prop.Pen, prop.Style, prop.BorderWidth, prop.ShadowBrush, prop.RotationAngle);

            canvas.StreamWriter.SetTextRenderingMode(TextRenderingMode.Fill);

            // Drawing copies the stored appearance stream for the state. DrawItemState uses only
            // the state name and ignores the styling properties, and does nothing when the stream
            // is missing.
            PdfTemplate app = GetAppearance(state, item);

            if (app != null)
            {
                RectangleF bounds = item == null ? Bounds : item.Bounds;
                canvas.DrawTemplate(app, bounds.Location);
            }
        }
        #endregion
    }
}

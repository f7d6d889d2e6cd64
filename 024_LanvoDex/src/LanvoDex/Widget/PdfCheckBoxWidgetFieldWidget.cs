/*
 * Check box field widget built over a field dictionary and cross table: it exposes the checked
 * state, copies it to a matching XFA check button when the form is XFA, and draws or builds
 * appearances for each item. The base constructor creates the items through GetItem, one per Kids
 * entry or a single item for the field itself. Draw and BeginSave also walk Kids by index, pairing
 * each kid with the item at the same position, so the item collection and Kids must stay in step.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.Fields;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a widget of the check box field.
    /// </summary>
    public class PdfCheckBoxWidgetFieldWidget : PdfStateFieldWidget
    {
        #region Properties

        /// <summary>
        /// Gets or sets the value whether the field is checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                // Without items the field reports unchecked instead of indexing an empty
                // collection.
                if (WidgetWidgetItems.Count > 0)
                {
                    return WidgetWidgetItems[DefaultIndex].Checked;
                }
                return false;
            }
            set
            {
                // When the lowest bit of Flags is set, the assignment is ignored and neither the
                // items nor the XFA field change.
                if ((1 & (int)Flags) != 0)
                    return;
                if (WidgetWidgetItems.Count > 0)
                {

                    WidgetWidgetItems[DefaultIndex].Checked = value;
                }
                else
                {
                    // With no items, the on state name is written straight into the field
                    // dictionary.
                    this.SetCheckedStatus(value);
                }
                PdfFormWidget form = Form as PdfFormWidget;
                if (form.IsXFAForm)
                {
                    XfaCheckButtonField xfa = form.XFAForm.getField(Name) as XfaCheckButtonField;
                    if (xfa != null)
                    {
                        // The XFA field receives the value read back through the getter, so it
                        // matches what the widget item actually holds after the assignment.
                        xfa.Checked = this.Checked;
                    }
                }
            }
        }

        /// <summary>
        /// Check box widget items collection.
        /// </summary>
        public PdfCheckBoxWidgetWidgetItemCollection WidgetWidgetItems
        {
            get
            {
                // The constructor always hands the base a check box item collection, so for this
                // class the cast yields that collection.
                return WidgetItems as PdfCheckBoxWidgetWidgetItemCollection;
            }
        }
        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCheckBoxWidgetFieldWidget"/> class.
        /// </summary>
        /// <param name="dictionary">The widget dictionary.</param>
        /// <param name="crossTable">The cross table.</param>
        internal PdfCheckBoxWidgetFieldWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
            : base(dictionary, crossTable, new PdfCheckBoxWidgetWidgetItemCollection())
        {
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Called from the base constructor for each item, before this class's constructor body
        /// runs.
        /// </summary>
        internal override PdfStateWidgetItem GetItem(int index, PdfDictionary itemDictionary)
        {
            PdfCheckBoxWidgetWidgetItem item = new PdfCheckBoxWidgetWidgetItem(this, index, itemDictionary);
            return item;
        }
        #endregion

        #region Rendering
        internal override void Draw()
        {
            base.Draw();
            PdfArray kids = Kids;
            if (kids != null)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    // Kid i is paired with item i, relying on the constructor having added items
                    // in Kids order.
                    PdfCheckBoxWidgetWidgetItem item = WidgetWidgetItems[i];
                    PdfCheckFieldState state = item.Checked ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked;
                    // Each kid is drawn on its own page's canvas, because kids of one field may
                    // sit on different pages.
                    DrawItemState(item.Page.Canvas, state, item);
                }
            }
            else
            {
                PdfCheckFieldState state = Checked ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked;
                DrawItemState(Page.Canvas, state, null);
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
                    // Kid entries may be indirect references, so they are resolved to their
                    // dictionaries before their appearances are built.
                    PdfDictionary kidDictionary = CrossTable.ResolveReference(kids[i]) as PdfDictionary;
                    BuildAppearance(kidDictionary, WidgetWidgetItems[i]);
                }
            }
            else
            {
                PdfDictionary itemDictionary = GetFieldWidgetDictionary(this.Dictionary, this.CrossTable);
                // A null item tells BuildAppearance to use the field's own state name and bounds.
                base.BuildAppearance(itemDictionary, null);
            }
        }
        #endregion
    }
}

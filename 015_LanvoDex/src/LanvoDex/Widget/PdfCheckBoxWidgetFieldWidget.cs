/*
 * Exposes a check box field's on/off value and produces its appearances. The constructor hands the
 * base class a check-box item collection, which the base fills with one item per kid widget, or
 * with a single item for the field dictionary when there are no kids. WidgetWidgetItems reads that
 * same collection back. Checked reads and writes the item at DefaultIndex, Draw paints each item's
 * checked or unchecked appearance, and BeginSave builds each item's appearance streams.
 */
using LanvoDex.Fields;
using LanvoDex.Graphics;


namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a Check Box field. Check boxes provide the user with a toggle switch that can be switched on or off.
    /// </summary>
    public class PdfCheckBoxWidgetFieldWidget : PdfStateFieldWidget
    {
        #region Properties 
        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// 
        /// </summary>
        /// <value>
        /// 	<c>true</c> if checked; otherwise, <c>false</c>.
        /// </value>
        public bool Checked
        {
            get
            {
                // Stays false when the collection is empty, so a field with no items reads as
                // unchecked.
                bool value = false;
                if ((WidgetWidgetItems.Count > 0))
                {
                    value = WidgetWidgetItems[DefaultIndex].Checked;
                }
                return value;
            }
            set
            {
                // Bit 1 of the field flags is treated as read-only; when it is set, the assignment
                // is ignored without error.
                bool readOnly = ((1 & (int)Flags) != 0);
                if (!readOnly)
                {
                    // With items present, the default item takes the value; otherwise the V entry
                    // of the field dictionary is written directly through SetCheckedStatus.
                    if (WidgetWidgetItems.Count > 0)
                        WidgetWidgetItems[DefaultIndex].Checked = value;
                    else
                        SetCheckedStatus(value);
                    var form = Form as PdfFormWidget;
                    var aform = form.IsXFAForm;
                    // For XFA forms, the XFA check button with this field's name is given the
                    // resulting value so both form models agree; when no such button is found,
                    // nothing is mirrored.
                    if ((aform))
                    {
                        var field = form.XFAForm.getField(this.Name) as XfaCheckButtonField;
                        if ((field != null))
                        {
                            field.Checked = this.Checked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="PdfCheckBoxWidgetWidgetItem"/>.
        /// </summary>
        public PdfCheckBoxWidgetWidgetItemCollection WidgetWidgetItems
        {
            get
            {
                // The cast succeeds for instances built by this class's constructor, which passes
                // a PdfCheckBoxWidgetWidgetItemCollection to the base.
                return this.WidgetItems as PdfCheckBoxWidgetWidgetItemCollection;
            }
        }
        #endregion

        #region Constructors

        internal PdfCheckBoxWidgetFieldWidget(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
            : base(dictionary, crossTable, new PdfCheckBoxWidgetWidgetItemCollection())
        {
        }

        #endregion

        #region Methods

        #region Protected Methods

        internal override PdfStateWidgetItem GetItem(int index, PdfObjectDictionary itemDictionary)
        {
            PdfCheckBoxWidgetWidgetItem widget = new PdfCheckBoxWidgetWidgetItem(this, index, itemDictionary);
            return widget;
        }

        internal override void Draw()
        {
            base.Draw();
            var kids = Kids;
            if ((kids != null))
            {
                // Indexing WidgetWidgetItems by kid position relies on the base constructor having
                // added exactly one item per kid, in the same order.
                for (int index = 0; (index < kids.ItemCount()); index++)
                {
                    var widget = WidgetWidgetItems[index];
                    var state = (widget.Checked) ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked;
                    this.DrawStateAppearance(widget.Page.Canvas, state, widget);
                }
            }
            else
            {
                // Without kids the field itself is the widget, so its own checked state and page
                // canvas are used.
                var state = (Checked) ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked;
                this.DrawStateAppearance(Page.Canvas, state, null);
            }

        }

        internal override void BeginSave()
        {
            base.BeginSave();
            var kids = Kids;
            if ((kids != null))
            {
                for (int index = 0; (index < kids.ItemCount()); index++)
                {
                    // Each kid is paired with the item at the same index, matching the order in
                    // which the base constructor created the items.
                    PdfObjectDictionary itemDictionary = CrossTable.WriteObject(kids.GetElement(index)) as PdfObjectDictionary;
                    this.CreateItemAppearance(itemDictionary, WidgetWidgetItems[index]);
                }
            }
            else
            {
                var dictionary = GetWidgetDictionary(Dictionary, CrossTable);
                base.CreateItemAppearance(dictionary, null);
            }
        }
        #endregion

        #endregion
    }
}

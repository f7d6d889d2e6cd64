using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.Graphics;
using LanvoDex.Actions;

namespace LanvoDex.Fields
{
    /// <summary>
    /// Represents a RadioButton list field in the PDF document.
    /// </summary>
    public class PdfRadioButtonListField : PdfField
    {
        #region Variables

        PdfRadioButtonItemCollection items = null;
        int selectedIndex = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfRadioButtonListField" /> class
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="name">The name.</param>
        public PdfRadioButtonListField(PdfPageBase page, string name)
            : base(page, name)
        {
            Flags |= FieldFlags.Radio;
            Dictionary.SetProperty(PdfName.AS, new PdfName(PdfNamedAction.OFF));
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the index of the selected item.
        /// </summary>
        /// <value>The index of the selected item.</value>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                if (value < 0 || value >= Items.Count)
                    throw new ArgumentOutOfRangeException("value");
                if (selectedIndex != value)
                {
                 	selectedIndex = value;
                    PdfRadioButtonListItem item = Items[selectedIndex];
                    Dictionary.SetName(PdfName.AS, item.Value);
                    Dictionary.SetName(PdfName.V, item.Value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the selected item.
        /// </summary>
        /// <value>The value of the selected item.</value>
        public string SelectedValue
        {
            get
            {
                PdfRadioButtonListItem item = Items[SelectedIndex];
                return item.Value;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                PdfRadioButtonListItem item = Items[SelectedIndex];
                if (item.Value != value)
                {
                    item.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets  the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public PdfRadioButtonListItem SelectedItem
        {
            get
            {
                PdfRadioButtonListItem item = null;
                if (SelectedIndex != -1)
                {
                    item = Items[SelectedIndex];
                }
                return item;
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
		public PdfRadioButtonItemCollection Items
        {
            get
            {
                if (items == null)
                {
                    items = new PdfRadioButtonItemCollection(this);
                    Dictionary.SetProperty(PdfName.Kids, (IPdfWrapper)items);
                }
                return items;
            }
        }
		
		#endregion
		
		#region Methods

        /// <summary>
        /// Draw the template of field.
        /// </summary>
        internal override void Draw()
        {
            for (int i = 0, count = Items.Count; i < count; i++)
            {
                Items[i].Draw();
            }
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using LanvoDex.Graphics;

namespace LanvoDex.Fields
{
    /// <summary>
    /// Represents a list Pdf field.
    /// </summary>
    public abstract class PdfListField : PdfAppearanceField
    {
        #region Constructors
        public PdfListField(PdfPageBase page, string name)
            : base(page, name)
        {

        }

        internal PdfListField()
        { }
        #endregion

        #region Fields
        private PdfListFieldItemCollection m_items;         // Items Collection.
        private int m_selectedIndex = -1;						// Index of the selected item (if any).
        private bool m_bCommitOnSelChange;					// Whether to commit the change on mouse up or when the selected item changes.
        #endregion

        #region Properties
        /// <summary>
        /// Gets the item collection.
        /// </summary>
        public PdfListFieldItemCollection Items
        {
            get
            {
                if (m_items == null)
                {
                    m_items = new PdfListFieldItemCollection();
                    Dictionary.SetProvider("Opt", m_items);
                }
                return m_items;
            }
        }
        /// <summary>
        /// Gets or sets the index of the selected item in the Items collection.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">The specified index was out of range.</exception>
        public int SelectedIndex
        {
            get
            {
                return m_selectedIndex;
            }
            set
            {
                if (value < 0 || value >= Items.Count)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (m_selectedIndex != value)
                {
                    m_selectedIndex = value;
                    Dictionary.SetOrRemove("I", new PdfArray(new int[] { m_selectedIndex }));
                }
            }
        }
        /// <summary>
        /// Gets or sets the value of the selected item.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">The 'value' argument cannot be null.</exception>
        public string SelectedValue
        {
            get
            {
                return m_items[m_selectedIndex].Value;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                PdfListFieldItem item = m_items[m_selectedIndex];
                if (item.Value != value)
                {
                    item.Value = value;
                }
            }
        }
        /// <summary>
        /// Gets the selected item.
        /// </summary>
        public PdfListFieldItem SelectedItem
        {
            get
            {
                return m_items[m_selectedIndex];
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether commit the change when the mouse is up 
        /// or when the selected item changes.
        /// </summary>
        public bool CommitOnSelChange
        {
            get
            {
                return m_bCommitOnSelChange;
            }
            set
            {
                if (m_bCommitOnSelChange != value)
                {
                    m_bCommitOnSelChange = value;
                    if (value == false)
                    {
                        Flags &= ~(FieldFlags.CommitOnSelChange);
                    }
                    else
                    {
                        Flags |= FieldFlags.CommitOnSelChange;
                    }
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Draws the field.
        /// </summary>
        internal override void Draw()
        {
            base.Draw();
        }
        #endregion

        #region Protected methods
        protected override void Initialize()
        {
            base.Initialize();
            Dictionary.SetOrRemove("FT", new PdfName("Ch"));
        }
        #endregion
    }
}

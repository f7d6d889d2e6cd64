/*
 * Base for PDF choice fields that keep a list of items and a single selected index, and mirror
 * both into the field dictionary. The item collection is created on first access and registered
 * under "Opt" at that moment. Setting SelectedIndex writes "V", and the selection-based getters
 * read the item at that index.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;
namespace LanvoDex.Fields
{
    public abstract class PdfListField : PdfAppearanceField
    {
        private PdfListFieldItemCollection items;
        /// <summary>
        /// -1 means nothing is selected yet; SelectedValue and SelectedItem index with this value,
        /// so they depend on SelectedIndex having been set first.
        /// </summary>
        private int selectedIndex = -1;
        private bool commitOnSelChange;
        public PdfListField(PdfPageBase page, string name)
            : base(page, name)
        {
        }
        internal PdfListField()
        {
        }
        /// <summary>
        /// The first read creates the collection and links it to "Opt", so later additions to it
        /// appear in the dictionary without being written again.
        /// </summary>
        public PdfListFieldItemCollection Items
        {
            get
            {
                if (this.items == null)
                {
                    this.items = new PdfListFieldItemCollection();
                    this.Dictionary.PutEntryOrRemove("Opt", this.items);
                }
                return this.items;
            }
        }
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }
            set
            {
                // Checking against Items creates the collection if it does not exist yet; with no
                // items every value throws. For three items, 0 to 2 are accepted and 2 is written
                // as "V" [2].
                if (value < 0 || value >= this.Items.Count)
                {
                    throw new ArgumentOutOfRangeException("Value");
                }
                if (this.selectedIndex != value)
                {
                    this.selectedIndex = value;
                    this.Dictionary.PutEntry("V", new PdfArray2(new int[]
                    {
                        this.selectedIndex
                    }));
                }
            }
        }
        public string SelectedValue
        {
            get
            {
                PdfListFieldItem pdfListFieldItem = this.items[this.selectedIndex];
                return pdfListFieldItem.Value;
            }
            // Changes the Value of the currently selected item itself; it does not move the
            // selection to another item.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Value");
                }
                PdfListFieldItem pdfListFieldItem = this.items[this.selectedIndex];
                if (pdfListFieldItem.Value != value)
                {
                    pdfListFieldItem.Value = value;
                }
            }
        }
        public PdfListFieldItem SelectedItem
        {
            get
            {
                return this.items[this.selectedIndex];
            }
        }
        public bool CommitOnSelChange
        {
            get
            {
                return this.commitOnSelChange;
            }
            set
            {
                // The flag is changed only when the value differs from the current one, so
                // repeated assignments leave Flags untouched.
                if (value != this.commitOnSelChange)
                {
                    this.commitOnSelChange = value;
                    if (!this.commitOnSelChange)
                    {
                        this.Flags &= ~FieldFlags.CommitOnSelChange;
                        return;
                    }
                    this.Flags |= FieldFlags.CommitOnSelChange;
                }
            }
        }
        internal override void Draw()
        {
            base.Draw();
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.Dictionary.PutEntry("FT", new PdfName("Ch"));
        }
    }
}

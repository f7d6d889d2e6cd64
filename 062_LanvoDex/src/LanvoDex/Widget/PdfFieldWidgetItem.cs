// One widget (kid) of a loaded form field: its widget annotation dictionary and the field it belongs to; bounds,
// page and look are the widget's own (read like the field's, PdfStyledFieldWidget). Held by no folder; written from
// its callers (the field kinds' item classes PdfCheckBoxWidgetWidgetItem, PdfComboBoxWidgetWidgetItem,
// PdfListFieldWidgetItem: constructor (parent field, index, widget dictionary), Dictionary, CrossTable, Parent;
// the fields' Draw/DrawState/DrawBackground: Bounds, Page, Font, ForeBrush, StringFormat).
using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Widget
{
    public class PdfFieldWidgetItem
    {
        private readonly PdfStyledFieldWidget parent;
        private readonly int index;
        private readonly PdfDictionary dictionary;
        private PdfPageBase page;

        internal PdfFieldWidgetItem(PdfStyledFieldWidget parent, int index, PdfDictionary dictionary)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }
            this.parent = parent;
            this.index = index;
            this.dictionary = dictionary;
        }

        internal PdfStyledFieldWidget Parent
        {
            get { return this.parent; }
        }

        internal int Index
        {
            get { return this.index; }
        }

        internal PdfDictionary Dictionary
        {
            get { return this.dictionary; }
        }

        internal PdfCrossTable CrossTable
        {
            get { return this.parent.CrossTable; }
        }

        public PdfPageBase Page
        {
            get
            {
                if (this.page == null)
                {
                    this.page = this.parent.FindPage(this.dictionary) ?? this.parent.Page;
                }
                return this.page;
            }
        }

        public RectangleF Bounds
        {
            get { return this.parent.GetBounds(this.dictionary, this.Page); }
        }

        public SizeF Size
        {
            get { return this.Bounds.Size; }
        }

        internal PdfFontBase Font
        {
            get { return this.parent.GetFont(this.dictionary); }
        }

        internal PdfBrush ForeBrush
        {
            get { return this.parent.GetForeBrush(this.dictionary); }
        }

        internal PdfStringFormat StringFormat
        {
            get { return this.parent.StringFormat; }
        }
    }
}

/*
 * Builds, at construction, a structure-tree root dictionary and one Div PageStructureElement for
 * each page of the given document. The root gets its Type, an empty K dictionary and a ParentTree
 * number. Each element is handed this builder and its page's elements before being stored in
 * Pages. AddPage appends further elements later.
 */
using System;
using System.Collections.Generic;

internal class PageTreeBuilder
    {
        //components
        private LanvoDex.PdfDocumentBase document;
        private PdfDictionary nameTable;
        private List<PageStructureElement> pages;

        //properties
        internal List<PageStructureElement> Pages
        {
            get { return pages; }
        }

        internal PdfDictionary NameTable
        {
            get { return nameTable; }
        }

        public PageTreeBuilder(LanvoDex.PdfDocumentBase document)
        {
            this.document = document;

            //initialize attributes
            GenerateLogicalStructureTree();
        }

        #region Logical Structure Tree
        private void GenerateLogicalStructureTree()
        {
            pages = new List<PageStructureElement>();

            nameTable = new PdfDictionary();
            nameTable[PdfName.Type] = new PdfName(PdfName.StructTreeRoot);//Type
            nameTable[PdfName.K] = new PdfDictionary();//List of PDF object
            // ParentTree holds the page count taken at construction; pages added later through
            // AddPage do not change it.
            nameTable[PdfName.ParentTree] = new PdfNumber(document.Pages.Count);

            //Generate the logical structure tree elements
            for (int i = 0; i < document.Pages.Count; i++)
            {
                LanvoDex.PdfPageBase page = document.Pages[i];

                PageStructureElement tag = new PageStructureElement(page, LanvoDex.PdfStructureType.Div);
                // Each element is first given this builder, then the page's elements.
                tag.aiyo(this);
                tag.aiyo(page.PageElements);

                pages.Add(tag);
            }
        }

        internal void AddPage(PageStructureElement tag)
        {
            // A null tag is rejected before anything is changed.
            if(tag == null)
                throw new ArgumentNullException();

            // Unlike the elements built in the constructor, this tag is given only the builder,
            // not any page elements.
            tag.aiyo(this);
            pages.Add(tag);
        }
        #endregion
    }

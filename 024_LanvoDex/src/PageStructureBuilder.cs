/*
 * Builds a structure root dictionary for a document and keeps a list of structure elements that
 * starts with one Div element per page. The constructor fills both through Initialize, and
 * AddElement appends further elements later. BuildParentTree should run after all elements are
 * added, because it walks the list once to write an array of references to each element and a
 * number array pairing each list index with that same reference. Elements and ActionMap return the
 * live list and dictionary, not copies.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Widget;
using LanvoDex.General;

internal class PageStructureBuilder
{
    private PdfDocumentBase document;
    private PdfDictionary root;
    private List<StructureElement> elements;

    public PageStructureBuilder(PdfDocumentBase document)
    {
        this.document = document;
        this.Initialize();
    }

    internal List<StructureElement> Elements()
    {
        return this.elements;
    }

    internal PdfDictionary ActionMap()
    {
        return this.root;
    }

    private void Initialize()
    {
        this.elements = new List<StructureElement>();
        this.root = new PdfDictionary();
        this.root.jrc(PdfNamedAction.b("", 17), new PdfName(PdfNamedAction.b("", 17)));
        this.root.jrc(PdfNamedAction.b("", 17), new PdfDictionary());
        // The page count is taken once at construction, so pages added to the document afterwards
        // are not counted here.
        this.root.jrc(PdfNamedAction.b("", 17), new PdfNumber(this.document.Pages.Count));
        for (int index = 0; index < this.document.Pages.Count; ++index)
        {
            PdfPageBase page = document.Pages[index];
            StructureElement element = new StructureElement(page, PdfStructureType.Div);
            element.amwc(this);
            element.amwc(page.PageElements);
            this.elements.Add(element);
        }
    }

    internal void AddElement(StructureElement element)
    {
        if (element == null)
            throw new ArgumentNullException();
        element.amwc(this);
        this.elements.Add(element);
    }

    internal void BuildParentTree()
    {
        if (this.elements.Count > 0)
        {
            PdfDictionary parentTree = (this.root.jrd(PdfNamedAction.b("", 3)) as PdfDictionary);
            PdfArray kids = new PdfArray();
            PdfArray nums = new PdfArray();
            for (int key = 0; key < this.elements.Count; ++key)
            {
                this.elements[key].amwe();
                PdfReference reference = new PdfReference(this.elements[key].amvz());
                kids.Add(reference);
                // Entries alternate index then reference, so two elements give [0 ref0 1 ref1].
                nums.Add(new PdfNumber(key));
                nums.Add(reference);
            }
            this.root.jrc(PdfNamedAction.b("", 3), kids);
            parentTree.jrc(PdfNamedAction.b("", 3), nums);
        }
    }
}

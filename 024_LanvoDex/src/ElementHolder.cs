/*
 * Holds a writer owner, a Layer2 context and an integer index as plain get/set properties with no
 * checks.
 */
using System;

internal partial class ElementHolder {
    private PdfDocumentWriter owner;

    private int index;

    public PdfDocumentWriter Owner {
        get { return owner; }
        set { owner = value; }
    }

    public Layer2 Context {
        get { return context; }
        set { context = value; }
    }

    public int Index {
        get { return index; }
        set { index = value; }
    }
}

/*
 * Shared per-page state handed between filters: the document being written, the current element,
 * the active style, the bottom position, the indent, the first and last flags and the recognition
 * mode. ElementFilter.UpdateBottom writes Bottom.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class PageContext
{
    internal LayoutItem Element;
    private float indent;
    private TableWriter document;
    private ElementList2 style;
    private float bottom;
    internal bool IsFirst;
    internal bool IsLast;
    internal RecognitionMode Mode;

    internal PageContext(TableWriter document)
    {
        this.document = document;
    }

    internal ElementList2 LastStyle
    {
        get
        {
            // Both lookups index ChildCount - 1, so the document and its last node must each hold
            // at least one child.
            PaperNode last = LastElement;
            return last.GetChild(last.ChildCount - 1);
        }
    }

    internal PaperNode LastElement
    {
        get
        {
            // The cast requires the document's last child to be a PaperNode.
            return (PaperNode)document.GetChild(document.ChildCount - 1);
        }
    }

    internal ElementList2 Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }

    internal TableWriter Document
    {
        get
        {
            return document;
        }
    }

    internal float Bottom
    {
        get
        {
            return bottom;
        }
        set
        {
            bottom = value;
        }
    }

    internal float Indent
    {
        get
        {
            return indent;
        }
        set
        {
            indent = value;
        }
    }
}

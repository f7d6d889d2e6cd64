/*
 * Collects commands in an untyped list and owns a lazily created stylesheet and theme, which
 * Attach wires to a Document2 after storing it.
 */
using System.Collections;

internal class ElementContainer {
    private readonly ArrayList items = new ArrayList();

    private sprᤢ theme;

    private CellStyle styleSheet;

    private Document2 document;

    public ArrayList Items {
        get { return items; }
    }

    public CellStyle StyleSheet {
        get {
            if (styleSheet == null) {
                styleSheet = new CellStyle();
            }
            return styleSheet;
        }
    }

    public sprᤢ Theme {
        get {
            if (theme == null) {
                theme = new sprᤢ();
            }
            return theme;
        }
    }

    public Document2 Document {
        get { return document; }
    }

    /// <summary>
    /// The command is handed this container before it is appended to Items.
    /// </summary>
    public void AddCommand(sprạ command) {
        command.ᜀ(this);
        items.Add(command);
    }

    /// <summary>
    /// Document stays null until this runs, and the lazy getters create the stylesheet and theme if
    /// they do not exist yet.
    /// </summary>
    internal void Attach(Document2 document) {
        this.document = document;
        StyleSheet.ᜀ(document.ᜀ());
        StyleSheet.ᜈ().ᜀ(this, document.ᜀ());
        Theme.ᜀ(this, document.ᜀ());
    }
}

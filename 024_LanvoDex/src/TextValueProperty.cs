/*
 * Wraps a string, empty by default, and exposes it as attributes with no children. A text with a
 * leading or trailing space gets an extra attribute placed first, and __ne7f6c011776e8db7cd330b54
 * is applied to it.
 */
using System.Collections;

internal class TextValueProperty : ActionBase4 {
    public string Text {
        get {
            return this.text;
        }
        set {
            this.text = value;
        }
    }

    public ChildNode[] GetAttributes() {
        ArrayList nodes = (new ArrayList());
        // Empty text skips the space test, because text[0] would throw on it.
        if (this.text.Length > 0) {
            if (this.text[0] == ' ' || this.text[this.text.Length - 1] == ' ') {
                ChildNode node = (new ChildNode(LanvoDex.Utilities.FontEncoding.name, LanvoDex.Utilities.FontEncoding.name));
                node.__ne7f6c011776e8db7cd330b54(LanvoDex.Utilities.FontEncoding.name);
                nodes.Add(node);
            }
        }
        nodes.Add((new ChildNode(LanvoDex.Utilities.FontEncoding.name, this.text)));

        return ((ChildNode[])(nodes.ToArray(typeof(ChildNode))));
    }

    public FormField[] GetChildren() {
        FormField[] children = (new FormField[0]);
        return children;
    }

    private string text = "";
}

/*
 * Holds one byte and exposes it as a single child field whose value is that byte formatted as
 * text; it reports no attributes.
 */
using System;

internal class ByteValueProperty : ActionBase4, ActionOwner {
    private byte byteValue;

    public byte Value {
        get {
            return byteValue;
        }
        set {
            byteValue = value;
        }
    }

    internal ByteValueProperty() {
    }

    internal ByteValueProperty(byte value) {
        this.byteValue = value;
    }

    public string FormatValue() {
        // The shared FontEncoding.name string serves as the composite format string, so the text
        // produced depends on the placeholders in that string.
        string text = (String.Format(LanvoDex.Utilities.FontEncoding.name, this.byteValue));
        return text;
    }

    public ChildNode[] GetAttributes() {
        ChildNode[] attributes = (new ChildNode[0]);
        return attributes;
    }

    public FormField[] GetChildren() {
        FormField[] children = {(new FormField(LanvoDex.Utilities.FontEncoding.name, FormatValue()))};
        return children;
    }
}

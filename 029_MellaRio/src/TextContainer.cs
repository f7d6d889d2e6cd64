using System;

/// <summary>
/// A container for the text found between tags while reading a rich-text document.
/// </summary>
internal class TextContainer {/// <summary>
    /// The type of the element
    /// </summary>
    internal int Attempts;
    /// <summary>
    /// The contents of this node
    /// </summary>
    internal String Title = null;
    /// <summary>
    /// Tells if the element is done
    /// </summary>
    internal bool IsEnabled = false;
    /// <summary>
    /// The opening tag used to create this node
    /// </summary>
    internal String Label = null;
    /// <summary>
    /// The document
    /// </summary>
    internal Underline2 Layout;

    /// <summary>
    /// Reads and writes the Title field directly, with no check or copy, so a node never given text
    /// returns null and setting null is accepted.
    /// </summary>
    public String BodyText {
        get { return Title; }
        set { Title = value;}
    }
}

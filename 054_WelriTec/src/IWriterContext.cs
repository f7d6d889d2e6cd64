// The WordML writer's context as its part writers see it (WordMlWriter implements it; plain rendering WordMlWriter.2.cs).
using WelriTec;
using WelriTec.Documents;

internal interface IWriterContext
{
    /// <summary>The style id of a style index.</summary>
    string ᜀ(int styleIndex);

    /// <summary>The style id of a style name.</summary>
    string ᜀ(string styleName);

    /// <summary>The WordML element writer of the document part (the writer field itself, as in the renderings WordMlWriter.2/.3).</summary>
    Utf8RtfWriter ᜁ();

    /// <summary>The flag WordMlWriter keeps in inWpgGroup (IsInRevision in the plain rendering); ᜀ(bool) sets it.</summary>
    bool ᜂ();

    void ᜀ(bool value);

    /// <summary>The document being written.</summary>
    Document ᜀ();

    /// <summary>The next id (NextId).</summary>
    int ᜃ();

    /// <summary>Writes a header or footer element.</summary>
    void ᜀ(HeaderFooter headerFooter);
}

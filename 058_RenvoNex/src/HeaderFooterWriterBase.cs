/*
 * Abstract base that holds shared state for header and footer writing: open and modified flags,
 * header and footer text, and a note. Subclasses implement the abstract members and read or set
 * the protected fields. The base class only exposes getters and clears flags.
 */
using System;

using RenvoNex.Implementation.IO;

internal abstract class HeaderFooterWriterBase : IDisposable
{
    protected bool IsOpen;
    protected string HeaderText;
    protected HeaderFooterNote Note;
    protected string FooterText;
    protected bool IsModified;

    internal abstract void __n5feceb66ffc86f38d952786c(IDocumentParameters parameters);
    internal abstract void __n5feceb66ffc86f38d952786c(bool flag, HtmlBodyConverter converter);

    internal abstract void __n5feceb66ffc86f38d952786c(bool first, bool second);

    internal abstract void __n5feceb66ffc86f38d952786c(int value);
    internal abstract void SetLevel(int level);
    protected HeaderFooterWriterBase()
    {
    }

    protected virtual void __n5feceb66ffc86f38d952786c(bool disposing)
    {
    }

    /// <summary>
    /// Clears only the two flags; HeaderText, FooterText and Note keep their values, so
    /// HasHeaderText and HasFooterText still report earlier text.
    /// </summary>
    internal virtual void Reset()
    {
        this.IsOpen = false;
        this.IsModified = false;
    }

    /// <summary>
    /// Explicit implementation, reached through an IDisposable reference or a using block; it
    /// passes true to the overridable hook, then suppresses finalization.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.__n5feceb66ffc86f38d952786c(true);
        GC.SuppressFinalize(this);
    }

    internal bool HasHeaderText()
    {
        return this.HeaderText != null;
    }

    internal bool HasFooterText()
    {
        return this.FooterText != null;
    }

    internal bool GetIsOpen()
    {
        return this.IsOpen;
    }

    internal HeaderFooterNote GetNote()
    {
        return this.Note;
    }

    internal bool GetIsModified()
    {
        return this.IsModified;
    }
}

using System;

using LanvoDex.Actions;

/// <summary>

/// Provides data that carries a reference to a writer.

/// </summary>

internal class ReferenceEventArgs : EventArgs

{
    #region Fields
    private PdfWriter m_writer;
    #endregion

    /// <summary>
    /// Gets the referenced writer.
    /// </summary>
    public PdfWriter Reference
    {
        get
        {
            return m_writer;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceEventArgs"/> class.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public ReferenceEventArgs(PdfWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException(PdfNamedAction.b("Įܪྒྷ", 11));
        this.m_writer = writer;
    }
}

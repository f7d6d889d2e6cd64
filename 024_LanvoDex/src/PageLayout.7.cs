/*
 * Reads and writes a record that begins with a 16-bit marker of 24, followed by six RecordEntry
 * parts in fixed order: Header, Footer, Sidebar, Content, Margins, Annotations.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class PageLayout : RecordBase
{
    internal RecordEntry Header { get; set; }

    internal RecordEntry Footer { get; set; }

    internal RecordEntry Sidebar { get; set; }

    internal RecordEntry Content { get; set; }

    internal RecordEntry Margins { get; set; }

    internal RecordEntry Annotations { get; set; }

    protected override void ReadContent (System.IO.BinaryReader reader)
    {
        int
            messageId = 19;

        // If the first Int16 is not 24, reading stops with an exception whose message
        // PdfNamedAction.DecryptString builds from messageId. After this check the entries are
        // read with no further checks.
        if (BinaryIO.ReadInt16 (reader) != 24)
        {
            throw new System.Exception (
                PdfNamedAction.DecryptString ("", messageId));
        }
        Header
            .Read (reader);
        Footer
            .Read (reader);
        Sidebar
            .Read (reader);
        Content
            .Read (reader);
        Margins
            .Read (reader);
        Annotations
            .Read (reader);
    }

    protected override void WriteContent (System.IO.BinaryWriter writer)
    {
        BinaryIO
            .WriteInt16 (writer, (short)24);
        Header
            .Write (writer);
        Footer
            .Write (writer);
        Sidebar
            .Write (writer);
        Content
            .Write (writer);
        Margins
            .Write (writer);
        Annotations
            .Write (writer);
    }

    /// <summary>
    /// All six entries are created here because ReadContent and WriteContent use them directly,
    /// with no null checks.
    /// </summary>
    public PageLayout
        () : base ()
    {
        Header = new RecordEntry ();
        Footer = new RecordEntry ();
        Sidebar = new RecordEntry ();
        Content = new RecordEntry ();
        Margins = new RecordEntry ();
        Annotations = new RecordEntry ();
    }
}

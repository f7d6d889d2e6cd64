/*
 * Reads an indexed archive through a FontDataReader2. TryLoad reads a header and then Header.Count
 * entries into an EntryTable keyed by Identifier. SeekEntry and ReadEntry look up an entry, move
 * the shared stream to its TokenPosition, and ReadEntry then reads TokenLength bytes. TryLoad must
 * succeed before either lookup, because iEntries stays null until then.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;

internal class PdfStreamObject
{
    private readonly FontDataReader2 reader;

    private ArchiveHeader header;

    private EntryTable iEntries;

    public PdfStreamObject(FontDataReader2 pdfReader)
    {
        this.reader = pdfReader;
    }

    public PdfStreamObject(Stream stream)
    {
        this.reader = new FontDataReader2(stream);
    }

    public FontDataReader2 Source
    {
        get
        {
            return this.reader;
        }
    }

    public Stream Stream
    {
        get
        {
            return this.reader.GetStream();
        }
    }

    public ArchiveHeader Header
    {
        get
        {
            return this.header;
        }
    }

    public EntryTable Entries
    {
        get
        {
            return this.iEntries;
        }
    }

    public void Validate()
    {
        int num = 11;

        if (!this.TryLoad())
        {
            // Validate turns a failed TryLoad into an exception.
            throw new InvalidOperationException(PdfNamedAction.b("", num));
        }
    }

    public bool TryLoad()
    {
        // The header is kept even when invalid, so Header shows the last read attempt.
        this.header = ArchiveHeader.Read(this.reader);
        if (!this.Header.IsValid())
        {
            return false;
        }

        this.iEntries = new EntryTable();
        for (int num = 0; num < this.Header.Count; num++)
        {
            ArchiveEntry entry = ArchiveEntry.Read(this.reader);
            this.Entries.Add(entry.Identifier, entry);
        }
        return true;
    }

    public void SeekEntry(string identifier)
    {
        ArchiveEntry archiveEntry;

        int num = 16;

        archiveEntry = (ArchiveEntry)this.iEntries[identifier];
        if (archiveEntry == null)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", num), identifier));
        }
        // This moves the position of the stream that every caller shares.
        this.reader.GetStream().Position = (long)archiveEntry.TokenPosition;
    }

    public byte[] ReadEntry(string identifier)
    {
        this.SeekEntry(identifier);
        ArchiveEntry archiveEntry = (ArchiveEntry)this.iEntries[identifier];
        Stream stream = this.reader.GetStream();
        long length = (long)archiveEntry.TokenLength;
        // With a stream length of 100, position 90 and TokenLength 20, only 10 bytes remain, so
        // this throws.
        if (length < 0 || length > int.MaxValue || length > stream.Length - stream.Position)
        {
            throw new InvalidOperationException(string.Format("Entry '{0}' lies outside the bounds of the stream.", identifier));
        }
        return this.reader.ReadBytes((int)length);
    }
}

/*
 * Reads and writes a composite record: a header checked against fixed defaults, an always-present
 * Options part, and up to eleven optional parts. Ten of the optional parts are read only when
 * ActionBuilder.Matches accepts that part's default builder against the reader. Write emits the
 * parts in the same order, skips null ones, and then seeks back to rewrite the header with the
 * measured length.
 */
using System;
using System.IO;

internal class ActionSequence : RecordBase
{
    public ActionHeader Header { get; set; }

    public ActionBody Body { get; set; }

    public ActionOptions Options { get; set; }

    public ActionData Data { get; set; }

    public ActionControl Control { get; set; }

    public ActionTable Table { get; set; }

    public ActionIndex Index { get; set; }

    public ActionCheck Check { get; set; }

    public ActionTail Tail { get; set; }

    public ActionLead Lead { get; set; }

    public ActionPrefix Prefix { get; set; }

    public ActionTable Suffix { get; set; }

    public ActionIndex Trailer { get; set; }

    /// <summary>
    /// Builds the fixed version, instance and record type that Read requires and from which Write
    /// derives its header.
    /// </summary>
    public static ActionBuilder CreateDefault()
    {
        ActionBuilder builder = new ActionBuilder();
        builder.SetVersion(15);
        builder.SetInstance((Int16)0);
        builder.SetRecordType(61444);
        return builder;
    }

    protected override void Read(BinaryReader A_0)
    {
        int errorCode = 10;
        // A mismatch with the default builder rejects the input before any part is read.
        if (!ActionBuilder.Matches(CreateDefault(), A_0))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", errorCode));
        }
        Header.ReadFrom(A_0);
        if (ActionBuilder.Matches(ActionBody.CreateDefault(), A_0))
        {
            Body = new ActionBody();
            Body.ReadFrom(A_0);
        }
        Options.ReadFrom(A_0);
        // Data is not probed by a builder match; its presence depends only on the flags Options
        // reports.
        if (Options.HasData() && !Options.SkipsData())
        {
            Data = new ActionData();
            Data.ReadFrom(A_0);
        }
        if (ActionBuilder.Matches(ActionControl.CreateDefault(), A_0))
        {
            Control = new ActionControl();
            Control.ReadFrom(A_0);
        }
        if (ActionBuilder.Matches(ActionTable.CreateDefault(), A_0))
        {
            Table = new ActionTable();
            Table.ReadFrom(A_0);
        }
        if (ActionBuilder.Matches(ActionIndex.CreateDefault(), A_0))
        {
            Index = new ActionIndex();
            Index.ReadFrom(A_0);
        }
        if (ActionBuilder.Matches(ActionCheck.CreateDefault(), A_0))
        {
            Check = new ActionCheck();
            Check.ReadFrom(A_0);
        }
        if (ActionBuilder.Matches(ActionTail.CreateDefault(), A_0))
        {
            Tail = new ActionTail();
            Tail.ReadFrom(A_0);
        }
        if (ActionBuilder.Matches(ActionLead.CreateDefault(), A_0))
        {
            Lead = new ActionLead();
            Lead.ReadFrom(A_0);
        }
        if (ActionBuilder.Matches(ActionPrefix.CreateDefault(), A_0))
        {
            Prefix = new ActionPrefix();
            Prefix.ReadFrom(A_0);
        }
        // Suffix and Table share one default builder, as do Trailer and Index, so the first
        // matching table fills Table and a second one fills Suffix; reordering these checks would
        // swap them.
        if (ActionBuilder.Matches(ActionTable.CreateDefault(), A_0))
        {
            Suffix = new ActionTable();
            Suffix.ReadFrom(A_0);
        }
        if (ActionBuilder.Matches(ActionIndex.CreateDefault(), A_0))
        {
            Trailer = new ActionIndex();
            Trailer.ReadFrom(A_0);
        }
    }

    protected override void Write(BinaryWriter A_0)
    {
        // Any header kept from Read is replaced, so the written header always comes from
        // CreateDefault.
        Header = CreateDefault().CreateHeader();
        // Header is written first as a placeholder so the parts land after it, then rewritten
        // below once the length is known; the stream must therefore be seekable.
        long start = A_0.BaseStream.Position;
        Header.WriteTo(A_0);
        if (Body != null)
        {
            Body.WriteTo(A_0);
        }
        Options.WriteTo(A_0);
        if (Data != null)
        {
            Data.WriteTo(A_0);
        }
        if (Control != null)
        {
            Control.WriteTo(A_0);
        }
        if (Table != null)
        {
            Table.WriteTo(A_0);
        }
        if (Index != null)
        {
            Index.WriteTo(A_0);
        }
        if (Check != null)
        {
            Check.WriteTo(A_0);
        }
        if (Tail != null)
        {
            Tail.WriteTo(A_0);
        }
        if (Lead != null)
        {
            Lead.WriteTo(A_0);
        }
        if (Prefix != null)
        {
            Prefix.WriteTo(A_0);
        }
        if (Suffix != null)
        {
            Suffix.WriteTo(A_0);
        }
        if (Trailer != null)
        {
            Trailer.WriteTo(A_0);
        }
        long end = A_0.BaseStream.Position;
        A_0.BaseStream.Position = start;
        // The stored length excludes the first 8 bytes from start: for start 100 and end 150 it is
        // 42.
        Header.SetLength(end - start - 8L);
        Header.WriteTo(A_0);
        // Restoring the position leaves the writer after the last part for whatever follows.
        A_0.BaseStream.Position = end;
    }

    /// <summary>
    /// Read calls ReadFrom on Header and Options without null checks, so both must exist
    /// beforehand.
    /// </summary>
    public ActionSequence()
    {
        Header = new ActionHeader();
        Options = new ActionOptions();
    }
}

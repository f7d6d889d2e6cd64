/*
 * Reads and writes a composite record made of two required parts, PrimaryAction and ActionTarget,
 * plus up to eleven optional sub-records. ReadContent requires the stream to begin with a record
 * that matches CreateHeader. It then fills each optional property only when
 * ActionBuilder.IsNextRecord matches that part's header, checking them in a fixed order.
 * WriteContent emits every non-null part in the same order. It then seeks back to rewrite
 * PrimaryAction with the size of everything written, so the writer's stream must allow seeking.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ActionTable : RecordBase
{
    public ActionHeader PrimaryAction { get; set; }

    public ActionPayload SecondaryAction { get; set; }

    public ActionData ActionTarget { get; set; }

    public ActionMeta ActionOptions { get; set; }

    public ActionRange ActionFilter { get; set; }

    public ActionOrigin ActionHandler { get; set; }

    public ActionMarker ActionState { get; set; }

    public ActionFlags ActionCondition { get; set; }

    public ActionSpan ActionScript { get; set; }

    public ActionCursor ActionLink { get; set; }

    public ActionSignature ActionBinding { get; set; }

    public ActionOrigin ActionTrigger { get; set; }

    public ActionMarker ActionResult { get; set; }

    /// <summary>
    /// ReadContent checks the stream against this header before reading anything, and WriteContent
    /// copies its Type into RecordType.
    /// </summary>
    public static ActionBuilder CreateHeader ()
    {
        ActionBuilder
            header = new ActionBuilder ();

        header.Version =
            15;
        header.Instance =
            (short)0;
        header.Type =
            0xF004;
        return header;
    }

    protected override void ReadContent (System.IO.BinaryReader reader)
    {
        // If the stream does not begin with this record's header, reading stops with an exception
        // whose message PdfNamedAction.DecryptString builds from messageId.
        int
            messageId = 14;

        if (!ActionBuilder.IsNextRecord (
                CreateHeader (),
            reader))
        {
            throw new System.Exception (
                PdfNamedAction.DecryptString ("", messageId));
        }
        // PrimaryAction and ActionTarget are read with no header check, so they must already exist
        // from the constructor; a null here would throw.
        PrimaryAction
            .Read (reader);

        if (ActionBuilder.IsNextRecord (
                ActionPayload.CreateHeader (),
            reader))
        {
            SecondaryAction = new ActionPayload ();
            SecondaryAction
                .Read (reader);
        }

        ActionTarget
            .Read (reader);

        // ActionOptions has no header of its own. It is read only when ActionTarget reports a
        // group that is not the root, and WriteContent relies on it staying null otherwise.
        if (ActionTarget.IsGroup ()
            && !ActionTarget.IsRoot ())
        {
            ActionOptions = new ActionMeta ();
            ActionOptions
                .Read (reader);
        }

        if (ActionBuilder.IsNextRecord (
                ActionRange.CreateHeader (),
            reader))
        {
            ActionFilter = new ActionRange ();
            ActionFilter
                .Read (reader);
        }

        // ActionOrigin headers are checked twice, so which property is filled depends only on
        // position: the first match fills ActionHandler, and a second match after the checks in
        // between fills ActionTrigger.
        if (ActionBuilder.IsNextRecord (
                ActionOrigin.CreateHeader (),
            reader))
        {
            ActionHandler = new ActionOrigin ();
            ActionHandler
                .Read (reader);
        }

        // ActionMarker follows the same positional rule: the first match becomes ActionState and a
        // later one becomes ActionResult.
        if (ActionBuilder.IsNextRecord (
                ActionMarker.CreateHeader (),
            reader))
        {
            ActionState = new ActionMarker ();
            ActionState
                .Read (reader);
        }

        if (ActionBuilder.IsNextRecord (
                ActionFlags.CreateHeader (),
            reader))
        {
            ActionCondition = new ActionFlags ();
            ActionCondition
                .Read (reader);
        }

        if (ActionBuilder.IsNextRecord (
                ActionSpan.CreateHeader (),
            reader))
        {
            ActionScript = new ActionSpan ();
            ActionScript
                .Read (reader);
        }

        if (ActionBuilder.IsNextRecord (
                ActionCursor.CreateHeader (),
            reader))
        {
            ActionLink = new ActionCursor ();
            ActionLink
                .Read (reader);
        }

        if (ActionBuilder.IsNextRecord (
                ActionSignature.CreateHeader (),
            reader))
        {
            ActionBinding = new ActionSignature ();
            ActionBinding
                .Read (reader);
        }

        if (ActionBuilder.IsNextRecord (
                ActionOrigin.CreateHeader (),
            reader))
        {
            ActionTrigger = new ActionOrigin ();
            ActionTrigger
                .Read (reader);
        }

        if (ActionBuilder.IsNextRecord (
                ActionMarker.CreateHeader (),
            reader))
        {
            ActionResult = new ActionMarker ();
            ActionResult
                .Read (reader);
        }
    }

    protected override void WriteContent (System.IO.BinaryWriter writer)
    {
        long
            start,
            end;

        RecordType =
            CreateHeader ().Type;
        start = writer.BaseStream.Position;
        PrimaryAction
            .Write (writer);

        // Optional parts are written in the order ReadContent checks for them; changing the order
        // in either method would break the round trip.
        if (SecondaryAction != null)
        {
            SecondaryAction
                .Write (writer);
        }

        ActionTarget
            .Write (writer);

        if (ActionOptions != null)
        {
            ActionOptions
                .Write (writer);
        }

        if (ActionFilter != null)
        {
            ActionFilter
                .Write (writer);
        }

        if (ActionHandler != null)
        {
            ActionHandler
                .Write (writer);
        }

        if (ActionState != null)
        {
            ActionState
                .Write (writer);
        }

        if (ActionCondition != null)
        {
            ActionCondition
                .Write (writer);
        }

        if (ActionScript != null)
        {
            ActionScript
                .Write (writer);
        }

        if (ActionLink != null)
        {
            ActionLink
                .Write (writer);
        }

        if (ActionBinding != null)
        {
            ActionBinding
                .Write (writer);
        }

        if (ActionTrigger != null)
        {
            ActionTrigger
                .Write (writer);
        }

        if (ActionResult != null)
        {
            ActionResult
                .Write (writer);
        }

        end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The stored length is the whole span written minus 8 bytes; with start 100 and end 260 it
        // is 152. Rewriting PrimaryAction at start assumes it takes the same number of bytes both
        // times.
        PrimaryAction
            .SetLength (
                end - start -
                    (long)8);
        PrimaryAction
            .Write (writer);
        // Returning to end lets later writes follow this record instead of overwriting it.
        writer.BaseStream.Position = end;
    }

    /// <summary>
    /// Only the two parts that are read without a header check are created here; optional parts
    /// stay null until they are read or set.
    /// </summary>
    public ActionTable
        () : base ()
    {
        PrimaryAction = new ActionHeader ();
        ActionTarget = new ActionData ();
    }
}

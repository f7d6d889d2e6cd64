/*
 * Reads and writes an action record: a leading model, then up to six optional parts in a fixed
 * order. ReadFrom rejects streams that do not start with the expected flags and builds each part
 * only when its flags match; WriteTo writes the parts that are set, then seeks back to rewrite the
 * model with the measured length. Both methods share the part order.
 */
using System;
using System.IO;

internal class ActionSerializer : RecordBase2 {
    /// <summary>
    /// Both ReadFrom's opening check and the model WriteTo writes come from these flags.
    /// </summary>
    public static ActionFlags CreateDefaultAction() {
        ActionFlags flags = new ActionFlags();
        flags.SetVersion(15);
        flags.SetInstance((short)0);
        flags.SetRecordType(61442);
        return flags;
    }

    protected override void ReadFrom(BinaryReader reader) {
        if (!ActionFlags.Matches(CreateDefaultAction(), reader))
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17));
        model.Read(reader);
        // Each optional part is read only if the upcoming flags match its default, so a part that
        // is absent leaves its field null.
        if (ActionFlags.Matches(ActionTarget.CreateDefault(), reader)) {
            target = new ActionTarget();
            target.Read(reader);
        }
        if (ActionFlags.Matches(ActionSettings.CreateDefault(), reader)) {
            settings = new ActionSettings();
            settings.Read(reader);
        }
        if (ActionFlags.Matches(ActionArguments.CreateDefault(), reader)) {
            arguments = new ActionArguments();
            arguments.Read(reader);
        }
        if (ActionFlags.Matches(ContainerRecord.CreateDefault(), reader)) {
            container = new ContainerRecord();
            container.Read(reader);
        }
        if (ActionFlags.Matches(NamedActionData.CreateDefault(reader), reader)) {
            namedData = new NamedActionData();
            namedData.Read(reader);
        }
        if (ActionFlags.Matches(ActionHeader.CreateDefault(), reader)) {
            header = new ActionHeader();
            header.Read(reader);
        }
    }

    public ActionSerializer() {
        model = new ActionModel();
    }

    protected override void WriteTo(BinaryWriter writer) {
        model = CreateDefaultAction().ToModel();
        long start = writer.BaseStream.Position;
        model.Write(writer);
        if (target != null)
            target.Write(writer);
        if (settings != null)
            settings.Write(writer);
        if (arguments != null)
            arguments.Write(writer);
        if (container != null)
            container.Write(writer);
        if (namedData != null)
            namedData.Write(writer);
        if (header != null)
            header.Write(writer);
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The stored length leaves out the first 8 bytes; for example, a start of 100 and an end
        // of 150 give 42.
        model.SetLength(end - start - 8L);
        model.Write(writer);
        writer.BaseStream.Position = end;
    }
}

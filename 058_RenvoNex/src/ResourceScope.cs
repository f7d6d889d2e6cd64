/*
 * A disposable scope that hands out a reader, a writer and attachments. Subclasses implement all
 * four members.
 */
using System;

internal abstract class ResourceScope : IDisposable {
    public abstract ContentLineCollection GetReader();

    public abstract AttachmentCollection4 GetWriter();

    public abstract AttachmentCollection3 GetAttachments();

    public abstract void Dispose();
}

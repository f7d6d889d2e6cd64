using System.IO;

internal class NoOpPropertyWriter : BinaryPayload
{
    /// <summary>
    /// Reads the stream of the given property from the storage and adds it to the mapi message.
    /// </summary>
    /// <param name="mapiMsg">An mapi message.</param>
    /// <param name="properties">A mapi property entry.</param>
    /// <param name="attachStream">A mapi storage where the attachment is saved to.</param>
    public override void Load(IRangeCursor mapiMsg, EntryDescriptor properties,
        CompoundStorage attachStream)
    {
        // Properties without a stream in the storage are skipped.
        MemoryStream stream = attachStream.GetStream(properties.__nef2d127de37b942baad06145());
        if (stream != null)
        {
            long available = stream.Length - stream.Position;
            // Reads at most the declared size, cut short by what is left in the stream, so a short
            // stream never reads past its end.
            long size = properties.Size() < available ? properties.Size() : available;
            byte[] b = new byte[size];
            stream.Read(b, 0, (int)size);
            mapiMsg.Write(new PropertyValue(properties.__nef2d127de37b942baad06145(),
                this.EntityVersion(), PropertyValue.DefaultKind, b), PropertyValue.DefaultKind, this.EntityVersion());
        }
    }

    /// <summary>
    /// Creates a new <see cref="NoOpPropertyWriter"/>.
    /// </summary>
    public override IRemoteEntity Clone()
    {
        return new NoOpPropertyWriter();
    }

    /// <summary>
    /// Gets the name of this attachment type.
    /// </summary>
    public override string EntityName()
    {
        return GetDefaultName();
    }

    /// <summary>
    /// Gets the size of this attachment.
    /// </summary>
    public override long EntityVersion()
    {
        return GetDefaultSize();
    }

    public static string GetDefaultName()
    {
        return "DoNothing";
    }

    public static long GetDefaultSize()
    {
        // A very large value, near long.MaxValue.
        return 9223372036854774808L;
    }
}

/*
 * Keeps named MemoryStreams and nested StreamDictionaries in one ObjectDictionary, with a Guid
 * identifier. Get methods return null when the lookup yields null, and Require methods turn that
 * null into an InvalidOperationException.
 */
using System;
using System.IO;

internal partial class StreamDictionary : ObjectDictionary
{
    /// <summary>
    /// Delegates to the identifier constructor with Guid.Empty.
    /// </summary>
    public StreamDictionary() : this(Guid.Empty)
    {
    }

    public Guid Identifier()
    {
        return this.fou;
    }

    public void Identifier(Guid value)
    {
        this.fou = value;
    }

    public void AddStream(string name, System.IO.MemoryStream stream)
    {
        base.Add(name, stream);
    }

    public void AddNested(string name, StreamDictionary nested)
    {
        base.Add(name, nested);
    }

    public System.IO.MemoryStream GetStream(string name)
    {
        System.IO.MemoryStream stream = this.ᜅ(name) as System.IO.MemoryStream;
        // The 'as' cast also yields null when the name holds a nested dictionary instead of a
        // stream.
        if (stream != null)
        {
            // Rewinds on every lookup, so each caller reads from position 0 regardless of earlier
            // reads.
            stream.Position = 0L;
        }
        return stream;
    }

    public System.IO.MemoryStream RequireStream(string name)
    {
        System.IO.MemoryStream stream = this.GetStream(name);
        if (stream == null)
        {
            throw new InvalidOperationException(string.Format("The storage {0} has not been initialized.", name));
        }
        return stream;
    }

    public StreamDictionary GetNested(string name)
    {
        // Uses a hard cast, so a stream stored under this name throws InvalidCastException instead
        // of returning null.
        return (StreamDictionary) this.ᜅ(name);
    }

    public StreamDictionary RequireNested(string name)
    {
        StreamDictionary dictionary = this.GetNested(name);
        if (dictionary == null)
        {
            throw new InvalidOperationException(string.Format("Storage {0} has not been initialized.", name));
        }
        return dictionary;
    }
}

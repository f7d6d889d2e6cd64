/*
 * Base for streams that carry a name, which subclasses can change, and that can copy their
 * remaining content into another named stream.
 */
using System;
using System.IO;

internal abstract class NamedStream : Stream
{
    private string name;

    public NamedStream(string name)
    {
        this.name = name;
    }

    public virtual void WriteContentTo(NamedStream stream)
    {
        int key=8;
        if (stream == null) throw new ArgumentNullException(WelriTec.BookmarkStart.b("",key));

        int bufferSize = 32768;
        byte[] buffer = new byte[bufferSize];
        long pre_position = Position;

        int read;
        // Copying starts at the current Position, not the beginning, and uses 32 KB chunks until
        // Read returns 0, leaving this stream at its end.
        while ((read = Read(buffer, 0, bufferSize)) > 0)
            stream.Write(buffer, 0, read);
    }
    

    [System.Runtime.CompilerServices.SpecialName]
    public string Name(){
	return name;	}

    [System.Runtime.CompilerServices.SpecialName]
    protected void SetName(string value){
	name=value;	}	}

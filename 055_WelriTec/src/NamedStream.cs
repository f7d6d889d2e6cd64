/*
 * Base for streams that carry a name and can copy their remaining content into another named
 * stream.
 */
using WelriTec;
using System;
using System.IO;

internal abstract class NamedStream : Stream
{
    private string name;

    public NamedStream(string name)
    {
        this.name = name;
    }

    public virtual void CopyTo(NamedStream destination)
    {
        byte[] numArray;
        int num;
        if (destination == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 13));
        }
        else
        {
            // Copies from the current position in 32 KB chunks until Read returns 0; the source is
            // not rewound first.
            numArray = new byte[32768];
            long position = this.Position;
            while ((num = this.Read(numArray, 0, 32768)) > 0)
            {
                destination.Write(numArray, 0, num);
            }
        }
    }

    public string Name()
    {
        return this.name;
    }

    protected void SetName(string name)
    {
        this.name = name;
    }
}

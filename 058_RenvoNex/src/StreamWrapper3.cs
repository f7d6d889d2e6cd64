/*
 * Forwards every Stream operation to a wrapped stream, and adds cloning for streams that cannot be
 * written. When the wrapped stream is not ICloneable but can seek, Clone first swaps it for an
 * spr7377 wrapper and clones that. Close drops the wrapped stream once, after which the Can*
 * properties report false.
 */
using System;
using System.IO;
internal sealed class StreamWrapper3:StreamCopier, ICloneable
    {
    Stream innerStream;
    public StreamWrapper3(Stream stream)
        {
        innerStream=stream;
        }
    public object Clone()
        {
        // Only a non-writable wrapper can clone; a writable one throws NotSupportedException.
        if(!CanWrite)
            {
            ICloneable cloneable=innerStream as ICloneable;
            if(cloneable==null)
                {
                // Without cloning support or seeking there is no way to copy, so this throws.
                if(!innerStream.CanSeek)
                    {
                    throw new NotSupportedException();
                    }
                // Replaces this wrapper's own inner stream, so later clones reuse the spr7377
                // wrapper.
                innerStream=new spr7377(innerStream,false);
                cloneable=innerStream as ICloneable;
                }
            // The copy wraps a clone of the inner stream rather than sharing it.
            return new StreamWrapper3((Stream)cloneable.Clone());
            }
        else
            {
            throw new NotSupportedException();
            }
        }
    public override void Close()
        {
        // Clears the reference before base.Close, so a second Close does nothing and the Can*
        // properties read false.
        if(innerStream!=null)
            {
            innerStream=null;
            base.Close();
            }
        }
    protected override void Dispose(bool disposing)
        {
        base.Dispose(disposing);
        }
    public override void Flush()
        {
        innerStream.Flush();
        }
    public override int Read(byte[]buffer,int offset,int count)
        {
        return innerStream.Read(buffer,offset,count);
        }
    public override long Seek(long offset,SeekOrigin origin)
        {
        return innerStream.Seek(offset,origin);
        }
    public override void SetLength(long value)
        {
        innerStream.SetLength(value);
        }
    public override void Write(byte[]buffer,int offset,int count)
        {
        innerStream.Write(buffer,offset,count);
        }
    public override bool CanRead
        {
        get
            {
            if(innerStream!=null)
                {
                return innerStream.CanRead;
                }
            else
                {
                return false;
                }
            }
        }
    public override bool CanSeek
        {
        get
            {
            if(innerStream!=null)
                {
                return innerStream.CanSeek;
                }
            else
                {
                return false;
                }
            }
        }
    public override bool CanWrite
        {
        get
            {
            if(innerStream!=null)
                {
                return innerStream.CanWrite;
                }
            else
                {
                return false;
                }
            }
        }
    public override long Length
        {
        get
            {
            return innerStream.Length;
            }
        }
    public override long Position
        {
        get
            {
            return innerStream.Position;
            }
        set
            {
            innerStream.Position=value;
            }
        }
    }

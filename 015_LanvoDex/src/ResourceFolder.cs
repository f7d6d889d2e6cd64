/*
 * Keeps named in-memory streams and nested folders in one sorted list ordered by
 * StringLengthComparer, with a Guid identifier that defaults to Guid.Empty. A lookup returns null
 * for a missing name, and each Require variant turns that null into an InvalidOperationException
 * that includes the name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

internal class ResourceFolder : SortedList
{
    public ResourceFolder() : this(Guid.Empty) { }
    private Guid folderId = Guid.Empty;
    public ResourceFolder(Guid id)
        : base(new StringLengthComparer())
    {
        this.folderId = id;
    }
    public Guid FolderId()
    {
        return folderId;
    }
    public void FolderId(Guid id)
    {
        folderId = id;
    }
    /// <summary>
    /// SortedList.Add throws ArgumentException if the name is already present, whether that entry
    /// is a stream or a folder.
    /// </summary>
    public void AddStream(string name, MemoryStream stream)
    {
        base.Add(name, stream);
    }
    public void AddFolder(string name, ResourceFolder folder)
    {
        base.Add(name, folder);
    }
    /// <summary>
    /// Rewinds the stream to position 0 so each reader starts at the beginning. An entry that is a
    /// folder gives null.
    /// </summary>
    public MemoryStream GetStream(string name)
    {
        MemoryStream memoryStream = this[name] as MemoryStream;
        if (memoryStream != null)
        {
            memoryStream.Position = 0;
        }
        return memoryStream;
    }

    public MemoryStream RequireStream(string name)
    {
        MemoryStream m = GetStream(name);

        if (m == null)
        {
            throw new InvalidOperationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("昃屴屵屿尞尵对尫屫对斁寽斀斂尫层屜属寴尡对屵尚尩尵尝屴寜寬屮尵层尨尡尟寱尣尿屵屛屡对尿就寮寥对层属寪尹尸斃尡对屵尚尩尵尝屴寜對尶层尨尡尟寱宑宐尸局尸层寶属尵属斝寮寥对层属寪尹尸斃尡对昃נ駾ַזᘄנᐊࢊڢ᠄ْ", 0), name));
        }
        return m;
    }
    /// <summary>
    /// This is a direct cast: a missing name gives null, but a stream stored under the name throws
    /// InvalidCastException.
    /// </summary>
    public ResourceFolder GetFolder(string name)
    {
        return (ResourceFolder)this[name];
    }

    public ResourceFolder RequireFolder(string name)
    {
        ResourceFolder n = GetFolder(name);
        if (n == null)
        {
            throw new InvalidOperationException(string.Format(LanvoDex.Actions.PdfNamedAction.b("昃屴屵屿尞尵对尫屫对斁寽斀斂尫层屜属寴尡对屵尚尩尵尝屴寜寬屮尵层尨尡尟寱尣尿屵屛屡对尿就寮寥对层属寪尹尸斃尡对屵尚尩尵尝屴寜對尶层尨尡尟寱宑宐尸局尸层寶属尵属斝寮寥对层属寪尹尸斃尡对昃נ駾ַזᘄנᐊࢊڢ᠄ْ", 10), name));
        }
        return n;
    }

}

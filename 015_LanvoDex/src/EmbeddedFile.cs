/*
 * Describes a named file with an optional content stream and an active flag; nothing in this class
 * opens or disposes the stream.
 */
using System;
using System.IO;

internal class EmbeddedFile
{
    private Stream contents;

    private string fileName;

    private bool isActive;

    public string FileName
    {
        get
        {
            return this.fileName;
        }
        set
        {
            // Empty names are rejected here, before the path check.
            DataUtilities.ThrowIfEmpty(value, "A_0");
            // Path.GetFileName strips any directory part, so "dir/a.txt" is rejected with
            // ArgumentException while "a.txt" is stored.
            bool flag = Path.GetFileName(value) != value;
            if (flag)
            {
                throw new ArgumentException();
            }
            this.fileName = value;
        }
    }

    public Stream Contents
    {
        get
        {
            return this.contents;
        }
        set
        {
            this.contents = value;
        }
    }

    internal bool HasContents
    {
        get
        {
            return this.contents != null;
        }
    }

    public bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            this.isActive = value;
        }
    }
}

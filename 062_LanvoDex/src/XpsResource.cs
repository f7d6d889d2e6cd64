/*
 * Readonly record that pairs a part name with the ImageBounds loaded from its bytes and with the
 * bytes themselves, as built by XpsConverterBase.GetOrAddPart.
 */
using System;

/// <summary>
/// Xps资源结构
/// </summary>
internal class XpsResource
{
    private readonly byte[] mContents;

    private readonly ImageBounds mFileType;

    private readonly string mPath;

    internal XpsResource(string path, ImageBounds fileType, byte[] contents)
    {
        this.mPath = path;
        this.mFileType = fileType;
        this.mContents = contents;
    }

    internal string Name
    {
        get
        {
            return this.mPath;
        }
    }

    internal ImageBounds Uri
    {
        get
        {
            return this.mFileType;
        }
    }

    internal byte[] Data
    {
        get
        {
            // Returns the stored array itself, so any change made through it is seen by every
            // holder of this resource.
            return this.mContents;
        }
    }
}

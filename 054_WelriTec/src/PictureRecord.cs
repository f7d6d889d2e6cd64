/*
 * Pairs a DocPicture with the LayoutElement it came from and tracks lock, dirty and position state
 * through plain get/set properties. CompareTo orders records by Position. Dispose only drops the
 * two references.
 */
using System;
using WelriTec.Fields;

internal class PictureRecord : IComparable, IDisposable
{
    private DocPicture picture;

    private LayoutElement source;

    private bool isLocked;

    private long position;

    private bool isDirty;

    public DocPicture Picture
    {
        get
        {
            return picture;
        }
        set
        {
            picture = value;
        }
    }

    public LayoutElement Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }

    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked = value;
        }
    }

    public long Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    public bool IsDirty
    {
        get
        {
            return isDirty;
        }
        set
        {
            isDirty = value;
        }
    }

    /// <summary>
    /// Clears both references; calling it again changes nothing.
    /// </summary>
    public void Dispose()
    {
        if (picture != null)
        {
            picture = null;
        }

        if (source != null)
        {
            source = null;
        }
    }

    public int CompareTo(object obj)
    {
        // Comparing with null or any non-PictureRecord throws.
        if (!(obj is PictureRecord other))
        {
            throw new NotImplementedException(Spire.CompoundFile.Doc.ClipboardData.b("屡摩摛扉摙摫摹摽摵摺摼摴ⵁ摛捩摥摣昩摹摸搱摵搱ⵃ搱捥租挹摩昹摵摵摹慽㜸ⵅ捩扥皥摵挱摵搱ⵍ捩愭㜸㍉琱", 11));
        }

        // Position decides the order when the positions differ or the other record has a picture;
        // for example, 5 against 9 gives a negative result.
        if (Position != other.Position || other.Picture != null)
        {
            long current = Position;
            return current.CompareTo(other.Position);
        }

        // With equal positions and no picture on the other record, this record always sorts first.
        return -1;
    }
}

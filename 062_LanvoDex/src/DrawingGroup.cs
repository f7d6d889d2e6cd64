/*
 * Reads and writes a primary record followed by a flagged record, always in that order. It also
 * lets callers search the flagged record's fill container for a child whose document stream
 * carries a given id.
 */
using System.IO;

internal class DrawingGroup : RecordBase
{
    private PrimaryRecord _chpx2 = new PrimaryRecord();
    private FlaggedRecord _papx2 = new FlaggedRecord();
    internal PrimaryRecord GetPrimary()
    {
        return this._chpx2;
    }
    internal FlaggedRecord GetSecondary()
    {
        return this._papx2;
    }
    protected override void ReadFields(BinaryReader A_0)
    {
        this._chpx2.Load(A_0);
        this._papx2.Load(A_0);
    }
    protected override void WriteFields(BinaryWriter A_0)
    {
        this._chpx2.Save(A_0);
        this._papx2.Save(A_0);
    }
    /// <summary>
    /// Scans the Fill children from index 1, so the first child is never examined. Each
    /// NestedRecord body counts if it is a DocumentStream, or a HeaderElement whose first child is
    /// one. On an id match it returns the stream itself or its wrapping element. It returns null
    /// when Fill is absent or nothing matches.
    /// </summary>
    public object FindChild(int A_0)
    {
        HeaderElement fill = this._papx2.GetContainer().Fill;
        if (fill == null)
        {
            return null;
        }
        for (int i = 1; i < fill.Children.Count; i++)
        {
            NestedRecord nested = fill.Children[i] as NestedRecord;
            if (nested == null)
            {
                continue;
            }
            object body = nested.GetBody();
            if (body == null)
            {
                continue;
            }
            DocumentStream text = body as DocumentStream;
            if (text != null)
            {
                if (text.Summary.GetId() == A_0)
                {
                    return text;
                }
                continue;
            }
            HeaderElement element = body as HeaderElement;
            if (element == null)
            {
                continue;
            }
            text = element.Children[0] as DocumentStream;
            if (text != null && text.Summary.GetId() == A_0)
            {
                return element;
            }
        }
        return null;
    }
}

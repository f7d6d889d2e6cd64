/// <summary>
/// Holds one uint and four ushort values, which only the constructor sets and getters read back.
/// </summary>
class MetricsRecord2
{
    uint _offset;
    ushort _length;
    ushort _checksum;
    ushort _head;
    ushort _tail;

    #region constructor
    public MetricsRecord2(uint _offset,ushort _length ,ushort _checksum,ushort _head,ushort _tail)
    {
        this._offset = _offset;
        this._length = _length;
        this._checksum = _checksum;
        this._head = _head;
        this._tail = _tail;
    }
    #endregion

    #region property

    public uint GetOffset()
    {
        return this._offset;
    }
    /// <summary>
    /// GetWidth returns _length, GetHeight returns _checksum, GetDepth returns _head and GetSpacing
    /// returns _tail, so the getters pair with the fields by position rather than by name.
    /// </summary>
    public ushort GetWidth()
    {
        return this._length;
    }
    public ushort GetHeight()
    {
        return this._checksum;
    }
    public ushort GetDepth()
    {
        return this._head;
    }
    public ushort GetSpacing()
    {
        return this._tail;
    }
    #endregion

}

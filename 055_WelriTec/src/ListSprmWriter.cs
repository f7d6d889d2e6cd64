/*
 * Writes list references into a shared SprmSource as a 16-bit id followed by a one-byte level. Ids
 * come from the ListDefinition, and two dictionaries map LFO style names and custom style names to
 * ids already assigned, so a repeated style reuses one id. _savedId and _savedLevel keep the last
 * saved pair so RestoreListState can write it again.
 */
using System.Collections.Generic;

internal class ListSprmWriter
{
    private ListDefinition _lists;
    private SprmSource _sprms;
    private short _savedId;
    private byte _savedLevel;
    private Dictionary<string, short> _lfoIds = new Dictionary<string, short>();
    private Dictionary<string, short> _customIds = new Dictionary<string, short>();

    internal ListSprmWriter(ListDefinition lists, SprmSource sprms)
    {
        _lists = lists;
        _sprms = sprms;
    }

    public byte GetLevel()
    {
        // Returns whatever byte was written last, so it is only the level when a level byte was
        // the most recent write.
        return _sprms.LastByte();
    }

    public void SetLevel(byte value)
    {
        _sprms.WriteByte(value);
        _savedLevel = _sprms.LastByte();
    }

    internal Dictionary<string, short> GetStyleIds()
    {
        return _customIds;
    }

    public void SaveListState()
    {
        // The current list count is written as the id and read back into _savedId, then the level
        // byte is set to 0.
        _sprms.WriteInt16(_lists.GetListCount());
        _savedId = _sprms.LastInt16();
        _sprms.WriteByte((byte)0);
    }

    public void RestoreListState()
    {
        _sprms.WriteInt16(_savedId);
        _sprms.WriteByte(_savedLevel);
    }

    public void SaveNewListState()
    {
        _sprms.WriteInt16(_lists.GetOverrideCount());
        _savedId = _sprms.LastInt16();
        _sprms.WriteByte((byte)0);
    }

    public void IncreaseLevel()
    {
        // The byte cast wraps around, so 255 + 1 becomes 0 and, in DecreaseLevel, 0 - 1 becomes
        // 255.
        SetLevel((byte)(GetLevel() + 1));
    }

    public void DecreaseLevel()
    {
        SetLevel((byte)(GetLevel() - 1));
    }

    public void Reset()
    {
        _sprms.WriteInt16((short)0);
        _sprms.WriteByte((byte)0);
    }

    internal void WriteListStyle(PropertyRecord2 lip, WelriTec.Formatting.ListFormat format, FontContext fold)
    {
        string lfoStyleName = format.LFOStyleName;
        if (lfoStyleName == null)
        {
            // With no LFO name, an id is written only if the custom name is already known; the
            // level byte is written in every case.
            if (_customIds.ContainsKey(format.CustomStyleName))
            {
                _sprms.WriteInt16(_customIds[format.CustomStyleName]);
            }
        }
        else if (_lfoIds.ContainsKey(lfoStyleName))
        {
            _sprms.WriteInt16(_lfoIds[lfoStyleName]);
        }
        else
        {
            // A new list is added, and the id just written is read back so later paragraphs with
            // this LFO name reuse it.
            _sprms.WriteInt16(_lists.AddList(lip, format, fold));
            _lfoIds.Add(lfoStyleName, _sprms.LastInt16());
        }
        _sprms.WriteByte((byte)format.ListLevelNumber);
    }

    internal int GetOrCreateListId(PropertyRecord2 lip, WelriTec.Formatting.ListFormat format, FontContext fold, bool write)
    {
        // A new override is always added, even for known names; write controls only whether the
        // pair reaches the stream.
        short index = _lists.AddListOverride(lip, format, fold);
        if (write)
        {
            _sprms.WriteInt16(index);
            _sprms.WriteByte((byte)format.ListLevelNumber);
        }
        // The first id seen for an LFO name is kept, while the custom name entry is overwritten
        // with the newest id.
        if (format.LFOStyleName != null && !_lfoIds.ContainsKey(format.LFOStyleName))
        {
            _lfoIds.Add(format.LFOStyleName, index);
        }
        if (_customIds.ContainsKey(format.CustomStyleName))
        {
            _customIds[format.CustomStyleName] = index;
        }
        else
        {
            _customIds.Add(format.CustomStyleName, index);
        }
        return index;
    }

    internal int CreateCustomStyleId(PropertyRecord2 lip, WelriTec.Formatting.ListFormat format, FontContext fold)
    {
        short index = _lists.AddListOverride(lip, format, fold);
        // Dictionary.Add throws ArgumentException if this custom name already has an id.
        _customIds.Add(format.CustomStyleName, index);
        return index;
    }

    internal void WriteLevel(byte listLevelNumber, bool write)
    {
        if (write)
        {
            _sprms.WriteByte(listLevelNumber);
        }
        // When write is false, the saved level becomes whatever byte was written last.
        _savedLevel = _sprms.LastByte();
    }

    internal SprmSource GetWriter()
    {
        return _sprms;
    }
}

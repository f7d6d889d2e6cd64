internal partial class PageCache : BorderSettings
{
    /// <summary>
    /// UpdateDirtyState clears this flag on each Defined item it walks before setting it on this
    /// one.
    /// </summary>
    private bool dirty = false;
    private bool locked = false;

    internal PageCache(CellBuffer buffer) : base(buffer, NodeKind2.Defined, buffer)
    {
        fll = new AttributeList(this);
    }

    /// <summary>
    /// Uses this item's own flk bytes first. If they are null, it takes the first non-null flk
    /// among Defined items, from the snapshot when one exists, or else from fkv items whose fpa()
    /// is null. It returns null when none is found.
    /// </summary>
    public override string ReadEntryValue()
    {
        byte[] data = flk;
        if (data == null)
        {
            Cursor snapshot = CreateSnapshot();
            if (snapshot != null)
            {
                foreach (BorderSettings item in snapshot.wiw())
                {
                    if (item.fny() == NodeKind2.Defined)
                    {
                        data = ((PageCache)item).flk;
                        if (data != null)
                            break;
                    }
                }
            }
            else
            {
                foreach (BorderSettings item in fkv)
                {
                    if (item.fny() == NodeKind2.Defined && item.fpa() == null)
                    {
                        data = ((PageCache)item).flk;
                        if (data != null)
                            break;
                    }
                }
            }

            if (data == null)
                return null;
        }

        // A leading '=' is stripped from the decoded text, so stored "=A1" reads back as "A1".
        // Null or empty text is returned unchanged.
        string text = fne().feb().lhu(0, data.Length, data, 0, 0, false);
        if (text != null && text != "" && text[0] == '=')
        {
            return text.Substring(1);
        }
        return text;
    }

    public override void WriteEntryValue(string value)
    {
        // A null or empty value clears the data of every button in the group.
        bool valid = false;
        byte[] data = null;
        if (value != null && value != "")
        {
            // If the encoder leaves valid false, every target item gets null instead of the bytes,
            // so a value that fails to encode also clears the group.
            data = TextCodec.aajb(fne(), fnf().argb(), value, false, true, false, out valid);
        }

        // When atfk() is false, all Defined items in fkv are written, whatever their fpa()
        // returns. Otherwise the targets are the snapshot's items, or, with no snapshot, the fkv
        // items whose fpa() is null.
        if (!fnc().atfk())
        {
            foreach (BorderSettings item in fkv)
            {
                if (item.fny() == NodeKind2.Defined)
                {
                    ((PageCache)item).flk = valid ? data : null;
                }
            }
            return;
        }

        Cursor snapshot = CreateSnapshot();
        if (snapshot == null)
        {
            foreach (BorderSettings item in fkv)
            {
                if (item.fny() == NodeKind2.Defined && item.fpa() == null)
                {
                    ((PageCache)item).flk = valid ? data : null;
                }
            }
        }
        else
        {
            foreach (BorderSettings item in snapshot.wiw())
            {
                if (item.fny() == NodeKind2.Defined)
                {
                    ((PageCache)item).flk = valid ? data : null;
                }
            }
        }
    }

    internal void SetDirty(bool value)
    {
        dirty = value;
    }

    public bool IsDirty()
    {
        return dirty;
    }

    /// <summary>
    /// Does nothing when the flag is unchanged. Setting it true walks the same item set as
    /// WriteEntryValue, clears dirty on each Defined item and records this item's zero-based
    /// position among them. That position plus one is written through llk to the range parsed from
    /// fqj(), so the third Defined item gives llk(3). Setting it false writes 0.
    /// </summary>
    public void UpdateDirtyState(bool value)
    {
        if (value == dirty)
            return;

        int index = -1;
        if (value)
        {
            int counter = 0;
            if (!fnc().atfk())
            {
                foreach (BorderSettings item in fkv)
                {
                    if (item.fny() != NodeKind2.Defined)
                        continue;
                    ((PageCache)item).dirty = false;
                    if (item == this)
                        index = counter;
                    counter++;
                }
            }
            else
            {
                Cursor snapshot = CreateSnapshot();
                if (snapshot != null)
                {
                    foreach (BorderSettings item in snapshot.wiw())
                    {
                        if (item.fny() != NodeKind2.Defined)
                            continue;
                        ((PageCache)item).dirty = false;
                        if (item == this)
                            index = counter;
                        counter++;
                    }
                }
                else
                {
                    foreach (BorderSettings item in fkv)
                    {
                        if (item.fny() != NodeKind2.Defined || item.fpa() != null)
                            continue;
                        ((PageCache)item).dirty = false;
                        if (item == this)
                            index = counter;
                        counter++;
                    }
                }
            }
        }

        dirty = value;

        // The flags are already changed here. If this item was not among the walked items, or flk
        // is null, nothing is written to the range.
        if (value && index == -1)
            return;
        if (flk == null)
            return;

        byte[] formulaData = fqj();
        bool parsed = false;
        CellRange5 range = Encoder3.acth(fne(), formulaData, 0, 0, 0, out parsed);
        // On a failed parse, the method returns with the new flag values kept.
        if (!parsed)
            return;

        EvaluationContext2 context = fnf().ardu().xkk(range.afra, range.afrc, false);
        if (value)
        {
            context.llk(index + 1);
        }
        else
        {
            context.llk(0);
        }
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    /// <summary>
    /// Copies locked, dirty and the flk array reference directly, then passes the item and options
    /// to the base flw.
    /// </summary>
    internal void CopyStateFrom(PageCache item, CopyOptions options)
    {
        this.locked = item.locked;
        this.flk = item.flk;
        this.dirty = item.dirty;
        base.flw(item, options);
    }

    /// <summary>
    /// A null result sends the read, write and dirty-state methods to the filtered fkv walk.
    /// </summary>
    public Cursor CreateSnapshot()
    {
        return fpa();
    }
}

/*
 * A record holding a header tag and six long counters, which it reads from a BinaryReader and
 * writes to a BinaryWriter in one fixed order: header first, then capacity, hits, misses, created,
 * evictions and expiry. The two abji overloads mirror each other, so a field added to or moved in
 * one must be changed in the other, or values land in the wrong fields.
 */
#pragma warning disable
using System.IO;

internal partial class CacheEntryRecord : RecordBase
{
    internal ProfileTag GetHeader()
    {
        return Header2;
    }

    public long GetCapacity()
    {
        return Capacity;
    }

    public void SetCapacity(long value)
    {
        Capacity = value;
    }

    public long GetHits()
    {
        return Hits;
    }

    public void SetHits(long value)
    {
        Hits = value;
    }

    public long GetMisses()
    {
        return Misses;
    }

    public void SetMisses(long value)
    {
        Misses = value;
    }

    public long GetCreated()
    {
        return Created;
    }

    public void SetCreated(long value)
    {
        Created = value;
    }

    public long GetEvictions()
    {
        return Evictions;
    }

    public void SetEvictions(long value)
    {
        Evictions = value;
    }

    public long GetExpiry()
    {
        return Expiry;
    }

    public void SetExpiry(long value)
    {
        Expiry = value;
    }

    public CacheEntryRecord()
    {
        // Header2 is created here so both abji overloads can call GetHeader without a null check.
        Header2 = new ProfileTag();
    }

    protected override void abji(BinaryReader reader)
    {
        // The header is read before the counters because the writer overload emits it first.
        GetHeader().__n5feceb66ffc86f38d952786c(reader);
        SetCapacity(BinaryHelper.pvg(reader));
        SetHits(BinaryHelper.pvg(reader));
        SetMisses(BinaryHelper.pvg(reader));
        SetCreated(BinaryHelper.pvg(reader));
        SetEvictions(BinaryHelper.pvg(reader));
        SetExpiry(BinaryHelper.pvg(reader));
    }

    protected override void abji(BinaryWriter writer)
    {
        GetHeader().__n353767b239099863e13ca954(writer);
        // The counters are written in the same order the reader overload sets them.
        BinaryHelper.pvf(writer, GetCapacity());
        BinaryHelper.pvf(writer, GetHits());
        BinaryHelper.pvf(writer, GetMisses());
        BinaryHelper.pvf(writer, GetCreated());
        BinaryHelper.pvf(writer, GetEvictions());
        BinaryHelper.pvf(writer, GetExpiry());
    }
}

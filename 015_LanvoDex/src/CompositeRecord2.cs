/*
 * Reads a header, a body and a trailer from one reader in that order, and writes them back in the
 * same order. The trailer is set up from header values before its own read, so the header must be
 * read first. The constructor creates all three parts so that reading works on a new instance.
 */
using System.IO;

internal partial class CompositeRecord2 : RecordBase
{
    internal HeaderRecord Header
    {
        get
        {
            return rsy;
        }
        set
        {
            rsy = value;
        }
    }

    internal BodyRecord Body
    {
        get
        {
            return rsz;
        }
        set
        {
            rsz = value;
        }
    }

    internal TrailerRecord2 Trailer
    {
        get
        {
            return rta;
        }
        set
        {
            rta = value;
        }
    }

    protected override void ReadContent(BinaryReader reader)
    {
        rsy.__n5feceb66ffc86f38d952786c(reader);
        Body.__n5feceb66ffc86f38d952786c(reader);
        Trailer.mop(rsy.aiak().zat());
        // If moq returns anything other than a ShortValue, the as-cast yields null and the next
        // line throws NullReferenceException.
        ShortValue shortValue = Trailer.moq() as ShortValue;
        // The header value is cast to short, so it keeps only its low 16 bits.
        shortValue.__n5feceb66ffc86f38d952786c((short)rsy.aiak().zaw());
        Trailer.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        rsy.__nf747870ae666c39b589f5778(writer);
        Body.__nf747870ae666c39b589f5778(writer);
        Trailer.__nf747870ae666c39b589f5778(writer);
    }

    public CompositeRecord2()
    {
        rsy = new HeaderRecord();
        rsz = new BodyRecord();
        rta = new TrailerRecord2();
    }
}

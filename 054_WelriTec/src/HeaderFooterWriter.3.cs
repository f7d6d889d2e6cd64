/*
 * Writes header and footer stories, storing ᜟ() values in the int array from djb.ᜃ().gsv(). hgr
 * holds the current HeaderType; LayoutHeaders moves it forward one slot per kind, SetHeaderKind
 * forbids moving back, and AdvanceHeader finishes a block and jumps to the next six-slot block.
 * ᜃ() allocates the array and resets this state.
 */
using System;
using WelriTec.Collections;
using WelriTec.Core;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

[CLSCompliant(false)]
internal partial class HeaderFooterWriter : ChunkWriterBase
{
    #region Constructors (1) 

    internal HeaderFooterWriter(WriterContext doc)
        : base(doc)
    {
        this.djo = WordSubdocument.HeaderFooter;
    }

    #endregion Constructors 

    #region Properties (1) 

    internal HeaderType HeaderKind()
    {
        return hgr;
    }

    internal void SetHeaderKind(HeaderType value)
    {
        // Kinds only move forward; the exception message is formatted with the current hgr.
        if (value < hgr)
            throw new ArgumentOutOfRangeException(string.Format(ColumnCollection.b("\uc2c3\ucb3b\uddb6\uf7b0\uc1bb\uc5ac\ud3ca\ud5a9\ucda2\uc9a1\ud2af\ud8a2\uc7a3\ucba2\ub599\ud198\ud09d\ud394\ucd92\uc8b3\ucd84\ufdad\uf795\ud19b\ud097\ufa9c\ub893\udc8a\ud784\ucb8a\uc995\ud288\ud68c\ud582\udd8c\ud0b0\ufba5\ud2a5\ud8af\u929d\uc5bc\uc3aa\uf9a2\uce95\uf9af\udc92\uf18b\ud693\ud0ab\ud399\ud89b\udf84\uef99\uffb3\uf356\ueb4d\u8859\ucd4c\uf252\uc563\u9c56\ube43\u8d50\ufd55\ub74b\ud56b\udf44\ufb6c\uc53d\ub942\ud33a\uc330\ub927\udb2a\uf52a\u8b2b\ub30d\uaaa9\ud30e\u9b78\ub170\ue577\uad69\uf662\u965a\u3364\u284d\u416e\u5361\u2e43\u6842\u4a2b\u537c\u3954\u101a\u1331", 6), hgr));
        LayoutHeaders(value);
    }

    #endregion Properties 

    #region Methods (8) 

    public override void ᜇ()
    {
        LayoutHeaders(HeaderType.AllPages);
        base.ᜂ('\r');
        int index = ᜟ();
        djb.ᜃ().gsv()[ᜂ] = index + 3;
    }

    internal void AdvanceHeader()
    {
        SetHeaderKind(HeaderType.AllPages);
        hgs++;
        // Blocks of six start at (hgs+1)*6+1: hgs 1 gives slot 13, hgs 2 gives 19, and the 7 set
        // by ResetHeaderOffsets matches hgs 0.
        ᜂ = (hgs + 1) * 6 + 1;
        hgr = HeaderType.EvenHeader;
    }

    protected void LayoutHeaders(HeaderType type)
    {
        while (hgr != type)
        {
            int last = ᜟ();
            // A carriage return is written only if the ᜟ() value changed since the previous slot,
            // so a kind with nothing written adds no '\r' and its slot repeats the previous value.
            if (last != djb.ᜃ().gsv()[ᜂ - 1])
                base.ᜂ('\r');
            hgr++;
            int position = ᜟ();
            djb.ᜃ().gsv()[ᜂ] = position;
            ᜂ++;
        }
    }

    protected override void ᜀ(int length)
    {
        PositionCursor f = djb.ᜀ();
        f.ᜠ(f.ណ() + length);
    }

    protected override void ᜃ()
    {
        base.ᜃ();
        int length = djb.ᜄ().ᜂ();
        // Example: if ᜂ() returns 2, the array gets 7 + 12 + 1 = 20 entries.
        djb.ᜃ().ᜀ(new int[7 + length * 6 + 1]);
        ResetHeaderOffsets();
        hgr = HeaderType.EvenHeader;
        dji = 4050;
        djj = 4500;
        djk = 5000;
    }

    private void ResetHeaderOffsets()
    {
        for (int index = 0; index < 6; index++)
            djb.ᜃ().gsv()[index] = 0;
        ᜂ = 7;
    }

    #endregion 
}

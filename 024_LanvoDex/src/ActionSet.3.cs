/*
 * Reads and writes a fixed record made of a 16-bit marker followed by six ActionItem sub-records
 * in a fixed order. Read and Write mirror each other, so the order of the six calls must stay the
 * same in both.
 */
using System;
using System.IO;

/************************ ActionSet.cs ************************/

internal partial class ActionSet : RecordBase2
{
    [System.Runtime.CompilerServices.SpecialName] internal ActionItem Header()
    {
        return header;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Header(ActionItem A_0)
    {
        header = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] internal ActionItem Body()
    {
        return body;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Body(ActionItem A_0)
    {
        body = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] internal ActionItem Index()
    {
        return index;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Index(ActionItem A_0)
    {
        index = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] internal ActionItem Table()
    {
        return table;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Table(ActionItem A_0)
    {
        table = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] internal ActionItem Entries()
    {
        return entries;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Entries(ActionItem A_0)
    {
        entries = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName] internal ActionItem Footer()
    {
        return footer;
    }

    [System.Runtime.CompilerServices.SpecialName] internal void Footer(ActionItem A_0)
    {
        footer = A_0;
    }

    protected override void Read(BinaryReader A_0)
    {
        int messageKey = 5;
        // If the leading 16-bit value is not 24, reading stops before any sub-record is touched.
        if (BinaryHelper.ReadInt16(A_0) != 24) throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        // Each sub-record loads into the instance the constructor made, so none of the six may be
        // set to null before Read or Write.
        Header().Load(A_0);
        Body().Load(A_0);
        Index().Load(A_0);
        Table().Load(A_0);
        Entries().Load(A_0);
        Footer().Load(A_0);
    }

    protected override void Write(BinaryWriter A_0)
    {
        BinaryHelper.WriteInt16(A_0, (short) 24);
        Header().Save(A_0);
        Body().Save(A_0);
        Index().Save(A_0);
        Table().Save(A_0);
        Entries().Save(A_0);
        Footer().Save(A_0);
    }

    /// <summary>
    /// Creates all six items so Read has targets to load into and Write never meets a null.
    /// </summary>
    public ActionSet()
    {
        header = new ActionItem();
        body = new ActionItem();
        index = new ActionItem();
        table = new ActionItem();
        entries = new ActionItem();
        footer = new ActionItem();
    }
}

/*
 * Writes an embedded TrueType font subset for a part. WriteTo turns the integer values listed by
 * the base class's adue() into an identity table. It hands that table to TrueTypeSubsetter along
 * with adud() and the flag stored at construction. Building a Hashtable is not supported.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

sealed class HashtableWriter : PartInfo
{
    private readonly bool writeFlag;

    public HashtableWriter(PartUri uri, bool flag)
        : base(uri)
    {
        // aduf() runs before the flag is stored, so it cannot depend on writeFlag.
        aduf();
        writeFlag = flag;
    }

    public override bool IsEmpty()
    {
        return false;
    }

    public override void WriteTo(Stream stream)
    {
        RuleContainer table = new RuleContainer();
        for (int i = 0; i < adue().alvc(); i++)
        {
            int num = (int)adue().alvj(i);
            // Each value maps to itself: a value of 65 becomes the entry 65→65.
            table.alvf(num, num);
        }
        new TrueTypeSubsetter().WriteEmbeddedFont(adud(), table, stream, writeFlag);
    }

    public override Hashtable BuildTable()
    {
        // Always throws, so this part produces output only through WriteTo.
        throw new InvalidOperationException(PdfNamedAction.b("摠敢畤慦汮崠湡㌢琤畦∰佲䴴戶स⡺眼爾缂硄ㅆ挈", 1));
    }

    protected override int TransformIndex(int index)
    {
        return index;
    }
}

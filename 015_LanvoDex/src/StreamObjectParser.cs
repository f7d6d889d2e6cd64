/*
 * Registers an ArrayRule and a DictionaryRule with the base parser and keeps what they report. The
 * ᜀ(object) callback passes array results to the ContentStream4 and stores dictionary results as
 * data, and Reset swaps in a fresh ContentStream4 and clears data so results do not carry between
 * runs.
 */
using System.Drawing.Text;
using LanvoDex.Collections;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing;
using System.Data.SqlTypes;

internal class StreamObjectParser : FontWriterBase
{
private byte[] data;

public virtual byte[] GetData()
{
return this.data ;
}

public virtual void SetData(byte[] A_0)
{
this.data = A_0 ;
}

private ContentStream4 content;

public virtual ContentStream4 GetContent()
{
return this.content ;
}

public virtual void SetContent(ContentStream4 A_0)
{
this.content = A_0 ;
}

public StreamObjectParser(DocumentContext2 A_0) : base(A_0, null)
{
base.ᜀ(new ActionItem[] {new ArrayRule(A_0, this, true, true), new DictionaryRule(A_0, this)});
this.ghh = new byte[][]{};
this.ghg = new byte[][]{};
}

public void Parse()
{
int num1, num2;
byte[] bytes;
// The ᜀ override below always returns true with num1 = 0, so base.ᜁ always starts at position 0;
// num2 is not used.
if (this.ᜀ(0x0, out bytes, out num1))
{
base.ᜁ(num1, out num2);
}
}

protected override bool ᜀ(int A_0, out byte[] A_1, out int A_2)
{
A_2 = A_0;
A_1 = new byte[0];
return true;
}

protected override byte[] ReadLiteral(int A_0, out int A_1)
{
A_1 = -1;
// Example: with a 10-byte ghj only A_0 = 9 matches, returning an empty closing sequence that ends
// at the last byte.
if (A_0 == this.ghj.Length - 1)
{
A_1 = A_0;
return new byte[0];
}
return null;
}

public override void Reset()
{
this.SetContent(new ContentStream4());
this.SetData(null);
base.Reset();
}

protected override void ConsumeByte(int A_0)
{
base.ConsumeByte(A_0);
}

public override void ᜀ(object A_0)
{
DictionaryRule dictionaryRule;
ArrayRule arrayRule;
if ((arrayRule = A_0 as ArrayRule) != null)
{
this.GetContent().ᜀ(arrayRule.ᜀ());
}
if ((dictionaryRule = A_0 as DictionaryRule) != null)
{
this.SetData(dictionaryRule.ᜀ());
}
base.ᜀ(A_0);
}
}

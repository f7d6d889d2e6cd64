/*
 * Collects a literal's bytes while counting nested parentheses, and ends it only where the closing
 * byte sequence occurs at depth zero. ConsumeByte tracks the depth and buffers each byte, Finish
 * turns the buffer into GetText's result, and Reset clears text, depth and buffer for reuse.
 */
using System.Text;

internal class LiteralStringParser : ActionItem
{
private string text;

private System.Text.StringBuilder buffer;

private int depth;

public virtual string GetText()
{
return this.text ;
}

public virtual void SetText(string A_0)
{
this.text = A_0 ;
}

public LiteralStringParser(ActionItem A_0, byte[] A_1) : base(A_0, A_1)
{
base.ᜁ(true);
this.ghh = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("富传怸怢怸傢偄怼東戸燰瀢礬怼瀢攰眬帰刨挢昮傢攰怼傢藰攢搢", 13))};
this.ghg = new byte[][]{};
this.buffer = new System.Text.StringBuilder();
}

public override void Reset()
{
this.text = null;
this.depth = 0;
this.buffer = new System.Text.StringBuilder();
base.Reset();
}

protected override byte[] ReadLiteral(int A_0, out int A_1)
{
byte[] closingBytes;
A_1 = -1;
// Decoded afresh on every call, with a different second argument than the sequence stored in ghh.
closingBytes = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("富传怸怢怸傢偄怼東戸燰瀢礬怼瀢攰眬帰刨挢昮傢攰怼傢藰攢搢", 11));
// Example: after one '(' depth is 1, so a closing match is ignored until a ')' brings depth back
// to 0; an unmatched ')' leaves depth at -1 and blocks the match too.
if (ByteMatcher.ᜀ(this.ghj, A_0, closingBytes) && this.depth == 0x0)
{
A_1 = A_0;
return closingBytes;
}
return null;
}

protected override void ConsumeByte(int A_0)
{
if (this.ghj[A_0] == 0x28)
{
this.depth = this.depth + 0x1;
}
else if (this.ghj[A_0] == 0x29)
{
this.depth = this.depth - 0x1;
}
// Non-ASCII bytes decode to '?' here, so text is not byte-exact for them.
this.buffer.Append(System.Text.Encoding.ASCII.GetString(new byte[] { this.ghj[A_0] }));
base.ConsumeByte(A_0);
}

protected override void Finish()
{
this.text = this.buffer.ToString();
base.Finish();
}
}

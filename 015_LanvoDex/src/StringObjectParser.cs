/*
 * Registers one StringTokenRule with the base parser, supplying one byte sequence in ghh and three
 * in ghg. Each string the rule reports becomes a ParsedObject tagged ObjectTypeEnum.String and is
 * handed to GetResult().ᜀ(), and Reset installs a fresh ParsedObjectHolder so objects from earlier
 * runs are dropped. The FontWriterBase argument is passed on to the base constructor.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Collections;
using System.Data.SqlTypes;

internal class StringObjectParser : FontWriterBase
{
private ParsedObjectHolder result;

public virtual ParsedObjectHolder GetResult()
{
return this.result ;
}

public virtual void SetResult(ParsedObjectHolder A_0)
{
this.result = A_0 ;
}

public StringObjectParser(DocumentContext2 A_0, FontWriterBase A_1) : base(A_0, A_1)
{
this.ghh = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("蜷魃魷鮏ꡏ꩏ꡏ\ua98b\ua98f꡽魃ꡏꡏꄔꛖ\ua98b魀Ɒ魀\ua98f꡽꩏ꡏ靏鱏魃ꡋꡏ虎魍\ua98f鱏魃\ua98fꥎ\ua98b\ua98b\ua98f꥞ꥎ\ua98f꥞ꥎ魀魃꡽鱏\ua98b\ua98f", 12))};
this.ghg = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("負蜴蔴虞", 12)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 12))};
this.ᜀ(new ActionItem[] {new StringTokenRule(A_0, this)});
}

public override void Reset()
{
this.SetResult(new ParsedObjectHolder());
base.Reset();
}

protected override void ConsumeByte(int A_0)
{
base.ConsumeByte(A_0);
}

public override void ᜀ(object A_0)
{
StringTokenRule stringToken;
ParsedObject parsedObject;
if ((stringToken = A_0 as StringTokenRule) != null)
{
parsedObject = new ParsedObject();
parsedObject.ᜀ((object)stringToken.ᜀ());
parsedObject.ᜀ(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
this.GetResult().ᜀ().ᜀ(parsedObject);
}
base.ᜀ(A_0);
}
}

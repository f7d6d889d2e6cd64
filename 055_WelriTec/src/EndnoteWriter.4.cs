/*
 * Writes the endnote subdocument, passing the file context's ᝋ value onward at the end. A break
 * adds a second call at that value plus 3 and a carriage return.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class EndnoteWriter : SubdocumentWriter
{
	internal EndnoteWriter(sprỷ context)
		: base(context)
	{
		eww = WordSubdocument.Endnote;
	}

	public override void WriteEnd()
	{
		ewj.ᜃ().jsa().ᜈ(ewj.ᜀ().ᝋ());
	}

	public override void WriteEndWithBreak()
	{
		ewj.ᜃ().jsa().ᜈ(ewj.ᜀ().ᝋ());
		ewj.ᜃ().jsa().ᜈ(ewj.ᜀ().ᝋ() + 3);
		ᜂ('\r');
	}

	protected override void Advance(int offset)
	{
		FileContext obj = ewj.ᜀ();
		obj.ᜅ(obj.ᝋ() + offset);
	}
}

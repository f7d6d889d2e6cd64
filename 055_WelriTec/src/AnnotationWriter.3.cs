/*
 * Writes the annotation subdocument. Its end methods pass the file context's kdf value onward, and
 * Advance raises that value by the given offset.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class AnnotationWriter : SubdocumentWriter
{
	internal AnnotationWriter(sprỷ context)
		: base(context)
	{
		eww = WordSubdocument.Annotation;
	}

	public override void WriteEndWithBreak()
	{
		ewj.ᜃ().ᜉ().ᜈ(ewj.ᜀ().kdf());
		ewj.ᜃ().ᜉ().ᜈ(ewj.ᜀ().kdf() + 3);
		ᜂ('\r');
	}

	public override void WriteEnd()
	{
		ewj.ᜃ().ᜉ().ᜈ(ewj.ᜀ().kdf());
		((IEscherContext)this).ᜀ(WordChunkType.Annotation);
	}

	protected override void Advance(int offset)
	{
		FileContext obj = ewj.ᜀ();
		obj.ᜁ(obj.kdf() + offset);
	}
}

/*
 * Writes the text box subdocument. WriteBody emits two carriage returns and a first shape, and
 * FinishBody and each paragraph end add another shape. WriteShape numbers shapes with kgf, raising
 * it by one per call. It passes kge, then sets kge to the file context's current kdg.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal partial class TextBoxWriter : SubdocumentWriter
{
	internal TextBoxWriter(sprỷ context)
		: base(context)
	{
		eww = WordSubdocument.TextBox;
	}

	public override void WriteBody()
	{
		for (int i = 0; i < 2; i++)
		{
			base.ᜂ('\r');
		}
		WriteShape(true, 0);
	}

	public override void FinishBody()
	{
		base.FinishBody();
		WriteShape(false, 0);
	}

	internal void WriteParagraphEnd(int textBoxIndex)
	{
		base.ᜀ(WordChunkType.ParagraphEnd);
		WriteShape(false, textBoxIndex);
	}

	protected override void Advance(int offset)
	{
		FileContext obj = ewj.ᜀ();
		obj.kdh(obj.kdg() + offset);
	}

	protected virtual void WriteShape(bool isFirst, int textBoxIndex)
	{
		ShapeContainer val = new ShapeContainer();
		sprῈ val2 = new sprῈ();
		val.ᜀ(1);
		if (isFirst)
		{
			val2.ᜁ(-1);
			val2.ᜀ(0);
			val.ᜁ(0);
		}
		else
		{
			val2.ᜁ((short)kgf);
			val2.ᜀ(16);
			val.ᜁ(textBoxIndex);
			val.ᜀ(uint.MaxValue);
		}
		ewj.ᜃ().ᜐ().ᜀ(WordSubdocument.Main, val, val2, kge);
		kge = ewj.ᜀ().kdg();
		kgf++;
	}
}

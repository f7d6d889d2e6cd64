/*
 * Text box writer for header text boxes. It reuses the TextBoxWriter flow but advances the file
 * context's kdi value and registers each shape under the HeaderFooter subdocument.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderTextBoxWriter : TextBoxWriter
{
	internal HeaderTextBoxWriter(sprỷ context)
		: base(context)
	{
		eww = WordSubdocument.HeaderTextBox;
	}

	internal void WriteHeaderParagraphEnd(int textBoxIndex)
	{
		// Writes two paragraph-end chunks, where TextBoxWriter.WriteParagraphEnd writes one, then
		// the shape for textBoxIndex.
		base.ᜀ(WordChunkType.ParagraphEnd);
		base.ᜀ(WordChunkType.ParagraphEnd);
		WriteShape(false, textBoxIndex);
	}

	protected override void Advance(int offset)
	{
		FileContext obj = ewj.ᜀ();
		obj.kdj(obj.kdi() + offset);
	}

	protected override void WriteShape(bool isFirst, int textBoxIndex)
	{
		ShapeContainer val = new ShapeContainer();
		sprῈ val2 = new sprῈ();
		val.ᜀ(1);
		if (isFirst)
		{
			val2.ᜁ(-1);
			val2.ᜀ(0);
		}
		else
		{
			val2.ᜁ((short)kgf);
			val2.ᜀ(16);
			val.ᜁ(textBoxIndex);
			val.ᜀ(uint.MaxValue);
		}
		ewj.ᜃ().ᜐ().ᜀ(WordSubdocument.HeaderFooter, val, val2, kge);
		kge = ewj.ᜀ().kdi();
		kgf++;
	}
}

/*
 * Writes one PostScript object that a reader parsed from a segmented byte buffer. Integers and
 * reals go to acro.amfi as doubles, and a name goes to acrv() when it is not null, or to another
 * member when it is. When acrv() is an IPostScriptWriter and its __nef check returns false, the
 * object's raw bytes are also copied out.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PostScriptObjectWriter : PostScriptWriterBase
{
	protected override void WriteObject(PostScriptObject A_0)
	{
		PostScriptObjectReader spr = (PostScriptObjectReader)A_0;
		IPostScriptWriter obj = this.acrv() as IPostScriptWriter;
		int num = spr.tsr();
		if (obj != null)
		{
			obj.__n4e07408562bedb8b60ce05c1(false);
		}
		switch (spr.tsu())
		{
		case PSObjectTypeEnum.Int:
			this.acro.amfi((double)spr.tsv());
			break;
		case PSObjectTypeEnum.Real:
			this.acro.amfi(spr.tsw());
			break;
		case PSObjectTypeEnum.Name:
		{
			string text = spr.tsx();
			if (text != null)
			{
				this.acrv().__n3fdba35f04dc8c462986c992(text);
			}
			else
			{
				this.__n2c624232cdd221771294dfbb(text);
			}
			break;
		}
		}
		int end = spr.tsr();
		if (obj != null && !obj.__nef2d127de37b942baad06145())
		{
			// Copies every buffer byte from the reader's position before dispatch up to its
			// position after dispatch into the writer's stream.
			for (int i = num; i < end; i++)
			{
				obj.__n4e07408562bedb8b60ce05c1().WriteByte(spr.tst().ahxq(i));
			}
		}
	}

	protected override PostScriptObject CreateObject(SegmentedByteBuffer A_0)
	{
		return new PostScriptObjectReader(A_0);
	}
}

/*
 * Wraps one of four payload records chosen by Type and hands Read and Write to it. Type must be
 * set first, because with no payload both methods do nothing.
 */
using System;
using System.IO;

internal class BlipRecord2 : Record
{
	private ushort type;
	private Record content;

	internal UInt16 Type
	{
		get
		{
			return this.type;
		}
		set
		{
			type = value;
			this.content = null;
			// Each assignment replaces the payload with a fresh one, and values other than 1 to 4
			// leave it null.
			switch(type)
			{
				case 1:
					this.content = new BlipPayloadOne();
					break;
				case 2:
					this.content = new BlipPayloadTwo();
					break;
				case 3:
					this.content = new BlipPayloadThree();
					break;
				case 4:
					this.content = new BlipPayloadFour();
					break;
				default:
					break;
			}
		}
	}

	internal Record Content
	{
		get { return content; }
	}

	protected override void Read(BinaryReader rdr)
	{
		if (Content != null)
		{
			Content.ReadBytes(rdr);
		}
	}

	protected override void Write(BinaryWriter wtr)
	{
		if (Content != null)
		{
			Content.WriteBytes(wtr);
		}
	}
}

/*
 * Holds a type code that picks which of four body records is read and written; for codes outside 1
 * to 4 there is no body, so nothing is read or written for them.
 */
using System;
using System.IO;

internal class TypedEntry : RecordBase
{
	internal ushort TypeCode
	{
		get
		{
			return this.typeCode;
		}
		set
		{
			// Any assignment, even of the current code, drops the old body and creates a new one,
			// so TypeCode must be set before ReadBody.
			this.typeCode = value;
			this.body = null;
			switch (this.typeCode)
			{
			case 1:
				this.body = new TypeOneBody();
				return;
			case 2:
				this.body = new TypeTwoBody();
				return;
			case 3:
				this.body = new TypeThreeBody();
				return;
			case 4:
				this.body = new TypeFourBody();
				return;
			default:
				return;
			}
		}
	}

	internal RecordBase Body
	{
		get
		{
			return this.body;
		}
	}

	protected override void ReadBody(BinaryReader reader)
	{
		if (this.Body != null)
		{
			this.Body.__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		if (this.Body != null)
		{
			this.Body.__n06de973bb45531d52cdbd483(writer);
		}
	}

	private ushort typeCode;

	private RecordBase body;
}

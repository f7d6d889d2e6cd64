/*
 * Reads and writes a record made of an element header, an optional ASCII name and a trailer,
 * always in that order.
 */
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

internal partial class LabeledRecord : RecordBase
{
	internal ElementHeader Head
	{
		get
		{
			return moi;
		}
		set
		{
			moi = value;
		}
	}

	internal string Name
	{
		get
		{
			return moj;
		}
		set
		{
			moj = value;
		}
	}

	internal TrailerRecord2 Trailer
	{
		get
		{
			return mok;
		}
		set
		{
			mok = value;
		}
	}

	/// <summary>
	/// The header must be read first because its content type decides whether a name follows. When
	/// there is no name, Name keeps its prior value.
	/// </summary>
	protected override void Read(BinaryReader a)
	{
		var val = 0;
		Head.__n5feceb66ffc86f38d952786c(a);
		if (Head.pdy().hmh() == ContentType.String)
		{
			val = BinaryHelper.hnh(a);
			Name = Encoding.ASCII.GetString(a.ReadBytes(val));
		}

		Trailer.__n5feceb66ffc86f38d952786c(a);
	}

	protected override void Write(BinaryWriter a)
	{
		var write = new byte[0];
		Head.__n353767b239099863e13ca954(a);
		if (Head.pdy().hmh() == ContentType.String)
		{
			write = Encoding.ASCII.GetBytes(Name);
			// The byte count is written as a short before the bytes, matching the length that Read
			// takes first.
			BinaryHelper.hnh(a, (short)write.Length);
			a.Write(write);
		}

		Trailer.__n353767b239099863e13ca954(a);
	}

	public LabeledRecord()
	{
		moi = new ElementHeader();
		moj = "";
		mok = new TrailerRecord2();
	}
}

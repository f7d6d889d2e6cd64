/// <summary>
/// Stores one binary record as a header, a number and four BorderLine parts, each exposed through a
/// paired getter and setter. Read always builds fresh instances and loads them in a fixed order:
/// the header, the number read with BinaryHelper.ReadNumber, then the first to fourth parts. Write
/// saves them in that same order, so the two stay symmetric and a written record reads back field
/// for field. Write calls Save on the header and every part, so all five must already be assigned,
/// either by Read or through the setters, before it runs.
/// </summary>
internal class ObjectRecord : RecordBase
{
	private RecordHeader header;

	private int count;

	private BorderLine firstPart;

	private BorderLine secondPart;

	private BorderLine thirdPart;

	private BorderLine fourthPart;

	internal RecordHeader Header()
	{
		return header;
	}

	internal void Header(RecordHeader value)
	{
		header = value;
	}

	internal int Count()
	{
		return count;
	}

	internal void Count(int value)
	{
		count = value;
	}

	internal BorderLine FirstPart()
	{
		return firstPart;
	}

	internal void FirstPart(BorderLine value)
	{
		firstPart = value;
	}

	internal BorderLine SecondPart()
	{
		return secondPart;
	}

	internal void SecondPart(BorderLine value)
	{
		secondPart = value;
	}

	internal BorderLine ThirdPart()
	{
		return thirdPart;
	}

	internal void ThirdPart(BorderLine value)
	{
		thirdPart = value;
	}

	internal BorderLine FourthPart()
	{
		return fourthPart;
	}

	internal void FourthPart(BorderLine value)
	{
		fourthPart = value;
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		Header(new RecordHeader());
		Header().Load(reader);
		Count(BinaryHelper.ReadNumber(reader));
		FirstPart(new BorderLine());
		FirstPart().Load(reader);
		SecondPart(new BorderLine());
		SecondPart().Load(reader);
		ThirdPart(new BorderLine());
		ThirdPart().Load(reader);
		FourthPart(new BorderLine());
		FourthPart().Load(reader);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		Header().Save(writer);
		BinaryHelper.WriteNumber(writer, Count());
		FirstPart().Save(writer);
		SecondPart().Save(writer);
		ThirdPart().Save(writer);
		FourthPart().Save(writer);
	}
}

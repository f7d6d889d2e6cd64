/// <summary>
/// TitledItem holding nine strings behind plain get/set properties with no validation. Value6 and
/// Value7 start from the result of BookmarkStart.b with argument 10, and the other seven start as
/// null until a caller assigns them.
/// </summary>
internal class TextAttributesItem : TitledItem
{
	private string value1;

	private string value2;

	private string value3;

	private string value4;

	private string value5;

	private string value6 = WelriTec.BookmarkStart.b("", 10);

	private string value7 = WelriTec.BookmarkStart.b("", 10);

	private string value8;

	private string value9;

	internal string Value1
	{
		get { return value1; }
		set { value1 = value; }
	}

	internal string Value2
	{
		get { return value2; }
		set { value2 = value; }
	}

	internal string Value3
	{
		get { return value3; }
		set { value3 = value; }
	}

	internal string Value4
	{
		get { return value4; }
		set { value4 = value; }
	}

	internal string Value5
	{
		get { return value5; }
		set { value5 = value; }
	}

	internal string Value6
	{
		get { return value6; }
		set { value6 = value; }
	}

	internal string Value7
	{
		get { return value7; }
		set { value7 = value; }
	}

	internal string Value8
	{
		get { return value8; }
		set { value8 = value; }
	}

	internal string Value9
	{
		get { return value9; }
		set { value9 = value; }
	}
}

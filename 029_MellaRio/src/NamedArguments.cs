using System.Reflection;

[DefaultMember("Item")]
internal class NamedArguments : INamedCollection
{
	internal string[] NameArray;

	internal object[] Values;

	private int position = -1;

	internal NamedArguments(string name, object[] values)
	{
		Values = values;
		string[] array = (NameArray = new string[1]);
		array[0] = name;
	}

	public string[] __n5feceb66ffc86f38d952786c()
	{
		return NameArray;
	}

	public int Count()
	{
		return Values.Length;
	}

	public void Reset()
	{
		position = -1;
	}

	public object __n5feceb66ffc86f38d952786c(int index)
	{
		return Values[position];
	}

	public object __n5feceb66ffc86f38d952786c(string name)
	{
		return Values[position];
	}

	public bool __n4e07408562bedb8b60ce05c1()
	{
		position++;
		return position < Values.Length;
	}
}

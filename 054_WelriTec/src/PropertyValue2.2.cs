/*
 * Holds a string under a key, with the node's weight set to the string's encoded length so that
 * Read can use the weight as the length to read.
 */
using System.IO;

internal class PropertyValue2 : WeightedNode {
	private string value;
	/// <summary>
	/// Value stays null until Read fills it using this weight.
	/// </summary>
	internal PropertyValue2(int key, int weight)
		: base(key, weight)
	{
	}
	internal PropertyValue2(int key, string value)
		: base(key, StringCodec.GetEncodedLength(value))
	{
		this.value = value;
	}
	internal override void Read(BinaryReader reader)
	{
		value = StringCodec.ReadString(reader, Weight());
	}
	internal override void Write(BinaryWriter writer)
	{
		StringCodec.WriteString(value, writer);
	}
	internal string Value
	{
		get
		{
			return value;
		}
	}
}

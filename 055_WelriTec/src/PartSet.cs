/// <summary>
/// Holds a set of four field stores.
/// </summary>
internal class PartSet
{
	internal FieldStore FirstPart = new FieldStore();

	internal FieldStore SecondPart = new FieldStore();

	internal FieldStore ThirdPart = new FieldStore();

	internal FieldStore FourthPart = new FieldStore();
}

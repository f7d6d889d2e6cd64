/// <summary>
/// Maps one name string to another through Transform.
/// </summary>
internal interface INameTransformer
{
	string Transform(string name);
}

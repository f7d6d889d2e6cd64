/// <summary>
/// Returns a new IdentityOperation as its converter. The class declares no fields of its own.
/// </summary>
internal class IdentityOperation : AnnotationBase, IConverter
{
	public override IConverter __n4e07408562bedb8b60ce05c1()
	{
		return new IdentityOperation();
	}
}

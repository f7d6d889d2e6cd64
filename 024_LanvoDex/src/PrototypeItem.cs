/// <summary>
/// A minimal copyable item whose CreateNew returns a fresh PrototypeItem.
/// </summary>
internal class PrototypeItem : CopyableBase, ICopyable
{
	public override ICopyable CreateNew()
	{
		return new PrototypeItem();
	}
}

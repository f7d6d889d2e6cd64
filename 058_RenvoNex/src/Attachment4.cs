/// <summary>
/// Holds one ContentLineCollection, either a new empty one or the one passed in, and returns it
/// from its only method.
/// </summary>
internal class Attachment4 : ICurrentItem
{
	private ContentLineCollection m_Address;

	[System.Runtime.CompilerServices.SpecialName]
	public ContentLineCollection __n5feceb66ffc86f38d952786c()
	{
		return m_Address;
	}

	public Attachment4()
	{
		m_Address = new ContentLineCollection();
	}

	internal Attachment4(ContentLineCollection A_0)
	{
		m_Address = A_0;
	}
}

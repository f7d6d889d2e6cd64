internal class ElementBase
{
	public ElementBase()
	{
	}
}

namespace WelriTec.Interface
{
	/// <summary>
	/// A section of a document.
	/// </summary>
	public interface ISection : ICompositeObject
	{
		Body Body { get; }
	}
}

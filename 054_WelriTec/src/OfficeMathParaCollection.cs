using System.Collections;
using WelriTec.Documents;

/// <summary>
/// Represents a collection of Paragraphs.
/// </summary>
internal class OfficeMathParaCollection : ArrayList
{

	/// <summary>
	/// Indexer of the collection.
	/// </summary>
	/// <param name="index">The index.</param>
	/// <value>The paragraph at the index.</value>
	public new Paragraph this[int index]
	{
		get
		{
			return (Paragraph)base[index];
		}
	}
}

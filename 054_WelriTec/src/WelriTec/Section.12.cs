/*
 * Nests a collection type in Section whose only constructor hands the base collection a null
 * document.
 */
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;

namespace WelriTec
{
	/// <summary>
	/// Represents a document section.
	/// </summary>
	public class Section : DocumentContainer , ISection , IDocumentEntity
	{
        internal class HeadFootCollection : DocumentObjectCollection
        {
            /// <summary>
            /// The cast to Document fixes which base constructor overload receives the null.
            /// </summary>
            internal HeadFootCollection()
                : base((Document)null)
            { }
        }
    }
}

/*
 * Writes footnote subdocument text through the spr776 base and tracks its length in Host.jnb().
 * The parameterless override records abnq() and abnq() plus 3 in Host.jnc().abaj(), then writes a
 * paragraph mark. ClearSeparators records only abnq(), and the int overload stores abnq() plus the
 * length through abnr.
 */
using System;
using System.Runtime;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Delegates;
using WelriTec.Utilities;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Core;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	/// <summary>
	/// The footnote class.
	/// </summary>
	[System.CLSCompliant(false)]
	internal class FootnoteText
		: spr776
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FootnoteText"/> class.
		/// </summary>
		/// <param name="writer">The writer.</param>
		internal FootnoteText(WordDocumentWriter writer) : base(writer)
		{
			Subdocument = WelriTec.Core.WordSubdocument.Footnote;
		}
		public override void __n5feceb66ffc86f38d952786c()
		{
			Host.jnc().abaj().__n2c624232cdd221771294dfbb(Host.jnb().abnq());
			// Both values are read before WriteCharacter('\r') is called, so the order of these
			// three calls matters.
			Host.jnc().abaj().__n2c624232cdd221771294dfbb(Host.jnb().abnq() + 3);
			WriteCharacter('\r');
		}
		public override void ClearSeparators()
		{
			Host.jnc().abaj().__n2c624232cdd221771294dfbb(Host.jnb().abnq());
		}
		protected override void __n5feceb66ffc86f38d952786c(int length)
		{
			ChunkHeader chunkHeader = Host.jnb();
			chunkHeader.abnr(chunkHeader.abnq() + length);
		}
	}
}

using System;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Utilities;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec;
using WelriTec.Core;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	/// <summary>
	/// The endnote class.
	/// </summary>
	[System.CLSCompliant(false)]
	internal class EndnoteText
		: spr776
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EndnoteText"/> class.
		/// </summary>
		/// <param name="writer">The writer.</param>
		internal EndnoteText(WordDocumentWriter writer) : base(writer)
		{
			Subdocument = WelriTec.Core.WordSubdocument.Endnote;
		}
		/// <summary>
		/// Finishes the processing current subdocument.
		/// </summary>
		public override void ClearSeparators()
		{
			Host.jnc().abak().__n2c624232cdd221771294dfbb(Host.jnb().abnx());
		}
		/// <summary>
		/// Finishes the processing current subdocument.
		/// </summary>
		public override void __n5feceb66ffc86f38d952786c()
		{
			Host.jnc().abak().__n2c624232cdd221771294dfbb(Host.jnb().abnx());
			Host.jnc().abak().__n2c624232cdd221771294dfbb(Host.jnb().abnx() + 3);
			WriteCharacter('\r');
		}
		protected override void __n5feceb66ffc86f38d952786c(int length)
		{
			ChunkHeader chunkHeader = Host.jnb();
			chunkHeader.abny(chunkHeader.abnx() + length);
		}
	}
}

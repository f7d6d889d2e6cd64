/*
 * Writes annotation subdocument text through the spr776 base and tracks its length in Host.jnb().
 * The parameterless override records two entries in Host.jnc().abai(), the current abnv() value
 * and that value plus 3, and then writes a paragraph mark. ClearSeparators records the current
 * value and then calls the int overload, which stores abnv() plus the given length through abnw.
 */
using System;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Delegates;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Core;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	/// <summary>
	/// The annotation class.
	/// </summary>
	[System.CLSCompliant(false)]
	internal class AnnotationText
		: spr776
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnotationText"/> class.
		/// </summary>
		/// <param name="writer">The writer.</param>
		internal AnnotationText(WordDocumentWriter writer) : base(writer)
		{
			Subdocument = WelriTec.Core.WordSubdocument.Annotation;
		}
		public override void __n5feceb66ffc86f38d952786c()
		{
			Host.jnc().abai().__n2c624232cdd221771294dfbb(Host.jnb().abnv());
			Host.jnc().abai().__n2c624232cdd221771294dfbb(Host.jnb().abnv() + 3);
			WriteCharacter('\r');
		}
		public override void ClearSeparators()
		{
			Host.jnc().abai().__n2c624232cdd221771294dfbb(Host.jnb().abnv());
			__n5feceb66ffc86f38d952786c(WelriTec.Core.WordChunkType.Annotation);
		}
		protected override void __n5feceb66ffc86f38d952786c(int length)
		{
			ChunkHeader chunkHeader = Host.jnb();
			// For example, with abnv() at 10 and a length of 4, the value 14 is stored.
			chunkHeader.abnw(chunkHeader.abnv() + length);
		}
	}
}

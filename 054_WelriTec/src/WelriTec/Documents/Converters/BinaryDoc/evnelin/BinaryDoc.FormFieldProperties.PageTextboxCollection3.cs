using System;
using WelriTec.Documents;
using WelriTec.Delegates;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Properties;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec;
using WelriTec.Core;
using WelriTec.Utilities;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	/// <summary>
	/// The header or footer class.
	/// </summary>
	[System.CLSCompliant(false)]
	internal partial class HeaderFooterText
		: spr776
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HeaderFooterText"/> class.
		/// </summary>
		/// <param name="writer">The writer.</param>
		internal HeaderFooterText(WordDocumentWriter writer) : base(writer)
		{
			Subdocument = WelriTec.Core.WordSubdocument.HeaderFooter;
		}
		/// <summary>
		/// Gets or sets the end mark of header\footer.
		/// </summary>
		/// <value>The end mark of header\footer.</value>
		[System.Runtime.CompilerServices.SpecialName]
		internal WelriTec.Core.HeaderType HeaderKind()
		{
			return abub;
		}
		/// <summary>
		/// Gets or sets the end mark of header\footer.
		/// </summary>
		/// <value>The end mark of header\footer.</value>
		[System.Runtime.CompilerServices.SpecialName]
		internal void HeaderKind(WelriTec.Core.HeaderType value)
		{
			System.Int32 messageKey = 1;
			if (value < abub)
			{
				throw new System.ArgumentOutOfRangeException(String.Format(ColumnCollection.b("|b\x7f|pey F~vd{wq\x7f}\x7ff^daoz{x.", messageKey), abub));
			}
			EnsureHeader(value);
		}
		/// <summary>
		/// Finishes the processing current subdocument.
		/// </summary>
		public override void InitializeHeader()
		{
			EnsureHeader(WelriTec.Core.HeaderType.InvalidValue);
			WriteCharacter('\r');
			System.Int32 position = CurrentChunkPosition();
			Host.jnc().abat()[abuc] = position + 3;
		}
		/// <summary>
		/// Closes the headers and footers of the current section and starts the next section.
		/// </summary>
		internal void BeginSection()
		{
			HeaderKind(WelriTec.Core.HeaderType.InvalidValue);
			abud++;
			abuc = (abud + 1) * 6 + 1;
			abub = WelriTec.Core.HeaderType.EvenHeader;
		}
		/// <summary>
		/// Builds the collection of positions that are dividing pieces of text corresponding to
		/// header\footer into parts: even pages header, odd pages header, even pages footer,
		/// odd pages footer, first page header and first page footer.
		/// </summary>
		/// <param name="endMark">The end mark.</param>
		protected void EnsureHeader(WelriTec.Core.HeaderType endMark)
		{
			while (abub != endMark)
			{
				System.Int32 position = CurrentChunkPosition();
				if (position != Host.jnc().abat()[abuc - 1])
				{
					WriteCharacter('\r');
				}
				abub++;
				Host.jnc().abat()[abuc] = CurrentChunkPosition();
				abuc++;
			}
		}
		/// <summary>
		/// Advances the header text length by the specified count.
		/// </summary>
		protected override void AdvanceCounter(System.Int32 length)
		{
			ChunkHeader chunkHeader = Host.jnb();
			chunkHeader.abnt(chunkHeader.abns() + length);
		}
		/// <summary>
		/// Initializes this instace.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			System.Int32 sectionCount = Host.jnd().abwc();
			Host.jnc().aban(new System.Int32[7 + sectionCount * 6 + 1]);
			InitializeTextMarks();
			abub = WelriTec.Core.HeaderType.EvenHeader;
			NextShapeId = 4050;
			NextPictureId = 4500;
			NextObjectId = 5000;
		}
		/// <summary>
		/// Initializes the text marks: header, footer etc.
		/// </summary>
		private void InitializeTextMarks()
		{
			for (System.Int32 index = 0; index < 6; index++)
			{
				Host.jnc().abat()[index] = 0;
			}
			abuc = 7;
		}
	}
}

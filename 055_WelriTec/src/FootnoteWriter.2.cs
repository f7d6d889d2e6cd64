/*
 * Does the same work as the annotation writer, but for footnotes. Advance grows the footnote text
 * length, Reset records a start position from it, and Flush adds the closing pair of positions
 * before a carriage return.
 */
using WelriTec.Core;
using System;

	[global::System.CLSCompliant(false)]
	internal class FootnoteWriter : SubdocumentWriter
	{
		internal FootnoteWriter(DocumentWriter writer) : base(writer)
		{
			this.subdocument = WordSubdocument.Footnote;
		}

		public override void Flush()
		{
			this.Model.GetPlcTables().FootnotePositions().Add(this.Model.GetTextLengths().FootnoteLength());
			this.Model.GetPlcTables().FootnotePositions().Add(this.Model.GetTextLengths().FootnoteLength() + 3);
			base.WriteChar('\r');
		}

		/// <summary>
		/// Unlike the annotation writer, no chunk is written here; only the start position is
		/// added.
		/// </summary>
		public override void Reset()
		{
			this.Model.GetPlcTables().FootnotePositions().Add(this.Model.GetTextLengths().FootnoteLength());
		}

		protected override void Advance(int delta)
		{
			TextLengthTable lengths = this.Model.GetTextLengths();
			lengths.SetFootnoteLength(lengths.FootnoteLength() + delta);
		}
	}

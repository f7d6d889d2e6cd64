/*
 * Keeps the annotation position table in step with the running annotation text length. Advance
 * grows that length by each delta, and Reset and Flush read it to add position entries.
 */
using WelriTec.Core;
using System;

	[global::System.CLSCompliant(false)]
	internal class AnnotationWriter : SubdocumentWriter
	{
		internal AnnotationWriter(DocumentWriter writer) : base(writer)
		{
			this.subdocument = WordSubdocument.Annotation;
		}

		public override void Flush()
		{
			this.Model.GetPlcTables().AnnotationPositions().Add(this.Model.GetTextLengths().AnnotationLength());
			// The closing pair is the current length and that length plus 3. With length 120 this
			// adds 123 after the 120 above, before the carriage return is written.
			this.Model.GetPlcTables().AnnotationPositions().Add(this.Model.GetTextLengths().AnnotationLength() + 3);
			base.WriteChar('\r');
		}

		public override void Reset()
		{
			this.Model.GetPlcTables().AnnotationPositions().Add(this.Model.GetTextLengths().AnnotationLength());
			((ChunkWriter)this).WriteChunk(WordChunkType.Annotation);
		}

		protected override void Advance(int delta)
		{
			TextLengthTable lengths = this.Model.GetTextLengths();
			lengths.SetAnnotationLength(lengths.AnnotationLength() + delta);
		}
	}

using System;
using WelriTec.Core;

namespace WelriTec.Core
{
	/// <summary>
	/// This class represents the trailer header.
	/// </summary>
	[CLSCompliant(false)]
	internal class WordTrailerHeader : DocumentPartBase
	{
		public Subdocument GetSubdocument()
		{
			return (Subdocument)m_library;
		}

        /// <summary>
        /// Initialize a new class instance
        /// </summary>
        public WordTrailerHeader(PartContainer container)
			: base(container)
		{
            m_wordSubdocumentType = WordSubdocument.HeaderFooter;
		}

        public override void Initialize()
        {
            base.InitializePart();
            SeekSection(m_index);
        }
        
        /// <summary>
        /// Moves to the headers of the given section.
        /// </summary>
        public void SeekSection(int index)
        {
            // Sections are 1-based here while ParseTrailers takes a 0-based index, so section 1
            // parses trailer slot 0.
            GetSubdocument().ParseTrailers(index-1);
            // The even header is selected before the position is stored, so the stored position
            // and chunk point at the even header's text.
            SetHeaderType(HeaderType.EvenHeader);
            StorePosition();
            StoreChunkAndOffset();
        }

        public void SetHeaderType(HeaderType type)
        {
            m_type = type;
            PositionStream();
        }
        
        public override void SetHeaderType(int index)
        {
            SetHeaderType((HeaderType)index);
        }

		/// <summary>
		/// Finds the header part.
		/// </summary>
		public override HeaderContent FindHeaderPart()
		{
			int doc = GetDocumentIndex(GetSubdocument().GetSectionCount(), 1);
			if (m_doc.GetDocument().GetHeaders() == null)
				return null;

			return m_doc.GetDocument().GetHeaders().FindTrailer(m_wordSubdocumentType, doc);
		}

		/// <summary>
		/// Positions the stream at the offset of the current header.
		/// </summary>
		protected override void PositionStream()
		{
			// With no tables, the read is marked finished and the type is set invalid, and the
			// stream is left where it was.
			if (m_doc.GetDocument().GetTables() == null)
			{
				m_chunkType = WordChunkType.DocumentEnd;
				m_type = HeaderType.InvalidValue;
				return;
			}
			
			// This runs before the offset lookup so the offset comes from current data.
			ParseIfReformatted();

            m_chunkType = WordChunkType.Text;
            m_reader.GetStream().Position = GetSubdocument().GetOffset((int)m_type);
		}

        protected override void EnsureSubdocument()
        {
            // The subdocument is created once and reused by later calls.
            if (m_library == null)
                m_library = new Subdocument(m_doc.GetMainStream());
        }
	}
}

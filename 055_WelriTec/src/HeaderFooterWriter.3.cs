/*
 * Fills the header position table, in which each section owns six consecutive slots after a
 * leading block of seven. CapturePosition sizes and zeroes the table. StartHeaderSet moves to the
 * next section's block, and SetHeaderType steps the type forward one slot at a time, storing the
 * current position in each slot.
 */
using WelriTec;
using WelriTec.Core;
using System;

	[global::System.CLSCompliant(false)]
	internal class HeaderFooterWriter : SubdocumentWriter
	{
		private HeaderType m_headerType;

		private int m_sectionIndex;

		private int m_headerIndex;

		internal HeaderFooterWriter(DocumentWriter writer) : base(writer)
		{
			this.subdocument = WordSubdocument.HeaderFooter;
		}

		internal HeaderType HeaderType
		{
			get
			{
				return this.m_headerType;
			}
			set
			{
				// Header types only move forward; asking for an earlier type throws rather than
				// stepping back.
				if (value < this.m_headerType)
				{
					throw new ArgumentOutOfRangeException(string.Format(BookmarkStart.b("", 4), this.m_headerType));
				}
				this.SetHeaderType(value);
			}
		}

		public override void WriteHeaderMark()
		{
			this.SetHeaderType(HeaderType.EndOfSection);
			base.WriteChar('\r');
			int position = this.GetPosition();
			this.Model.GetPlcTables().HeaderPositions()[this.m_headerIndex] = position + 3;
		}

		internal void StartHeaderSet()
		{
			this.HeaderType = HeaderType.EndOfSection;
			this.m_sectionIndex++;
			// On the first call the section index goes from 0 to 1, so this section's slots start
			// at index 13.
			this.m_headerIndex = (this.m_sectionIndex + 1) * 6 + 1;
			this.m_headerType = HeaderType.EvenHeader;
		}

		protected void SetHeaderType(HeaderType headerType)
		{
			while (this.m_headerType != headerType)
			{
				int position = this.GetPosition();
				// A carriage return is written only when the current part holds text, so an empty
				// part leaves equal positions in adjacent slots.
				if (position != this.Model.GetPlcTables().HeaderPositions()[this.m_headerIndex - 1])
				{
					base.WriteChar('\r');
				}
				this.m_headerType++;
				this.Model.GetPlcTables().HeaderPositions()[this.m_headerIndex] = this.GetPosition();
				this.m_headerIndex++;
			}
		}

		protected override void Advance(int delta)
		{
			TextLengthTable lengths = this.Model.GetTextLengths();
			lengths.SetHeaderLength(lengths.HeaderLength() + delta);
		}

		protected override void CapturePosition()
		{
			base.CapturePosition();
			int num = this.Model.GetSections().GetCount();
			// The table has seven leading slots, six per section and one more; with 2 sections it
			// has 20 entries.
			this.Model.GetPlcTables().SetHeaderPositions(new int[7 + num * 6 + 1]);
			this.ResetHeaderPositions();
			this.m_headerType = HeaderType.EvenHeader;
			this.nextShapeId = 4050;
			this.nextPictureId = 4500;
		}

		private void ResetHeaderPositions()
		{
			for (int num = 0; num < 6; num++)
			{
				this.Model.GetPlcTables().HeaderPositions()[num] = 0;
			}
			this.m_headerIndex = 7;
		}
	}

/*
 * Writes header and footer text while recording, in a shared position table, where the text for
 * each header type starts. Each section owns six slots after a seven-slot leading block.
 * SelectHeaderType steps forward through the types, closing each with a paragraph mark when text
 * was written and storing the position reached, while AdvanceIndex keeps the file context's header
 * length in step with every write. AdvanceHeaderType closes a section's remaining types and moves
 * on to the next section's slots.
 */
using System;

namespace WelriTec
{
	[CLSCompliant(false)]
	internal class HeaderFooterWriter : WelriTec.SubdocumentWriter
	{
		private WelriTec.Core.HeaderType currentHeaderType;
		private int sectionIndex;
		private int positionIndex;
		
		internal HeaderFooterWriter(WelriTec.WriterContext A_0)
			: base(A_0)
		{
			subdocumentType = WelriTec.Core.WordSubdocument.HeaderFooter;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal WelriTec.Core.HeaderType CurrentHeaderType()
		{
			return currentHeaderType;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetCurrentHeaderType(WelriTec.Core.HeaderType A_0)
		{
			int num = 0;
			// Header types may only move forward, so asking for a lower type than the current one
			// is rejected.
			if (A_0 < currentHeaderType)
			{
				throw new ArgumentOutOfRangeException(string.Format(WelriTec.Collections.ColumnCollection.b("", num), currentHeaderType));
			}
			SelectHeaderType(A_0);
		}
		
		public override void WriteHeaderEnd()
		{
			SelectHeaderType(WelriTec.Core.HeaderType.DifferentFirstEvenHeader);
			WriteChar('\r');
			int num = (context.GetTables().GetHeaderPositions()[positionIndex] = GetCurrentPosition() + 3);
		}
		
		internal void AdvanceHeaderType()
		{
			SetCurrentHeaderType(WelriTec.Core.HeaderType.DifferentFirstEvenHeader);
			sectionIndex++;
			// Slots are grouped six per section: section 1 starts at slot 13 and section 2 at slot
			// 19, while section 0 uses the initial slot 7.
			positionIndex = (sectionIndex + 1) * 6 + 1;
			currentHeaderType = WelriTec.Core.HeaderType.EvenHeader;
		}
		
		protected void SelectHeaderType(WelriTec.Core.HeaderType A_0)
		{
			while (currentHeaderType != A_0)
			{
				int position = GetCurrentPosition();
				// No paragraph mark is written when nothing was added since the previous slot was
				// recorded, so an empty header type takes no characters.
				if (position != context.GetTables().GetHeaderPositions()[positionIndex - 1])
				{
					WriteChar('\r');
				}
				currentHeaderType += 1;
				int num = (context.GetTables().GetHeaderPositions()[positionIndex] = GetCurrentPosition());
				positionIndex++;
			}
		}
		
		protected override void AdvanceIndex(int A_0)
		{
			WelriTec.FileContext fileContext = context.GetFileContext();
			fileContext.SetHeaderLength(fileContext.GetHeaderLength() + A_0);
		}
		
		protected override void InitializeHeaders()
		{
			base.InitializeHeaders();
			int num = context.GetSections().GetCount();
			// For example, two sections give 7 + 12 + 1 = 20 slots.
			context.GetTables().SetHeaderPositions(new int[7 + num * 6 + 1]);
			ResetHeaderPositions();
			currentHeaderType = WelriTec.Core.HeaderType.EvenHeader;
			startId = 4050;
			middleId = 4500;
			endId = 5000;
		}
		
		private void ResetHeaderPositions()
		{
			for (int num = 0; num < 6; num++)
			{
				context.GetTables().GetHeaderPositions()[num] = 0;
			}
			positionIndex = 7;
		}
	}
}

/*
 * Writes text-box chunks for the header subdocument through the base chunk writer. Closing a text
 * box emits two paragraph-end chunks, then records an entry carrying the shape id, the running
 * chunk index and the start position. After that, the position moves to the current count and the
 * index advances.
 */
using System;
using System.Security.Permissions;
using System.Windows.Forms;
using WelriTec.Core.Escher;

namespace WelriTec.Core
{
	[CLSCompliant(false)]
	internal class HeaderTextBoxWriter : ChunkWriterBase
	{
		internal HeaderTextBoxWriter(WordDocumentWriter document)
			: base(document)
		{
			textBoxSubdocument = WordSubdocument.HeaderTextBox;
		}
		internal void AddParagraphBreaks(int shapeId)
		{
			base.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
			base.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);

			__n5feceb66ffc86f38d952786c(false, shapeId);
		}
		protected override void __n5feceb66ffc86f38d952786c(int lid)
		{
			FileInformationBlock textbox = Model.qum();
			textbox.oof(textbox.ooe() + lid);
		}
		protected override void __n5feceb66ffc86f38d952786c(bool isShape, int shapeId)
		{
			CharacterPropertyList header = new CharacterPropertyList();
			TileRecord parProp = new TileRecord();

			header.pvr(1);
			if (isShape)
			{
				parProp.PosX = (short)-1;
				parProp.Flags = 0;
			}
			else
			{
				parProp.PosX = (short)chunkIndex;
				parProp.Flags = 0x10;
				header.pvq(shapeId);
				header.pvq(uint.MaxValue);
			}
			Model.qun().fdu().ioi(WordSubdocument.HeaderFooter, header, parProp, lastPosition);
			// Saving the count here makes the next entry start where this one ended.
			lastPosition = Model.qum().ooe();
			chunkIndex++;
		}
	}
}

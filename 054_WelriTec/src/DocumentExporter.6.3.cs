/*
 * Pushes document-level data into a writer and the drawing data during export. It merges document
 * default formatting into one named paragraph style, then copies properties, macro data, settings,
 * fonts and view options into the writer. It also rebuilds the background shape in the drawing
 * data, writes comment content while measuring its character span, and resolves comment bookmark
 * offsets from an entry map. ReleaseResources drops the document and the working collections once
 * export is done, and small helpers map font names to indexes and derive field strings.
 */
using System.Collections;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal sealed partial class DocumentExporter
{
	/// <summary>
	/// Returns at once if the style lookup fails. Paragraph and character formats follow the same
	/// rule: if the style already has sprms or is non-default, only the default sprms whose raw
	/// word the style lacks are added, so the style's own values win; otherwise the whole default
	/// container is imported.
	/// </summary>
	private void WriteDefaultStyles()
	{
		ParagraphStyle style = document.Styles.FindByName(ClipboardData.Decrypt("", 15)) as ParagraphStyle;
		if (style == null)
			return;

		if (document.DefaultParagraphFormat != null)
		{
			if ((style.ParagraphFormat.Sprms != null && style.ParagraphFormat.Sprms.GetCount() != 0) || !style.ParagraphFormat.IsDefault)
			{
				if (document.DefaultParagraphFormat.Sprms != null)
				{
					foreach (WordSprm sprm in document.DefaultParagraphFormat.Sprms)
					{
						if (style.ParagraphFormat.Sprms[sprm.GetRawWord()] == null)
							style.ParagraphFormat.Sprms.Add(sprm);
					}
				}
			}
			else
			{
				style.ParagraphFormat.ImportContainer(document.DefParaFormat);
			}
		}

		if (document.DefCharFormat == null || document.DefCharFormat.Sprms == null)
			return;

		if ((style.CharacterFormat.Sprms == null || style.CharacterFormat.Sprms.GetCount() == 0) && style.CharacterFormat.IsDefault)
		{
			style.CharacterFormat.ImportContainer(document.DefCharFormat);
			// The full import ends the method, so the key-by-key font fallbacks below run only on
			// the merge path.
			return;
		}

		foreach (WordSprm sprm in document.DefCharFormat.Sprms)
		{
			if (style.CharacterFormat.Sprms[sprm.GetRawWord()] == null)
				style.CharacterFormat.Sprms.Add(sprm);
		}

		// Each name is taken from the defaults only where the style has no value of its own under
		// the matching key, so explicit style fonts are kept.
		if (style.CharacterFormat.CharStyleName == null)
			style.CharacterFormat.CharStyleName = document.DefCharFormat.CharStyleName;
		if (!style.CharacterFormat.HasKey(68))
			style.CharacterFormat.FontNameAscii = document.DefCharFormat.FontNameAscii;
		if (!style.CharacterFormat.HasKey(61))
			style.CharacterFormat.FontNameBidi = document.DefCharFormat.FontNameBidi;
		if (!style.CharacterFormat.HasKey(69))
			style.CharacterFormat.FontNameFarEast = document.DefCharFormat.FontNameFarEast;
		if (!style.CharacterFormat.HasKey(70))
			style.CharacterFormat.FontNameNonFarEast = document.DefCharFormat.FontNameNonFarEast;
	}

	/// <summary>
	/// The property collections are handed to the writer as clones rather than as the document's
	/// own objects.
	/// </summary>
	private void WriteDocumentSettings()
	{
		if (document.BuiltinDocumentProperties != null)
			writer.BuiltinProperties(document.BuiltinDocumentProperties.Clone());
		if (document.CustomDocumentProperties != null)
			writer.CustomProperties(document.CustomDocumentProperties.Clone());

		writer.IsTemplateFlag(document.WriteProtected);
		writer.ShowRevisions(document.HasPicture);

		if (document.MacrosData != null)
			writer.MainStream(new MemoryStream(document.MacrosData));
		if (document.MacroCommands != null)
			writer.HeaderBytes(document.MacroCommands);
		if (document.ObjectPool != null)
			writer.DataStream(new MemoryStream(document.ObjectPool));
		if (document.GrammarSpellingData != null)
			writer.TrailerBytes(document.GrammarSpellingData);

		if (document.DOP != null)
		{
			// ContentInfo must receive the DOP first, because the next line reads its options back
			// into the summary info.
			writer.ContentInfo(document.DOP);
			writer.SummaryInfo().Options().Assign(writer.ContentInfo().GetOptions());
			writer.SummaryInfo().Apply(writer.BuiltinProperties());
		}

		if (document.AssociatedStrings != null)
			writer.SignatureBytes(document.AssociatedStrings);

		// Reads the first section's page setup, so the document must have at least one section
		// here.
		writer.SummaryInfo().Apply(document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter);
		writer.FileName(document.StandardAsciiFont);
		writer.Title(document.StandardFarEastFont);
		writer.Password(document.StandardNonFarEastFont);
		writer.Author(document.StandardBidiFont);
		writer.SummaryInfo().SetViewType((byte)document.ViewSetup.DocumentViewType);

		// The zoom type is written only when it is not None, and the percent only when it is not
		// 100, so default view values stay unwritten.
		if (document.ViewSetup.ZoomType != ZoomType.None)
			writer.SummaryInfo().SetZoomType((byte)document.ViewSetup.ZoomType);
		if (document.ViewSetup.ZoomPercent != 100)
			writer.SummaryInfo().Apply((ushort)document.ViewSetup.ZoomPercent);

		if (document.Variables.Count > 0)
			writer.TrailerBytes(document.Variables.ToBytes());
	}

	/// <summary>
	/// Does nothing when there is no background. Otherwise it builds a new background container and
	/// reuses the id of the existing background shape. It then swaps the old container for the new
	/// one in both the main shape list and the shape map, so lookups by that id reach the new
	/// shape.
	/// </summary>
	private void WriteBackground()
	{
		Background background = document.Background;
		if (background.Type == BackgroundType.NoBackground)
			return;

		EnsureEscherData();
		DocumentDrawings drawings = document.Escher;
		document.DOP.Settings().SetDisplayBackgroundShape(true);

		ShapeContainer container = new ShapeContainer(document);
		container.CreateBackgroundShape();
		ShapeContainer oldContainer = drawings.GetBackgroundContainer();
		// The id is read before the old container is removed, so the replacement can be registered
		// under the same key.
		int shapeId = oldContainer.GetShapeRecord().GetShapeId();
		container.WriteBackground(document, background);

		DrawingTextContainer mainContainer = drawings.GetContainer(ShapeDocType.Main);
		mainContainer.Shapes().Remove(oldContainer);
		drawings.ShapeMap().Remove(shapeId);
		mainContainer.Shapes().Add(container);
		drawings.ShapeMap().Add(shapeId, container);
	}

	private void WriteDrawingObject(ShapeContainer container, ShapeContainer previousContainer, Background background, DocumentDrawings drawings)
	{
		PictureBlipRecord blip = new PictureBlipRecord(document);
		blip.SetImageRecord(background.ImageRecord);
		container.SetImageBlip(blip);

		// A raw value of uint.MaxValue means the shape has no blip slot yet. In that case the blip
		// is appended to the store and the new count becomes its index: a store holding 2 blips
		// grows to 3, giving index 3.
		uint blipIndex = container.GetPropertyRawValue(390);
		if (blipIndex == uint.MaxValue)
		{
			drawings.DrawingGroup.GetBlipStore().Shapes().Add(blip);
			blipIndex = (uint)drawings.DrawingGroup.GetBlipStore().Shapes().Count;
		}
		else
		{
			// An existing index means the blip at that slot is replaced, not added.
			drawings.SetBlip((int)blipIndex, blip);
		}

		container.WriteBackgroundPicture(background, (int)blipIndex);
	}

	/// <summary>
	/// Creates and initializes fresh drawing data when none exists or it has no records. Otherwise
	/// it adds a blip store record only if the drawing group lacks one.
	/// </summary>
	private void EnsureEscherData()
	{
		DocumentDrawings drawings = document.Escher;
		if (drawings == null || drawings.Records.Count == 0)
		{
			drawings = new DocumentDrawings(document);
			drawings.Initialize();
			document.Escher = drawings;
			return;
		}

		if (drawings.DrawingGroup.GetBlipStore() == null)
			drawings.DrawingGroup.Shapes().Add(new DrawingDataRecord(document));
	}

	/// <summary>
	/// With a body part, the owner paragraph is written and closed before the start position is
	/// taken, so only the body text is counted. With inline items, counting starts at the first
	/// item. Start 120 and end 135 give an offset of 15, and a comment with neither body nor items
	/// gets 0.
	/// </summary>
	private void WriteComment(Comment comment)
	{
		int startPosition = 0;

		if (comment.BodyPart != null)
		{
			WriteParagraph((IParagraph)comment.OwnerParagraph);
			GetActiveTarget().WriteChunk(WordChunkType.ParagraphEnd);
			startPosition = (GetActiveTarget() as DocumentWriter).GetCharacterPosition();
			WriteRegion(comment.BodyPart.BodyItems, false);
		}
		else if (comment.Items.Count > 0)
		{
			startPosition = (GetActiveTarget() as DocumentWriter).GetCharacterPosition();
			foreach (ParagraphBase item in comment.Items)
			{
				WriteInlineItem(item, (IParagraph)comment.OwnerParagraph);
			}
		}

		int endPosition = (GetActiveTarget() as DocumentWriter).GetCharacterPosition();
		comment.Format.BookmarkStartOffset = endPosition - startPosition;
		comment.Format.BookmarkEndOffset = 0;
	}

	/// <summary>
	/// Comments whose bookmark tag is missing from the entry map, or whose end is 0, are left
	/// unchanged. Start 40 and end 40 give a start offset of 0, so the end offset is set to 1.
	/// </summary>
	private void ResolveCommentBookmark(Comment comment)
	{
		if (!GetEntryMap().ContainsKey(comment.Format.TagBkmk))
			return;

		DictionaryEntry entry = GetEntryMap()[comment.Format.TagBkmk];
		int start = (int)entry.Key;
		int end = (int)entry.Value;
		if (end == 0)
			return;

		comment.Format.BookmarkStartOffset = end - start;
		if (comment.Format.BookmarkStartOffset != 0)
			comment.Format.BookmarkEndOffset = 0;
		else
			comment.Format.BookmarkEndOffset = 1;
	}

	/// <summary>
	/// Collections are cleared before being dropped, so any other holder of the same instance also
	/// sees them empty.
	/// </summary>
	internal void ReleaseResources()
	{
		document = null;
		textBoxes = null;
		headerTextBoxes = null;
		comments = null;
		footnotes = null;
		endnotes = null;
		if (nameIndexes != null)
		{
			nameIndexes.Clear();
			nameIndexes = null;
		}
		if (styleEntries != null)
		{
			styleEntries.Clear();
			styleEntries = null;
		}
		if (bookmarkNames2 != null)
		{
			bookmarkNames2.Clear();
			bookmarkNames2 = null;
		}
		if (fieldStack != null)
		{
			fieldStack.Clear();
			fieldStack = null;
		}
		if (bookmarkTable != null)
		{
			bookmarkTable.Clear();
			bookmarkTable = null;
		}
		if (pictures != null)
		{
			pictures.Clear();
			pictures = null;
		}
	}

	/// <summary>
	/// Null or unmapped names write nothing. The map must still exist, so this cannot run after
	/// ReleaseResources.
	/// </summary>
	private void WriteFontIndex(string name, bool forStyle)
	{
		if (name == null || !nameIndexes.ContainsKey(name))
			return;

		CellFormat3 properties;
		if (forStyle)
			properties = GetActiveTarget().GetStyleProperties();
		else
			properties = GetActiveTarget().GetCharacterProperties();
		properties.Category((ushort)nameIndexes[name]);
	}

	private string GetMergeFieldName(Field field)
	{
		string result = string.Empty;
		if (!(field is MergeField))
			return result;

		MergeField mergeField = field as MergeField;
		if (mergeField.FieldName != null)
			result = mergeField.FieldName;
		// A non-empty prefix replaces the plain name with the prefix, a separator and the name. If
		// FieldName is null, the concatenation yields just the prefix and separator.
		if (mergeField.Prefix != null && mergeField.Prefix != "")
			result = mergeField.Prefix + ClipboardData.Decrypt("", 12) + mergeField.FieldName;
		return result;
	}

	private string GetFieldValue(Field field, string fieldCode)
	{
		string result = string.Empty;
		// Link and embed fields always yield an empty string; every other field returns its Text.
		if (field.Type == FieldType.FieldLink || field.Type == FieldType.FieldEmbed)
			return result;
		result = field.Text;
		return result;
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class SubdocumentWriters : DocumentWriterBase
{
	public void ConvertDocument(CompoundDocumentFile context, WelriTec.Document document)
	{
		UnitNameCache.Instance.UnitCodes.Clear();
		UnitNameCache.Instance.UnitNames.Clear();
		this.nae(document);
		this.WriteFontTable(context);
		context.__nd4735e3a265e16eee03f5971(document);
		document.WriteProtected = context.Context.Styles.Fib.oup();
		document.HasPicture = context.Context.Styles.Fib.HasPictures;
		// FibVersion holds nFibNew when the FIB has one, else nFib (FileInformationBlock.Read).
		document.WordVersion = (int)context.Context.Styles.Fib.FibVersion;
		this.WriteDocumentOptions(context);
		document.arp = true;
		this.WriteStyles(context);
		this.WriteDefaultFonts(document, context.Context.Styles);
		document.FontSubstitutionTable = context.__n6b86b273ff34fce19d6b804e().GetProperties();
		this.WriteEscherData(context);
		this.ResetState();
		this.WriteSubdocument(context, WelriTec.Core.WordSubdocument.Footnote);
		this.WriteSubdocument(context, WelriTec.Core.WordSubdocument.Annotation);
		this.WriteSubdocument(context, WelriTec.Core.WordSubdocument.Endnote);
		this.WriteSubdocument(context, WelriTec.Core.WordSubdocument.TextBox);
		WelriTec.Interface.ISection section;
		do
		{
			section = document.AddSection();
			this.nae(context, section.Body);
			this.WriteSectionContent(context, section);
		}
		while (context.__n4e07408562bedb8b60ce05c1() != WelriTec.Core.WordChunkType.DocumentEnd);
		this.WriteSubdocument(context, WelriTec.Core.WordSubdocument.HeaderFooter);
		this.WriteViewAndSettings(context);
		this.WriteWatermark(document.Sections[0]);
		if (this.mzz.azs())
		{
			this.WriteListPictureBullets();
		}
		context.Close();
		document.arp = false;
	}

	private void WriteDefaultFonts(WelriTec.Document document, WordBinaryDocument tableStream)
	{
		if (document.Styles != null
			&& document.Styles.Count > 0
			&& document.Styles[0].Name == Spire.CompoundFile.Doc.ClipboardData.b("", 16)
			&& document.Styles[0].StyleType == WelriTec.Documents.StyleType.ParagraphStyle
			&& (document.Styles[0] as WelriTec.Documents.ParagraphStyle).CharacterFormat != null)
		{
			document.DefaultFontNameTable.lxr((document.Styles[0] as WelriTec.Documents.ParagraphStyle).CharacterFormat.FontNameAscii);
			document.DefaultFontNameTable.lxs((document.Styles[0] as WelriTec.Documents.ParagraphStyle).CharacterFormat.FontNameFarEast);
			document.DefaultFontNameTable.lxt((document.Styles[0] as WelriTec.Documents.ParagraphStyle).CharacterFormat.FontNameBidi);
			document.DefaultFontNameTable.lxq((document.Styles[0] as WelriTec.Documents.ParagraphStyle).CharacterFormat.FontNameNonFarEast);
		}
		else
		{
			document.DefaultFontNameTable.lxr(tableStream.NormalStyleName);
			document.DefaultFontNameTable.lxs(tableStream.HeadingStyleName);
			document.DefaultFontNameTable.lxt(tableStream.ListStyleName);
			document.DefaultFontNameTable.lxq(tableStream.TitleStyleName);
		}
	}

	private void WriteFontTable(CompoundDocumentFile context)
	{
		if (this.mzz.azq() != null && this.mzz.azq() != string.Empty)
		{
			context.__n6b86b273ff34fce19d6b804e(new TextProvider(this.mzz.azq));
		}
	}

	private void WriteStyles(CompoundDocumentFile context)
	{
		Spire.CompoundFile.Doc.StyleSheet2 styleSheet = context.__n6b86b273ff34fce19d6b804e();
		int styleCount = styleSheet.GetStyleCount();
		Dictionary<string, int> nameCounts = new Dictionary<string, int>();
		for (int i = 0; i < styleCount; i++)
		{
			ListOverrideHandle styleInfo = styleSheet.GetStyle(i);
			if (i == 13)
			{
				styleSheet.IsPrimary = true;
				styleSheet.StyleId = styleInfo.ei();
			}
			if (i == 14)
			{
				styleSheet.IsCustom = true;
				styleSheet.StyleName = styleInfo.ei();
			}
			if (styleInfo.ei() == null)
			{
				continue;
			}
			if (styleInfo.ef() == 0 && styleInfo.ei() != Spire.CompoundFile.Doc.ClipboardData.b("", 3))
			{
				styleInfo.eh(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
			}
			string name = styleInfo.ei();
			if (!nameCounts.ContainsKey(styleInfo.ei()))
			{
				nameCounts.Add(styleInfo.ei(), 0);
			}
			else
			{
				string key = styleInfo.ei();
				name = styleInfo.ei() + Convert.ToChar(13).ToString() + nameCounts[styleInfo.ei()].ToString();
				nameCounts[key] = nameCounts[key] + 1;
			}
			styleSheet.GetNamesByIndex().Add(i, name);
			if (styleInfo.eg())
			{
				CharacterStyle2 characterStyle = (CharacterStyle2)this.mzz.CreateStyle(WelriTec.Documents.StyleType.CharacterStyle, name);
				characterStyle.StyleDocId = styleInfo.ef();
				characterStyle.IsPrimaryStyle = styleInfo.eo();
				characterStyle.IsSemiHidden = styleInfo.em();
				characterStyle.UnhideWhenUsed = styleInfo.ep();
				characterStyle.TypeCode = styleInfo.ed();
				if (styleInfo.ed() == WelriTec.Core.Biff_Records.WordStyleType.TableStyle && styleInfo.eb() != null)
				{
					WelriTec.Documents.Style tableStyle = characterStyle;
					tableStyle.TableStyleData = new byte[styleInfo.eb().Length];
					Buffer.BlockCopy(styleInfo.eb(), 0, tableStyle.TableStyleData, 0, styleInfo.eb().Length);
				}
				CharacterSprmHelper.ApplyStylePropertiesWithFlag(styleInfo.ej(), characterStyle.CharacterFormat, true);
				this.nae(characterStyle.CharacterFormat);
			}
			else
			{
				WelriTec.Interface.IStyle style = this.mzz.CreateStyle(WelriTec.Documents.StyleType.ParagraphStyle, name);
				WelriTec.Documents.ParagraphStyle paragraphStyle = style as WelriTec.Documents.ParagraphStyle;
				paragraphStyle.StyleDocId = styleInfo.ef();
				paragraphStyle.IsPrimaryStyle = styleInfo.eo();
				paragraphStyle.IsSemiHidden = styleInfo.em();
				paragraphStyle.UnhideWhenUsed = styleInfo.ep();
				(style as WelriTec.Documents.Style).TypeCode = styleInfo.ed();
				if (styleInfo.ed() == WelriTec.Core.Biff_Records.WordStyleType.TableStyle && styleInfo.eb() != null)
				{
					WelriTec.Documents.Style tableStyle = style as WelriTec.Documents.Style;
					tableStyle.TableStyleData = new byte[styleInfo.eb().Length];
					Buffer.BlockCopy(styleInfo.eb(), 0, tableStyle.TableStyleData, 0, styleInfo.eb().Length);
				}
				SprmWriter.WriteParagraphFormat(styleInfo.ek(), paragraphStyle.ParagraphFormat);
				CharacterSprmHelper.ApplyStyleProperties(styleInfo.ej(), paragraphStyle.CharacterFormat);
				this.nae(paragraphStyle.CharacterFormat);
				int baseIndex = styleInfo.ee();
				if (baseIndex != 4095)
				{
					ListOverrideHandle baseInfo = styleSheet.GetStyle(baseIndex);
					WelriTec.Interface.IStyle baseStyle = this.mzz.Styles.FindByName(baseInfo.ei(), WelriTec.Documents.StyleType.ParagraphStyle);
					if (!string.IsNullOrEmpty(baseInfo.ei()) && baseStyle != null)
					{
						paragraphStyle.ApplyBaseStyle(baseInfo.ei());
					}
				}
				if (context.HasOleObjects())
				{
					int listId = styleInfo.ek().FrameHeight;
					int levelNumber = styleInfo.ek().TableCellSpacing;
					ListStyleWriter.ApplyListLevels(listId, levelNumber, paragraphStyle.ListFormat, context);
					if (paragraphStyle.ListFormat.CurrentListLevel != null)
					{
						paragraphStyle.ListFormat.CurrentListLevel.ParaStyleName = paragraphStyle.StyleId.Replace(Convert.ToChar(13).ToString(), string.Empty);
					}
					else if (levelNumber > 0)
					{
						WelriTec.Documents.ListStyle listStyle = this.FindBaseListStyle(paragraphStyle);
						if (listStyle != null && listStyle.Levels.Count > levelNumber)
						{
							listStyle.Levels[levelNumber].ParaStyleName = paragraphStyle.StyleId.Replace(Convert.ToChar(13).ToString(), string.Empty);
							paragraphStyle.ListFormat.ListLevelNumber = levelNumber;
						}
					}
				}
			}
		}
		int count = this.mzz.Styles.Count;
		for (int j = 0; j < count; j++)
		{
			WelriTec.Documents.Style style = this.mzz.Styles[j] as WelriTec.Documents.Style;
			if (string.IsNullOrEmpty(style.Name))
			{
				continue;
			}
			int index = styleSheet.IndexOfStyle(style.Name, style.StyleType == WelriTec.Documents.StyleType.CharacterStyle);
			int baseIndex = styleSheet.GetStyle(index).ee();
			if (baseIndex != 4095)
			{
				ListOverrideHandle baseInfo = styleSheet.GetStyle(baseIndex);
				if (baseInfo.ei() != null)
				{
					style.ApplyBaseStyle(baseInfo.ei());
				}
			}
			else if (style.BaseStyle != null && style is WelriTec.Documents.ParagraphStyle)
			{
				style.ResetBaseStyle();
			}
			int nextIndex = styleSheet.GetStyle(index).ec();
			if (nextIndex != 4095)
			{
				ListOverrideHandle nextInfo = styleSheet.GetStyle(nextIndex);
				if (nextInfo != null)
				{
					style.NextStyle = nextInfo.ei();
				}
			}
			int linkIndex = styleSheet.GetStyle(index).en();
			if (linkIndex != 4095 && linkIndex != 0)
			{
				ListOverrideHandle linkInfo = styleSheet.GetStyle(linkIndex);
				if (linkInfo != null)
				{
					style.LinkStyle = linkInfo.ei();
				}
			}
		}
		this.mzz.Styles.FixedIndex13HasStyle = styleSheet.IsPrimary;
		this.mzz.Styles.FixedIndex14HasStyle = styleSheet.IsCustom;
		this.mzz.Styles.FixedIndex13StyleName = styleSheet.StyleId;
		this.mzz.Styles.FixedIndex14StyleName = styleSheet.StyleName;
	}

	private WelriTec.Documents.ListStyle FindBaseListStyle(WelriTec.Documents.ParagraphStyle paragraphStyle)
	{
		WelriTec.Documents.ParagraphStyle baseStyle = paragraphStyle.BaseStyle as WelriTec.Documents.ParagraphStyle;
		while (baseStyle != null)
		{
			if (baseStyle.ListFormat.CurrentListStyle != null)
			{
				return baseStyle.ListFormat.CurrentListStyle;
			}
			baseStyle = baseStyle.BaseStyle as WelriTec.Documents.ParagraphStyle;
		}
		return null;
	}

	private void WriteEscherData(CompoundDocumentFile context)
	{
		if (context.Drawings != null)
		{
			this.mzz.Escher = context.Drawings;
		}
	}

	private void ResetState()
	{
#if WELRITEC_UNSETTLED_DOCUMENT_AZR // Document.azr(): held nowhere; its only twin, 055 DocumentWriter2.PrepareDocument, calls it edn.bms(), also unnamed and without a body
		this.mzz.azr();
#endif
	}

	private void WriteSubdocument(CompoundDocumentFile context, WelriTec.Core.WordSubdocument subdocument)
	{
		if (!this.HasSubdocument(context, subdocument))
		{
			return;
		}
		SubdocumentWriter writer = null;
		switch (subdocument)
		{
			case WelriTec.Core.WordSubdocument.Footnote:
			{
				this.nbj = new FootnoteWriter();
				writer = this.nbj;
				break;
			}
			case WelriTec.Core.WordSubdocument.HeaderFooter:
			{
				this.nbm = new HeaderFooterWriter();
				writer = this.nbm;
				break;
			}
			case WelriTec.Core.WordSubdocument.Endnote:
			{
				this.nbk = new EndnoteWriter();
				writer = this.nbk;
				break;
			}
			case WelriTec.Core.WordSubdocument.Annotation:
			{
				this.nbi = new CommentWriter();
				writer = this.nbi;
				break;
			}
			case WelriTec.Core.WordSubdocument.TextBox:
			{
				this.nbl = new TextBoxWriter();
				writer = this.nbl;
				break;
			}
		}
		if (writer != null)
		{
			writer.WriteWithDocument(context, this.mzz);
		}
	}

	private void WriteSectionContent(CompoundDocumentFile context, WelriTec.Interface.ISection section)
	{
		if (context.__n4e07408562bedb8b60ce05c1() != WelriTec.Core.WordChunkType.DocumentEnd)
		{
			this.nae(context, this.naa().ListFormat);
			this.nae(context, this.naa().BreakCharacterFormat);
			this.nae((DocumentChunkReader)context, (WelriTec.Interface.IParagraph)this.naa());
			this.nae((WelriTec.Interface.IParagraph)this.naa(), (DocumentChunkReader)context);
		}
		SectionCodec.SerializeSection(context.CurrentSectionFormat, section as WelriTec.Section, true);
		this.mzj = null;
	}

	private void WriteViewAndSettings(CompoundDocumentFile context)
	{
		this.WriteBuiltInProperties(context);
		this.mzz.arx = context.__n4523540f1504cd17100c4835();
		this.mzz.IsEncrypted = context.ptd();
		if (context.PrimaryStream != null)
		{
			this.mzz.MacrosData = context.PrimaryStream.GetBuffer();
		}
		if (context.Signatures != null)
		{
			this.mzz.DigitalSignatures = context.Signatures;
		}
		if (context.PropertyBlob != null)
		{
			this.mzz.Variables.bkm(context.PropertyBlob);
		}
		if (context.SummaryData != null)
		{
			this.mzz.MacroCommands = context.SummaryData;
		}
		if (context.CharacterFormatData != null)
		{
			this.mzz.AssociatedStrings = context.CharacterFormatData;
		}
		if (context.SecondaryStream != null)
		{
			this.mzz.ObjectPool = context.SecondaryStream.GetBuffer();
		}
		if (context.psy() != null)
		{
			this.mzz.GrammarSpellingData = context.psy();
		}
		if (context.PropertyTable != null)
		{
			if (context.PropertyTable.Protection() != WelriTec.ProtectionType.NoProtection)
			{
				this.mzz.ProtectionType = context.PropertyTable.Protection();
			}
			this.mzz.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter = context.PropertyTable.FacingPages();
			if (context.PropertyTable.ViewKind() != 1)
			{
				this.mzz.ViewSetup.DocumentViewType = (WelriTec.DocumentViewType)context.PropertyTable.ViewKind();
			}
			if (context.PropertyTable.ZoomType() != 0)
			{
				this.mzz.ViewSetup.ZoomType = (WelriTec.ZoomType)context.PropertyTable.ZoomType();
			}
			if (context.PropertyTable.ZoomPercent() != 0 && context.PropertyTable.ZoomPercent() != 100)
			{
				this.mzz.ViewSetup.SetZoomPercent(context.PropertyTable.ZoomPercent());
			}
		}
		this.mzz.StandardAsciiFont = context.psz();
		this.mzz.StandardFarEastFont = context.pta();
		this.mzz.StandardNonFarEastFont = context.ptb();
		this.mzz.StandardBidiFont = context.ptc();
#if WELRITEC_UNSETTLED_DOCUMENT_PROPERTIES // Document.Properties and CompoundDocumentFile.jtl(): held nowhere; the twin 055 DocumentWriter2.ReadDocumentSettings:252 has edn.Properties.X(A_0.Y()) with unreadable names too
		this.mzz.Properties.bad(context.jtl());
#endif
	}

	private void WriteBuiltInProperties(CompoundDocumentFile context)
	{
		this.mzz.BuiltinDocumentProperties.ParagraphCount = context.__n6f4b6612125fb3a0daecd279().ParagraphCount;
		if (context.__n6f4b6612125fb3a0daecd279().ApplicationName != null)
		{
			this.mzz.BuiltinDocumentProperties.ApplicationName = context.__n6f4b6612125fb3a0daecd279().ApplicationName.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Author != null)
		{
			this.mzz.BuiltinDocumentProperties.Author = context.__n6f4b6612125fb3a0daecd279().Author.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().LastAuthor != null)
		{
			this.mzz.BuiltinDocumentProperties.LastAuthor = context.__n6f4b6612125fb3a0daecd279().LastAuthor.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Category != null)
		{
			this.mzz.BuiltinDocumentProperties.Category = context.__n6f4b6612125fb3a0daecd279().Category.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Comments != null)
		{
			this.mzz.BuiltinDocumentProperties.Comments = context.__n6f4b6612125fb3a0daecd279().Comments.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Keywords != null)
		{
			this.mzz.BuiltinDocumentProperties.Keywords = context.__n6f4b6612125fb3a0daecd279().Keywords.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Title != null)
		{
			this.mzz.BuiltinDocumentProperties.Title = context.__n6f4b6612125fb3a0daecd279().Title.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Subject != null)
		{
			this.mzz.BuiltinDocumentProperties.Subject = context.__n6f4b6612125fb3a0daecd279().Subject.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Template != null)
		{
			this.mzz.BuiltinDocumentProperties.Template = context.__n6f4b6612125fb3a0daecd279().Template.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Company != null)
		{
			this.mzz.BuiltinDocumentProperties.Company = context.__n6f4b6612125fb3a0daecd279().Company.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Manager != null)
		{
			this.mzz.BuiltinDocumentProperties.Manager = context.__n6f4b6612125fb3a0daecd279().Manager.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().RevisionNumber != null)
		{
			this.mzz.BuiltinDocumentProperties.RevisionNumber = context.__n6f4b6612125fb3a0daecd279().RevisionNumber.ToString();
		}
		if (context.__n6f4b6612125fb3a0daecd279().Thumbnail != null)
		{
			this.mzz.BuiltinDocumentProperties.Thumbnail = context.__n6f4b6612125fb3a0daecd279().Thumbnail;
		}
		this.mzz.BuiltinDocumentProperties.CharCount = context.__n6f4b6612125fb3a0daecd279().CharCount;
		if (context.__n6f4b6612125fb3a0daecd279().CreateDate.CompareTo(new DateTime(1900, 12, 31)) > 0)
		{
			this.mzz.BuiltinDocumentProperties.CreateDate = context.__n6f4b6612125fb3a0daecd279().CreateDate;
		}
		if (context.__n6f4b6612125fb3a0daecd279().LastPrinted.CompareTo(new DateTime(1900, 12, 31)) > 0)
		{
			this.mzz.BuiltinDocumentProperties.LastPrinted = context.__n6f4b6612125fb3a0daecd279().LastPrinted;
		}
		if (context.__n6f4b6612125fb3a0daecd279().LastSaveDate.CompareTo(new DateTime(1900, 12, 31)) > 0)
		{
			this.mzz.BuiltinDocumentProperties.LastSaveDate = context.__n6f4b6612125fb3a0daecd279().LastSaveDate;
		}
		this.mzz.BuiltinDocumentProperties.DocSecurity = context.__n6f4b6612125fb3a0daecd279().DocSecurity;
		this.mzz.BuiltinDocumentProperties.TotalEditingTime = context.__n6f4b6612125fb3a0daecd279().TotalEditingTime;
		this.mzz.BuiltinDocumentProperties.WordCount = context.__n6f4b6612125fb3a0daecd279().WordCount;
		this.mzz.BuiltinDocumentProperties.BytesCount = context.__n6f4b6612125fb3a0daecd279().BytesCount;
		this.mzz.BuiltinDocumentProperties.HiddenCount = context.__n6f4b6612125fb3a0daecd279().HiddenCount;
		this.mzz.BuiltinDocumentProperties.LinesCount = context.__n6f4b6612125fb3a0daecd279().LinesCount;
		this.mzz.BuiltinDocumentProperties.NoteCount = context.__n6f4b6612125fb3a0daecd279().NoteCount;
		this.mzz.BuiltinDocumentProperties.PageCount = context.__n6f4b6612125fb3a0daecd279().PageCount;
		this.mzz.BuiltinDocumentProperties.SlideCount = context.__n6f4b6612125fb3a0daecd279().SlideCount;
	}

	private void WriteDocumentOptions(CompoundDocumentFile context)
	{
		if (context.PropertyTable != null)
		{
			this.mzz.DOP.ReadDop(context.PropertyTable);
		}
	}

	private bool HasSubdocument(CompoundDocumentFile context, WelriTec.Core.WordSubdocument subdocument)
	{
		return context.Context.Styles.HasSubdocument(subdocument);
	}

	protected override bool IsSectionEnd(DocumentChunkReader chunk, WelriTec.Core.WordChunkType chunkType)
	{
		return chunkType == WelriTec.Core.WordChunkType.SectionEnd || chunkType == WelriTec.Core.WordChunkType.DocumentEnd;
	}

	protected override void WriteComments(DocumentChunkReader chunk)
	{
		if (this.nbi != null)
		{
			WelriTec.Fields.Comment comment = this.nbi.NextComment();
			if (comment != null)
			{
				if (comment.Format.TagBkmk == -1)
				{
					comment.Format.acl();
				}
				this.AddCommentMarks(comment);
				this.naa().Items.Add(comment);
			}
		}
	}

	protected override void WriteFootnotes(DocumentChunkReader chunk)
	{
		WelriTec.Fields.Footnote footnote = null;
		CompoundDocumentFile context = chunk as CompoundDocumentFile;
		bool flag = true;
		string text = string.Empty;
		while (context != null && flag)
		{
			footnote = null;
			text = chunk.__nef2d127de37b942baad06145();
			if (context.__n4523540f1504cd17100c4835())
			{
				footnote = this.nbj.NextFootnote();
			}
			else if (context.__n4ec9599fc203d176a301536c())
			{
				footnote = this.nbk.NextFootnote();
			}
			flag = this.ResolveFootnoteMarker(ref text, context, footnote);
			if (footnote == null)
			{
				continue;
			}
			this.naa().Items.Add(footnote);
			if (chunk.__n4e07408562bedb8b60ce05c1() != WelriTec.Core.WordChunkType.Footnote)
			{
				footnote.CustomMarker = text;
				footnote.IsAutoNumbered = false;
			}
			if (chunk.__n4e07408562bedb8b60ce05c1() == WelriTec.Core.WordChunkType.Symbol)
			{
				ByteBlob symbol = chunk.__ne7f6c011776e8db7cd330b54().ego();
				footnote.SymbolCode = symbol.mfp();
				footnote.SymbolFontName = chunk.__n6b86b273ff34fce19d6b804e().GetNames()[symbol.mfn()];
			}
			this.nae(chunk, footnote.MarkerCharacterFormat);
			this.nae(chunk, this.naa());
			if (footnote.FootnoteType == WelriTec.FootnoteType.Endnote)
			{
				this.mzz.Endnotes.Add(footnote);
			}
			else
			{
				this.mzz.Footnotes.Add(footnote);
			}
		}
	}

	private bool ResolveFootnoteMarker(ref string marker, CompoundDocumentFile context, WelriTec.Fields.Footnote footnote)
	{
		string text = context.__nef2d127de37b942baad06145();
		if (footnote == null)
		{
			return false;
		}
		if (footnote.TextBody.Paragraphs[0].Text.StartsWith(text))
		{
			return false;
		}
		marker = text[0].ToString();
		for (int i = 1; i < text.Length; i++)
		{
			if (!footnote.TextBody.Paragraphs[0].Text.StartsWith(marker + text[i].ToString()))
			{
				break;
			}
			marker += text[i].ToString();
		}
		text = text.Replace(marker, string.Empty);
		WelriTec.Documents.Paragraph paragraph = null;
		if (context.__n4523540f1504cd17100c4835() && this.nbj.footnoteIndex < this.nbj.footnotes.Count)
		{
			paragraph = this.nbj.footnotes[this.nbj.footnoteIndex].TextBody.Paragraphs[0];
		}
		else if (context.__n4ec9599fc203d176a301536c() && this.nbk.footnoteIndex < this.nbk.footnotes.Count)
		{
			paragraph = this.nbk.footnotes[this.nbk.footnoteIndex].TextBody.Paragraphs[0];
		}
		if (paragraph != null && paragraph.Text.StartsWith(text))
		{
			context.__n5feceb66ffc86f38d952786c(text);
			return true;
		}
		marker = context.__nef2d127de37b942baad06145();
		return false;
	}

	protected override void SkipChunk(DocumentChunkReader chunk)
	{
	}

	protected override void WriteTextBox(DocumentChunkReader chunk, FloatingShapeLayout properties)
	{
		bool flag = (int)chunk.Context.Styles.Fib.FibVersion > 193;
		WelriTec.Fields.TextBox textBox = this.nbl.GetTextBox(properties, flag);
		if (textBox != null)
		{
			textBox.Format.OrderIndex = this.GetOrderIndex(this.mzz.Escher.ShapeIndex(), properties.GetId());
			CharacterSprmHelper.ApplyFromPropertyContainer(chunk, textBox.CharacterFormat);
			this.naa().Items.Add(textBox);
		}
	}

	protected override void WritePictureBody(ComponentBase part, WelriTec.Fields.DocPicture picture)
	{
		if (this.nbl == null)
		{
			return;
		}
		WelriTec.Fields.TextBox textBox = this.nbl.GetTextBox(part.GetOwner().GetId());
		if (textBox != null)
		{
			picture.EmbedBody = textBox.Body;
		}
	}

	protected override void WriteShape(int shapeIndex, ShapeObject2 shape)
	{
		if (this.nbl != null)
		{
			WelriTec.Fields.TextBox textBox = null;
			if (shape.FormatData().ShapeId > 0)
			{
				textBox = this.nbl.GetTextBox(shape.FormatData(), false);
			}
			else
			{
				textBox = this.nbl.FetchTextBox(shapeIndex, shape);
			}
			if (textBox != null)
			{
				shape.IsAnchored(false);
				textBox.CharacterFormat.ApplyBase(shape.CharFormat());
				shape.TextBoxes().Add(textBox);
			}
		}
	}

	protected override void WriteParagraph(DocumentChunkReader chunk, WelriTec.Documents.Paragraph paragraph)
	{
		if (!(chunk is CompoundDocumentFile) || this.nbi == null || paragraph == null)
		{
			return;
		}
		if (paragraph.Items.Count == 0)
		{
			return;
		}
		if (this.nbi.Comments == null || this.nbi.Comments.Count == 0)
		{
			return;
		}
		WelriTec.Fields.Comment comment = this.nbi.CurrentComment;
		if (comment == null)
		{
			return;
		}
		if (chunk.jtp() >= comment.Format.StartTextPos && chunk.jtq() <= comment.Format.Position)
		{
			comment.Items.Add(paragraph.LastItem);
			return;
		}
		if (!(paragraph.LastItem is WelriTec.Fields.TextRange))
		{
			return;
		}
		if (comment.Format.StartTextPos > chunk.jtq())
		{
			return;
		}
		if (chunk.jtp() < comment.Format.StartTextPos && chunk.jtq() <= comment.Format.Position)
		{
			this.AppendTextRange(paragraph, chunk.jtp(), comment.Format.StartTextPos);
			comment.Items.Add(paragraph.LastItem);
			return;
		}
		if (chunk.jtp() >= comment.Format.StartTextPos && chunk.jtq() > comment.Format.Position && chunk.jtp() < comment.Format.Position)
		{
			this.AppendTextRange(paragraph, chunk.jtp(), comment.Format.Position);
			comment.Items.Add(paragraph.LastItem.PreviousSibling as WelriTec.Fields.ParagraphBase);
			return;
		}
		if (chunk.jtp() < comment.Format.StartTextPos && chunk.jtq() > comment.Format.Position)
		{
			this.AppendTextRange(paragraph, chunk.jtp(), comment.Format.StartTextPos);
			this.AppendTextRange(paragraph, comment.Format.StartTextPos, comment.Format.Position);
			comment.Items.Add(paragraph.LastItem.PreviousSibling as WelriTec.Fields.ParagraphBase);
		}
	}

	private void AppendTextRange(WelriTec.Documents.Paragraph paragraph, int start, int end)
	{
		if (end > start)
		{
			WelriTec.Fields.TextRange textRange = paragraph.LastItem as WelriTec.Fields.TextRange;
			string text = textRange.Text;
			int num = end - start;
			textRange.Text = text.Substring(0, num);
			if (num <= text.Length)
			{
				string value = text.Substring(num, text.Length - num);
				WelriTec.Interface.ITextRange textRange2 = paragraph.AppendText(value);
				textRange2.ApplyCharacterFormat(textRange.CharacterFormat);
			}
		}
	}

	private void AddCommentMarks(WelriTec.Fields.Comment comment)
	{
		if (comment.Items.Count == 0)
		{
			return;
		}
		WelriTec.Documents.CommentMark value = new WelriTec.Documents.CommentMark(this.mzz, comment.Format.TagBkmk, WelriTec.Documents.CommentMarkType.CommentStart);
		WelriTec.Documents.CommentMark commentMark = new WelriTec.Documents.CommentMark(this.mzz, comment.Format.TagBkmk, WelriTec.Documents.CommentMarkType.CommentEnd);
		WelriTec.Fields.ParagraphBase paragraphBase = comment.Items[0];
		if (paragraphBase.PreviousSibling != null)
		{
			int index = paragraphBase.Index;
			paragraphBase.OwnerParagraph.Items.Insert(index, value);
		}
		else
		{
			paragraphBase.OwnerParagraph.Items.Insert(0, value);
		}
		WelriTec.Fields.ParagraphBase paragraphBase2 = comment.Items[comment.Items.Count - 1];
		if (paragraphBase2.NextSibling != null)
		{
			int index2 = paragraphBase2.Index;
			paragraphBase2.OwnerParagraph.Items.Insert(index2 + 1, commentMark);
		}
		else
		{
			paragraphBase2.OwnerParagraph.Items.Add(commentMark);
		}
	}

	private void WriteListPictureBullets()
	{
		foreach (WelriTec.Documents.ListStyle listStyle in this.mzz.ListStyles)
		{
			int i = 0;
			int count = listStyle.Levels.Count;
			while (i < count)
			{
				WelriTec.Documents.ListLevel listLevel = listStyle.Levels[i];
				int picIndex = listLevel.PicBulletId;
				if (picIndex >= 0 && picIndex != int.MaxValue)
				{
					if (picIndex > this.nad().Count - 1)
					{
						WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(this.mzz);
						Bitmap image = new Bitmap(3, 3);
						docPicture.LoadImage(image);
						listLevel.PicBullet = docPicture;
						listLevel.IsEmptyPicture = true;
					}
					else
					{
						WelriTec.Fields.DocPicture picBullet = this.nad()[picIndex];
						listLevel.PicBullet = picBullet;
					}
				}
				i++;
			}
		}
	}

	private void WriteWatermark(WelriTec.Section section)
	{
		if (section.Document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
		{
			return;
		}
		if (section.HeadersFooters.OddHeader.WriteWatermark)
		{
			return;
		}
		if (section.HeadersFooters.FirstPageHeader.WriteWatermark)
		{
			return;
		}
		section.Document.awj(WelriTec.Documents.WatermarkType.NoWatermark);
	}

	internal abstract class SubdocumentWriter : DocumentWriterBase
	{
		internal abstract void WriteBody(CompoundDocumentFile context);

		internal void WriteWithDocument(CompoundDocumentFile context, WelriTec.Document document)
		{
			this.nae(document);
			this.WriteBody(context);
			context.Release();
		}
	}
}

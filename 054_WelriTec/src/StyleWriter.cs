/*
 * Writes the document's style sheet. First comes the default paragraph format, which is replaced
 * with a fallback when it lacks certain attributes, then the default character format, then every
 * style. For each style it writes identity, a type code, links to other styles, flags and run and
 * paragraph formats; table styles also get table properties through a TableWriter.
 * WriteDocumentStyles is the entry point and must run before WriteStyles, because it creates the
 * StyleNameResolver that WriteStyles uses to resolve next and linked style names.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// 样式转换.Style conversion
/// </summary>
internal class StyleWriter : WriterBase
{
	/// <summary>
	/// Created by WriteDocumentStyles for the style collection being written; WriteStyles reads it.
	/// </summary>
	private StyleNameResolver styleNameResolver;

	private DocumentFormatWriter formatWriter;

	/// <summary>
	/// 样式.Style
	/// </summary>
	internal StyleWriter(DocumentFormatWriter context, ref Document document, byte kind = 5) : base(ref context, ref document, kind)
	{
		formatWriter = context;
	}

	/// <summary>
	/// 样式转换.Style conversion
	/// </summary>
	internal void WriteStyles(StyleCollection styles)
	{
		{
			// Reused for each style, first for the resolved next-style name and then for the
			// linked style name.
			string resolvedName = default(string);
			for (int i = 0; i < styles.Count; i++)
			{
				// Each style is written inside its own scope 0, which the finally block closes
				// even if a write throws.
				WriteScope scope = new WriteScope(ref Writer, 0, 0);
				try
				{
					WelriTec.Documents.Style style = (WelriTec.Documents.Style)(object)styles[i];
					sprヸ tableStyle = null;
					if (!string.IsNullOrEmpty(style.StyleId))
					{
						Writer.method_78(1, style.StyleId);
					}
					if (!string.IsNullOrEmpty(style.Name))
					{
						Writer.method_78(2, style.Name);
					}
					// Paragraph styles write type code 3, sprレ writes 1 and sprヸ writes 4; any
					// other style writes no type code. tableStyle is set only when the third check
					// is reached and succeeds.
					if ((object)style is ParagraphStyle)
					{
						Writer.method_75(9, 3);
					}
					else if ((object)style is sprレ)
					{
						Writer.method_75(9, 1);
					}
					else if ((tableStyle = ((object)style as sprヸ)) != null)
					{
						Writer.method_75(9, 4);
					}
					Writer.method_76(8, style.IsDefaultStyle);
					if (style.BaseStyle != null && !string.IsNullOrEmpty(style.BaseStyle.StyleId))
					{
						Writer.method_78(3, style.BaseStyle.StyleId);
					}
					// The next-style index and the link style are resolved to names. Each is
					// written only when the resolver returns a non-empty name.
					resolvedName = styleNameResolver.method_4(style.NextIstd);
					if (!string.IsNullOrEmpty(resolvedName))
					{
						Writer.method_78(4, resolvedName);
					}
					resolvedName = styleNameResolver.method_1(style.LinkStyle);
					if (!string.IsNullOrEmpty(resolvedName))
					{
						Writer.method_78(18, resolvedName);
					}
					Writer.method_76(10, style.QuickFormat);
					Writer.method_77(11, style.UIPriority);
					Writer.method_76(12, style.Hidden);
					Writer.method_76(13, style.IsSemiHidden);
					Writer.method_76(14, style.UnhideWhenUsed);
					if (style.RunPr != null)
					{
						using (new WriteScope(ref Writer, 5, 0))
						{
							formatWriter.WriteCharacterFormat(style.RunPr);
						}
					}
					if (style.ParaPr != null)
					{
						using (new WriteScope(ref Writer, 6, 0))
						{
							formatWriter.WriteParagraphFormat(style.ParaPr, null, null, null);
						}
					}
					if (tableStyle != null)
					{
						// A new TableWriter is created for each table style and shares this
						// writer's context and document.
						TableWriter tableWriter = new TableWriter(Context, ref Document);
						if (tableStyle.__n542f5297b1ec01093eed4c35() != null)
						{
							using (new WriteScope(ref Writer, 7, 0))
							{
								tableWriter.WriteRowFormat(tableStyle.__n542f5297b1ec01093eed4c35());
							}
						}
						if (tableStyle.__nfad637cb5c427a30c58e7c71() != null)
						{
							using (new WriteScope(ref Writer, 15, 0))
							{
								tableWriter.WriteRowGridAndRevisions(tableStyle.__nfad637cb5c427a30c58e7c71());
							}
						}
						if (tableStyle.__nc1417bd12785c833a8368555() != null)
						{
							using (new WriteScope(ref Writer, 16, 0))
							{
								tableWriter.WriteCellFormat(tableStyle.__nc1417bd12785c833a8368555(), 0f);
							}
						}
						// Table style properties are written only when the collection exists and
						// has at least one entry.
						if (tableStyle.method_60() != null && tableStyle.method_60().Count > 0)
						{
							using (new WriteScope(ref Writer, 17, 0))
							{
								tableWriter.WriteStyleProperties(tableStyle);
							}
						}
					}
					Writer.method_76(19, style.IsCustomStyle);
					// The name from method_24 is written with tag 20 only when it is non-empty.
					if (!string.IsNullOrEmpty(styles.method_24(style, false)))
					{
						Writer.method_78(20, styles.method_24(style, false));
					}
					Writer.method_76(21, style.AutomaticallyUpdate);
					Writer.method_76(22, style.Locked);
					Writer.method_76(23, style.Personal);
					Writer.method_76(24, style.PersonalCompose);
					Writer.method_76(25, style.PersonalReply);
				}
				finally
				{
					((IDisposable)scope)?.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// 样式堆栈转换.Style stack conversion
	/// </summary>
	internal void WriteDocumentStyles(StyleCollection styles)
	{
		if (styles == null)
		{
			return;
		}
		// The resolver must exist before WriteStyles runs, because WriteStyles calls it for every
		// style.
		styleNameResolver = new StyleNameResolver(styles, false);
		using (new WriteScope(ref Writer))
		{
			// A fallback is used when there is no default paragraph format, or when the existing
			// one has none of attributes 1200, 1210, 1220 and 1230.
			if (styles.Document.DefParaFormat == null || (styles.Document.DefParaFormat != null && styles.Document.DefParaFormat.method_5(1220) == null && styles.Document.DefParaFormat.method_5(1230) == null && styles.Document.DefParaFormat.method_5(1210) == null && styles.Document.DefParaFormat.method_5(1200) == null))
			{
				ParagraphFormat paragraphFormat = new ParagraphFormat();
				paragraphFormat.SetAttr(1650, 12f);
				paragraphFormat.SetAttr(1655, 2);
				paragraphFormat.SetAttr(1200, 0f);
				paragraphFormat.SetAttr(1220, 0f);
				// The fallback is assigned back to the document, so writing changes the document's
				// DefParaFormat.
				styles.Document.DefParaFormat = paragraphFormat;
			}
			// The default paragraph format is always written; the default character format only
			// when present.
			using (new WriteScope(ref Writer, 0, 0))
			{
				formatWriter.WriteParagraphFormat(styles.Document.DefParaFormat, null, null, null);
			}
			if (styles.Document.DefCharFormat != null)
			{
				using (new WriteScope(ref Writer, 1, 0))
				{
					formatWriter.WriteCharacterFormat(styles.Document.DefCharFormat);
				}
			}
			using (new WriteScope(ref Writer, 2, 0))
			{
				WriteStyles(styles);
			}
		}
	}
}

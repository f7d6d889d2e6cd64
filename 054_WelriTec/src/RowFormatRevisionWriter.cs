using System;
using WelriTec;
using WelriTec.Formatting;

internal class RowFormatRevisionWriter
{
	private RowFormatRevisionWriter()
	{
	}

	internal static void WriteRowFormat(RowFormat format, bool writeTableProperties, bool compatibilityMode, DocumentSession session)
	{
		WriteRowFormatWithOptions(format, writeTableProperties, compatibilityMode, session, default(TemplateInfo));
	}

	internal static void WriteRowFormatWithOptions(RowFormat format, bool writeTableProperties, bool compatibilityMode, DocumentSession session, TemplateInfo template)
	{
		if (format == null)
		{
			return;
		}
		ContentWriter writer = session.GetContentWriter();
		RowRevisionInfo info = new RowRevisionInfo(format, compatibilityMode, session);
		if (writeTableProperties)
		{
			WriteTableProperties(info, format, writer, compatibilityMode, session, template, true);
			return;
		}
		if (info.UseAlternateSyntax)
		{
			writer.WriteStringValue(BookmarkStart.b("", 7), info.FirstIdentifier);
			writer.WriteStringValue(BookmarkStart.b("", 7), info.SecondIdentifier);
		}
		WriteTableExceptions(info, format, writer, compatibilityMode, session, template, true);
		WriteRowProperties(info, format, writer, compatibilityMode, session, template, true);
	}

	private static RowFormat AcceptRevision(RowFormat format)
	{
		RowFormat rowFormat = format;
		rowFormat.AcceptFormatRevision();
		return rowFormat;
	}

	private static RowFormat GetRevisedRowFormat(RowFormat format)
	{
		if (format.HasFormatRevision)
		{
			WordAttrCollection changed = format.CloneAttributes();
			WordAttrCollection accepted = AcceptRevision(format);
			for (int i = 0; i < accepted.Count; i++)
			{
				int key = accepted.GetKeyAt(i);
				if (changed[key] == accepted[key])
				{
					changed.Remove(key);
				}
			}
			changed.Remove(10010);
			if (changed.Count <= 0)
			{
				return null;
			}
			changed.FormatRevision = format.FormatRevision;
			return (RowFormat)changed;
		}
		if (format.HasDeleteRevision || format.HasInsertRevision)
		{
			return format;
		}
		return null;
	}

	private static void WriteTableProperties(RowRevisionInfo info, RowFormat format, ContentWriter writer, bool compatibilityMode, DocumentSession session, TemplateInfo template, bool writeWrapper)
	{
		if (writeWrapper)
		{
			writer.WriteStartElement(BookmarkStart.b("", 14));
		}
		WriteTableLevelProperties(info, writer, template);
		if (info.TablePropertyCount > 0)
		{
			WriteTableExceptionProperties(info, writer, compatibilityMode);
		}
		WriteFormatRevision(BookmarkStart.b("", 14), format, writer, compatibilityMode, session, template, session.NeedsWrapperElements());
		if (writeWrapper)
		{
			writer.WriteEndElement();
		}
	}

	private static void WriteRowProperties(RowRevisionInfo info, RowFormat format, ContentWriter writer, bool compatibilityMode, DocumentSession session, TemplateInfo template, bool writeWrapper)
	{
		if (writeWrapper)
		{
			writer.WriteStartElement(BookmarkStart.b("", 6));
		}
		if (info.GridBefore != 0)
		{
			writer.WriteNonEmptyString(BookmarkStart.b("", 6), ValueConverter2.FormatIntegerDefault(info.GridBefore));
		}
		if (info.GridAfter > 0)
		{
			writer.WriteNonEmptyString(BookmarkStart.b("", 6), ValueConverter2.FormatIntegerDefault(info.GridAfter));
		}
		if (info.WidthBefore > 0)
		{
			writer.WriteStringWithPrefix(BookmarkStart.b("", 6), ValueConverter2.FormatIntegerDefault(info.WidthBefore));
		}
		if (info.WidthAfter > 0)
		{
			writer.WriteStringWithPrefix(BookmarkStart.b("", 6), ValueConverter2.FormatIntegerDefault(info.WidthAfter));
		}
		if (info.CantSplit)
		{
			writer.WriteEmptyElement(BookmarkStart.b("", 6));
		}
		if (!info.HeightSpecified)
		{
			writer.WriteEmptyElement(BookmarkStart.b("", 6));
		}
		writer.WriteProperties(BookmarkStart.b("", 6), new object[]
		{
			info.UseAlternateSyntax ? BookmarkStart.b("", 6) : BookmarkStart.b("", 6),
			info.HeightRule,
			BookmarkStart.b("", 6),
			info.HeightValue
		});
		if (info.IsHeader)
		{
			writer.WriteEmptyElement(BookmarkStart.b("", 6));
		}
		writer.WriteStringWithPrefix(BookmarkStart.b("", 6), info.CellSpacing);
		writer.WriteNonEmptyString(BookmarkStart.b("", 6), info.Alignment);
		WriteFormatRevision(BookmarkStart.b("", 6), format, writer, compatibilityMode, session, template, session.NeedsWrapperElements());
		if (format != null)
		{
			if (format.HasDeleteRevision)
			{
				writer.WriteRevision(format.DeleteRevision, session.GetRevisionContext());
				writer.Reset();
			}
			if (format.HasInsertRevision)
			{
				writer.WriteRevision(format.InsertRevision, session.GetRevisionContext());
				writer.Reset();
			}
		}
		if (writeWrapper)
		{
			writer.WriteEndElement();
		}
	}

	private static void WriteTableExceptions(RowRevisionInfo info, RowFormat format, ContentWriter writer, bool compatibilityMode, DocumentSession session, TemplateInfo template, bool writeWrapper)
	{
		if (info.TablePropertyCount <= 0)
		{
			return;
		}
		if (writeWrapper)
		{
			writer.WriteStartElement(BookmarkStart.b("", 6));
		}
		WriteTableExceptionProperties(info, writer, compatibilityMode);
		WriteFormatRevision(BookmarkStart.b("", 6), format, writer, compatibilityMode, session, template, session.NeedsWrapperElements());
		if (writeWrapper)
		{
			writer.WriteEndElement();
		}
	}

	private static void WriteFormatRevision(string kind, RowFormat format, ContentWriter writer, bool compatibilityMode, DocumentSession session, TemplateInfo template, bool writeWrapper)
	{
		if (format == null || format.FormatRevision == null || !format.IsChangedFormat)
		{
			return;
		}
		RowRevisionInfo info = new RowRevisionInfo(format.FormatRevision.GetFormat() as RowFormat, compatibilityMode, session);
		if (kind == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 19));
		}
		if (kind == BookmarkStart.b("", 19))
		{
			if (info.TablePropertyCount > 0)
			{
				writer.WriteRevision(format.FormatRevision, kind, session.GetRevisionContext());
				WriteTableProperties(info, null, writer, compatibilityMode, session, template, writeWrapper);
				writer.Reset();
			}
		}
		else if (kind == BookmarkStart.b("", 19))
		{
			if (info.TablePropertyCount > 0)
			{
				writer.WriteRevision(format.FormatRevision, kind, session.GetRevisionContext());
				WriteTableExceptions(info, null, writer, compatibilityMode, session, template, writeWrapper);
				writer.Reset();
			}
		}
		else if (kind == BookmarkStart.b("", 19))
		{
			if (info.RowPropertyCount > 0)
			{
				writer.WriteRevision(format.FormatRevision, kind, session.GetRevisionContext());
				WriteRowProperties(info, null, writer, compatibilityMode, session, template, writeWrapper);
				writer.Reset();
			}
		}
		else
		{
			throw new ArgumentException(BookmarkStart.b("", 19));
		}
	}

	private static void WriteTableLevelProperties(RowRevisionInfo info, ContentWriter writer, TemplateInfo template)
	{
		writer.WriteNonEmptyString(BookmarkStart.b("", 8), info.TableStyle);
		writer.WriteNonEmptyString(BookmarkStart.b("", 8), info.StyleRowBandSize);
		writer.WriteNonEmptyString(BookmarkStart.b("", 8), info.StyleColumnBandSize);
		if (info.UseAlternateSyntax && template != default(TemplateInfo))
		{
			writer.WriteNonEmptyString(BookmarkStart.b("", 8), info.Caption);
			writer.WriteNonEmptyString(BookmarkStart.b("", 8), info.Description);
		}
		if (info.HasPosition)
		{
			writer.WriteProperties(BookmarkStart.b("", 8), new object[]
			{
				BookmarkStart.b("", 8),
				info.LeftFromText,
				BookmarkStart.b("", 8),
				info.RightFromText,
				BookmarkStart.b("", 8),
				info.TopFromText,
				BookmarkStart.b("", 8),
				info.BottomFromText,
				BookmarkStart.b("", 8),
				info.VerticalAnchor,
				BookmarkStart.b("", 8),
				info.HorizontalAnchor,
				BookmarkStart.b("", 8),
				info.HorizontalAlignment,
				BookmarkStart.b("", 8),
				info.HorizontalPosition,
				BookmarkStart.b("", 8),
				info.VerticalAlignment,
				BookmarkStart.b("", 8),
				info.VerticalPosition
			});
		}
		if (!info.AllowOverlap)
		{
			writer.WriteNonEmptyString(BookmarkStart.b("", 8), info.UseAlternateSyntax ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8));
		}
		if (info.IsRightToLeft)
		{
			writer.WriteEmptyElement(BookmarkStart.b("", 8));
		}
	}

	private static void WriteTableExceptionProperties(RowRevisionInfo info, ContentWriter writer, bool compatibilityMode)
	{
		writer.WriteMeasureValue(BookmarkStart.b("", 5), info.TableWidth);
		writer.WriteNonEmptyString(BookmarkStart.b("", 5), info.Alignment);
		writer.WriteStringWithPrefix(BookmarkStart.b("", 5), info.CellSpacing);
		writer.WriteStringWithPrefix(BookmarkStart.b("", 5), info.TableIndent);
		writer.WriteBorders(BookmarkStart.b("", 5), info.UseAlternateSyntax, new object[]
		{
			BookmarkStart.b("", 5),
			info.TopBorder,
			BookmarkStart.b("", 5),
			info.LeftBorder,
			BookmarkStart.b("", 5),
			info.BottomBorder,
			BookmarkStart.b("", 5),
			info.RightBorder,
			BookmarkStart.b("", 5),
			info.InsideHorizontalBorder,
			BookmarkStart.b("", 5),
			info.InsideVerticalBorder
		});
		writer.WriteNode(info.Shading);
		if (!compatibilityMode && !info.HasDefaultLayout)
		{
			writer.WriteProperties(BookmarkStart.b("", 5), new object[]
			{
				BookmarkStart.b("", 5),
				info.UseAlternateSyntax ? BookmarkStart.b("", 5) : BookmarkStart.b("", 5)
			});
		}
		writer.WriteStrings(BookmarkStart.b("", 5), info.CellMarginTop, info.CellMarginLeft, info.CellMarginBottom, info.CellMarginRight);
		writer.WriteNonEmptyString(BookmarkStart.b("", 5), info.TableLook);
	}
}

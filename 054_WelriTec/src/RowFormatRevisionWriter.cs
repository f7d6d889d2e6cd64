/*
 * Writes a RowFormat's table and row settings to a Utf8RtfWriter, reading every value through a
 * RowFormatProperties built once per call. WriteRowFormat passes a default TemplateInfo to
 * WriteRowFormatWithOptions, which writes either the table-level group alone or the
 * table-exception group followed by the row group. Each group is bracketed by the writer's ᜊ and ᜐ
 * calls when its writeWrapper flag is true. A tracked format change is written by
 * WriteFormatRevision. It builds new properties from the revision's stored format and calls the
 * matching group writer again with a null format, so the nested call returns without recursing
 * further.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

internal class RowFormatRevisionWriter
{
	/// <summary>
	/// The private constructor blocks instances, since every member is static.
	/// </summary>
	private RowFormatRevisionWriter()
	{
	}

	/// <summary>
	/// The default TemplateInfo makes WriteTableLevelProperties skip the StyleName and Tag pair, so
	/// this entry point never writes them.
	/// </summary>
	internal static void WriteRowFormat(RowFormat format, bool writeTableProperties, bool compatibilityMode, IWriterContext session)
	{
		WriteRowFormatWithOptions(format, writeTableProperties, compatibilityMode, session, default(TemplateInfo));
	}

	/// <summary>
	/// A null format writes nothing. Otherwise the output order is fixed: text direction and
	/// description (compatible formats only), then table exceptions, then row properties.
	/// </summary>
	internal static void WriteRowFormatWithOptions(RowFormat format, bool writeTableProperties, bool compatibilityMode, IWriterContext session, TemplateInfo template)
	{
		if (format == null)
		{
			return;
		}
		Utf8RtfWriter writer = session.ᜁ();
		// The properties are derived once and shared by every group writer, so all groups see the
		// same computed values.
		RowFormatProperties info = new RowFormatProperties(format, compatibilityMode, session);
		if (writeTableProperties)
		{
			WriteTableProperties(info, format, writer, compatibilityMode, session, template, true);
			// Returning here keeps the exception and row groups out of table-properties output.
			return;
		}
		if (info.IsCompatible)
		{
			writer.WriteNonEmptyText(BookmarkStart.b("", 7), info.TextDirection);
			writer.WriteNonEmptyText(BookmarkStart.b("", 7), info.Description);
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
			WordAttrCollection changed = (WordAttrCollection)format.Clone();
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
		if (format.IsDeleteRevision || format.IsInsertRevision)
		{
			return format;
		}
		return null;
	}

	/// <summary>
	/// Exception properties are added only when ParamCount is positive, and any table-kind revision
	/// is written inside the same wrapper.
	/// </summary>
	private static void WriteTableProperties(RowFormatProperties info, RowFormat format, Utf8RtfWriter writer, bool compatibilityMode, IWriterContext session, TemplateInfo template, bool writeWrapper)
	{
		if (writeWrapper)
		{
			writer.ᜊ(BookmarkStart.b("", 14));
		}
		WriteTableLevelProperties(info, writer, template);
		if (info.ParamCount > 0)
		{
			WriteTableExceptionProperties(info, writer, compatibilityMode);
		}
		// The value of session.ᜂ() decides whether the nested revision output gets its own
		// wrapper, independent of this call's writeWrapper.
		WriteFormatRevision(BookmarkStart.b("", 14), format, writer, compatibilityMode, session, template, session.ᜂ());
		if (writeWrapper)
		{
			writer.ᜐ();
		}
	}

	/// <summary>
	/// Numeric row values are skipped when they carry no setting. Left margin is skipped only at
	/// zero, while right margin, cell spacing and preferred width need a positive value.
	/// </summary>
	private static void WriteRowProperties(RowFormatProperties info, RowFormat format, Utf8RtfWriter writer, bool compatibilityMode, IWriterContext session, TemplateInfo template, bool writeWrapper)
	{
		if (writeWrapper)
		{
			writer.ᜊ(BookmarkStart.b("", 6));
		}
		// For example, a LeftMarginTwips of -120 is still written, but a RightMarginTwips of -120
		// is dropped by the check below.
		if (info.LeftMarginTwips != 0)
		{
			writer.WriteText(BookmarkStart.b("", 6), ValueConverter2.FormatIntegerDefault(info.LeftMarginTwips));
		}
		if (info.RightMarginTwips > 0)
		{
			writer.WriteText(BookmarkStart.b("", 6), ValueConverter2.FormatIntegerDefault(info.RightMarginTwips));
		}
		if (info.CellSpacing > 0)
		{
			writer.WriteAttributeIfPresent(BookmarkStart.b("", 6), ValueConverter2.FormatIntegerDefault(info.CellSpacing));
		}
		if (info.PreferredRowWidth > 0)
		{
			writer.WriteAttributeIfPresent(BookmarkStart.b("", 6), ValueConverter2.FormatIntegerDefault(info.PreferredRowWidth));
		}
		if (info.AllowRowBreak)
		{
			writer.ᜌ(BookmarkStart.b("", 6));
		}
		// This flag is written when auto-resize is disallowed, the reverse of the AllowRowBreak
		// test above.
		if (!info.AllowAutoResize)
		{
			writer.ᜌ(BookmarkStart.b("", 6));
		}
		// The height rule and height are always written together as one element, with no zero
		// check.
		writer.WriteElement(BookmarkStart.b("", 6), new object[]
		{
			info.IsCompatible ? BookmarkStart.b("", 6) : BookmarkStart.b("", 6),
			info.HeightRule,
			BookmarkStart.b("", 6),
			info.Height
		});
		if (info.IsHeader)
		{
			writer.ᜌ(BookmarkStart.b("", 6));
		}
		writer.WriteAttributeIfPresent(BookmarkStart.b("", 6), info.LeftIndent);
		writer.WriteText(BookmarkStart.b("", 6), info.Alignment);
		WriteFormatRevision(BookmarkStart.b("", 6), format, writer, compatibilityMode, session, template, session.ᜂ());
		// Nested revision calls pass a null format, so delete and insert markers appear only for
		// the top-level row. Each marker is closed with Finish before the next one starts.
		if (format != null)
		{
			if (format.IsDeleteRevision)
			{
				writer.WriteElementIndex(format.DeleteRevision, session.ᜃ());
				writer.Finish();
			}
			if (format.IsInsertRevision)
			{
				writer.WriteElementIndex(format.InsertRevision, session.ᜃ());
				writer.Finish();
			}
		}
		if (writeWrapper)
		{
			writer.ᜐ();
		}
	}

	/// <summary>
	/// Returning before the wrapper opens means a format with no exception parameters produces no
	/// empty group.
	/// </summary>
	private static void WriteTableExceptions(RowFormatProperties info, RowFormat format, Utf8RtfWriter writer, bool compatibilityMode, IWriterContext session, TemplateInfo template, bool writeWrapper)
	{
		if (info.ParamCount <= 0)
		{
			return;
		}
		if (writeWrapper)
		{
			writer.ᜊ(BookmarkStart.b("", 6));
		}
		WriteTableExceptionProperties(info, writer, compatibilityMode);
		WriteFormatRevision(BookmarkStart.b("", 6), format, writer, compatibilityMode, session, template, session.ᜂ());
		if (writeWrapper)
		{
			writer.ᜐ();
		}
	}

	/// <summary>
	/// Nothing is written unless the format has a FormatRevision and IsChangedFormat is true. This
	/// is also what ends the recursion when a group writer is re-entered with a null format.
	/// </summary>
	private static void WriteFormatRevision(string kind, RowFormat format, Utf8RtfWriter writer, bool compatibilityMode, IWriterContext session, TemplateInfo template, bool writeWrapper)
	{
		if (format == null || format.FormatRevision == null || !format.IsChangedFormat)
		{
			return;
		}
		RowFormatProperties info = new RowFormatProperties(format.FormatRevision.GetFormat() as RowFormat, compatibilityMode, session);
		// The kind is checked only after the revision's properties are built, and an unrecognised
		// kind throws as well.
		if (kind == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 19));
		}
		if (kind == BookmarkStart.b("", 19))
		{
			if (info.ParamCount > 0)
			{
				writer.WriteRunProperty(format.FormatRevision, kind, session.ᜃ());
				WriteTableProperties(info, null, writer, compatibilityMode, session, template, writeWrapper);
				writer.Finish();
			}
		}
		else if (kind == BookmarkStart.b("", 19))
		{
			if (info.ParamCount > 0)
			{
				writer.WriteRunProperty(format.FormatRevision, kind, session.ᜃ());
				WriteTableExceptions(info, null, writer, compatibilityMode, session, template, writeWrapper);
				writer.Finish();
			}
		}
		else if (kind == BookmarkStart.b("", 19))
		{
			// The row branch tests SetCount, while the two table branches test ParamCount.
			if (info.SetCount > 0)
			{
				writer.WriteRunProperty(format.FormatRevision, kind, session.ᜃ());
				WriteRowProperties(info, null, writer, compatibilityMode, session, template, writeWrapper);
				writer.Finish();
			}
		}
		else
		{
			throw new ArgumentException(BookmarkStart.b("", 19));
		}
	}

	/// <summary>
	/// Style ID and top and bottom spacing are always written. StyleName and Tag need both a
	/// compatible format and a non-default template.
	/// </summary>
	private static void WriteTableLevelProperties(RowFormatProperties info, Utf8RtfWriter writer, TemplateInfo template)
	{
		writer.WriteText(BookmarkStart.b("", 8), info.TableStyleId);
		writer.WriteText(BookmarkStart.b("", 8), info.TopSpacing);
		writer.WriteText(BookmarkStart.b("", 8), info.BottomSpacing);
		if (info.IsCompatible && template != default(TemplateInfo))
		{
			writer.WriteText(BookmarkStart.b("", 8), info.StyleName);
			writer.WriteText(BookmarkStart.b("", 8), info.Tag);
		}
		// The positioning element is written only for positioned tables, as ten values each
		// preceded by its own key.
		if (info.IsPositioned)
		{
			writer.WriteElement(BookmarkStart.b("", 8), new object[]
			{
				BookmarkStart.b("", 8),
				info.DistanceFromLeft,
				BookmarkStart.b("", 8),
				info.DistanceFromRight,
				BookmarkStart.b("", 8),
				info.DistanceFromTop,
				BookmarkStart.b("", 8),
				info.DistanceFromBottom,
				BookmarkStart.b("", 8),
				info.VertRelationTo,
				BookmarkStart.b("", 8),
				info.HorizRelationTo,
				BookmarkStart.b("", 8),
				info.HorizPositionAbs,
				BookmarkStart.b("", 8),
				info.HorizPositionEx,
				BookmarkStart.b("", 8),
				info.VertPositionAbs,
				BookmarkStart.b("", 8),
				info.VertPositionEx
			});
		}
		// The overlap setting is written only when overlap is disallowed, with a different value
		// for compatible formats.
		if (!info.AllowOverlap)
		{
			writer.WriteText(BookmarkStart.b("", 8), info.IsCompatible ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8));
		}
		if (info.IsRightToLeft)
		{
			writer.ᜌ(BookmarkStart.b("", 8));
		}
	}

	/// <summary>
	/// The properties are written in a fixed order: cell margins, alignment, indents, the six
	/// borders as key and value pairs, shading, auto-fit, padding and style options.
	/// </summary>
	private static void WriteTableExceptionProperties(RowFormatProperties info, Utf8RtfWriter writer, bool compatibilityMode)
	{
		writer.WriteTableWidth(BookmarkStart.b("", 5), info.CellMargins);
		writer.WriteText(BookmarkStart.b("", 5), info.Alignment);
		writer.WriteAttributeIfPresent(BookmarkStart.b("", 5), info.LeftIndent);
		writer.WriteAttributeIfPresent(BookmarkStart.b("", 5), info.RightIndent);
		writer.WriteBorders(BookmarkStart.b("", 5), info.IsCompatible, new object[]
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
			info.HorizontalBorder,
			BookmarkStart.b("", 5),
			info.VerticalBorder
		});
		writer.VisitNode(info.Shading);
		// The auto-fit element is added only outside compatibility mode and only when AutoFit is
		// false.
		if (!compatibilityMode && !(bool)info.AutoFit)
		{
			writer.WriteElement(BookmarkStart.b("", 5), new object[]
			{
				BookmarkStart.b("", 5),
				info.IsCompatible ? BookmarkStart.b("", 5) : BookmarkStart.b("", 5)
			});
		}
		// All four paddings go in one call, and the method name indicates that empty values are
		// left out.
		writer.WriteNonEmptyAttributes(BookmarkStart.b("", 5), info.TopPadding, info.LeftPadding, info.BottomPadding, info.RightPadding);
		writer.WriteText(BookmarkStart.b("", 5), info.StyleOptions);
	}
}

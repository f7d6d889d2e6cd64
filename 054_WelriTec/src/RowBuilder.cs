/// <summary>
/// Reads a table from the importer's ShapeAttributeReader into the document. BuildTable makes a new
/// Table the current object, creates one RowFormat shared by all rows, and calls AppendRowContent
/// while __n4e07408562bedb8b60ce05c1 accepts the value read at the start. AppendRowContent either
/// wraps floating content in a CellInfo, hands a matched name to a row, grid or paragraph reader,
/// or falls through to ReadRowContent, which can start a nested BuildTable. FinishTable copies the
/// collected preferred width onto the table and moves to the Table ancestor.
/// </summary>
internal class RowBuilder
{
    private RowBuilder()
    {
    }

    internal static void BuildTable(DocumentImporterBase context)
    {
        WelriTec.Document document = context.__n5feceb66ffc86f38d952786c();
        // Later steps cast CurrentObject back to Table, so this must be in place before the loop
        // starts.
        context.ReplaceCurrentObject(new WelriTec.Table(document));
        WelriTec.Formatting.RowFormat cellFmt = new WelriTec.Formatting.RowFormat(document);
        ShapeAttributeReader posTranslator = context.Owner();
        string stype = posTranslator.ecd();
        while (posTranslator.__n4e07408562bedb8b60ce05c1(stype))
        {
            AppendRowContent(context, cellFmt);
        }
        FinishTable(context, cellFmt);
    }

    internal static void AppendRowContent(DocumentImporterBase context, WelriTec.Formatting.RowFormat rowFormat)
    {
        ShapeAttributeReader posTranslator = context.Owner();
        // ecm is called at the start of every step, before floating content is checked.
        posTranslator.ecm();
        if (context.IsFloating())
        {
            CellInfo currRow = CellFactory.aafa(context, WelriTec.Documents.Markup.MarkupLevel.Row);
            context.ReplaceCurrentObject(currRow);
            while (posTranslator.__n4e07408562bedb8b60ce05c1(currRow.acdf()))
            {
                AppendRowContent(context, rowFormat);
            }
            // Floating content ends at a CustomXml ancestor, not at the table.
            context.MoveToAncestor(WelriTec.Documents.DocumentObjectType.CustomXml);
            return;
        }

        string stype = posTranslator.ecd();
        if (stype != null)
        {
            if (stype == WelriTec.Collections.ColumnCollection.b("", 18))
            {
                RowFormatBuilder.adib(rowFormat, context, false);
                ((WelriTec.Table)context.CurrentObject()).TableFormat.ImportContainer(rowFormat);
                return;
            }
            if (stype == WelriTec.Collections.ColumnCollection.b("", 18))
            {
                TableGridWriter.ReadGridColumns(posTranslator, ((WelriTec.Table)context.CurrentObject()).TableFormat);
                return;
            }
            if (stype == WelriTec.Collections.ColumnCollection.b("", 18))
            {
                RowFormatter.ApplyRowFormat(context, rowFormat);
                return;
            }
            if (stype == WelriTec.Collections.ColumnCollection.b("", 18))
            {
                // The Count - 1 indexing assumes the last section has a table whose last row has
                // at least one cell holding at least one item.
                WelriTec.TableRow row = context.__n5feceb66ffc86f38d952786c().LastSection.Tables[context.__n5feceb66ffc86f38d952786c().LastSection.Tables.Count - 1].LastRow;
                WelriTec.TableCell cell = row.Cells[row.Cells.Count - 1];
                WelriTec.Documents.Paragraph para = cell.Items[cell.Items.Count - 1] as WelriTec.Documents.Paragraph;
                if (para == null)
                {
                    para = cell.AddParagraph();
                }
                ParagraphInserter.mcx(context, para);
                return;
            }
        }
        ReadRowContent(context, rowFormat);
    }

    private static void FinishTable(DocumentImporterBase context, WelriTec.Formatting.RowFormat rowFormat)
    {
        WelriTec.Table table = (WelriTec.Table)context.CurrentObject();
        table.PreferredTableWidth = rowFormat.TablePreferredWidthInfo;
        context.MoveToAncestor(WelriTec.Documents.DocumentObjectType.Table);
    }

    private static void ReadRowContent(DocumentImporterBase context, WelriTec.Formatting.RowFormat rowFormat)
    {
        ShapeAttributeReader posTranslator = context.Owner();
        string stype2 = posTranslator.ecd();
        if (stype2 != null)
        {
            if (stype2 == WelriTec.Collections.ColumnCollection.b("", 9))
            {
                FinishTable(context, rowFormat);
                BuildTable(context);
                // After the nested table is read, a fresh Table becomes current so the enclosing
                // loop still finds a Table to cast.
                context.ReplaceCurrentObject(new WelriTec.Table(context.__n5feceb66ffc86f38d952786c()));
                return;
            }
            if (stype2 == WelriTec.Collections.ColumnCollection.b("", 9))
            {
                FinishTable(context, rowFormat);
                TableCloser.acfj(context);
                context.ReplaceCurrentObject(new WelriTec.Table(context.__n5feceb66ffc86f38d952786c()));
                return;
            }
            if (stype2 == WelriTec.Collections.ColumnCollection.b("", 9))
            {
                posTranslator.sqo();
                return;
            }
        }

        // No branch matched, so the value is read again and the same rowFormat is passed through
        // another nested loop of AppendRowContent.
        string stype = posTranslator.ecd();
        while (posTranslator.__n4e07408562bedb8b60ce05c1(stype))
        {
            AppendRowContent(context, rowFormat);
        }
    }
}

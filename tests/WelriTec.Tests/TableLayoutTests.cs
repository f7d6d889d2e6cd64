using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using WelriTec;
using WelriTec.Documents;
using Xunit;

namespace WelriTec.Tests
{
    public class TableLayoutTests
    {
        static Document OneTable()
        {
            Document doc = new Document();
            Section section = doc.AddSection();
            section.AddParagraph().AppendText("Before the table.");
            Table table = section.AddTable(true);
            table.ResetCells(1, 2);
            table.Rows[0].Cells[0].AddParagraph().AppendText("A1");
            table.Rows[0].Cells[1].AddParagraph().AppendText("B1");
            section.AddParagraph().AppendText("After the table.");
            return doc;
        }

        [Fact]
        public void TableDocumentLaysOutToOnePage()
        {
            Assert.Equal(1, OneTable().PageCount);
            Image[] pages = OneTable().SaveToImages(ImageType.Bitmap);
            Assert.Single(pages);
            Assert.NotNull(pages[0]);
        }

        static Document LongTable()
        {
            Document doc = new Document();
            Section section = doc.AddSection();
            Table table = section.AddTable(true);
            table.ResetCells(80, 2);
            for (int r = 0; r < 80; r++)
            {
                table.Rows[r].Cells[0].AddParagraph().AppendText("A" + r);
                table.Rows[r].Cells[1].AddParagraph().AppendText("B" + r);
            }
            return doc;
        }

        [Fact]
        public void LongTableContinuesOnTheNextPages()
        {
            int pageCount = LongTable().PageCount;
            Assert.True(pageCount > 1);
            Image[] pages = LongTable().SaveToImages(ImageType.Bitmap);
            Assert.Equal(pageCount, pages.Length);
            Assert.All(pages, page => Assert.NotNull(page));
        }

        // Rows of two cells, each cell holding several one-line paragraphs.
        static Document LinedTable(int rows, int lines)
        {
            Document doc = new Document();
            Section section = doc.AddSection();
            Table table = section.AddTable(true);
            table.ResetCells(rows, 2);
            for (int r = 0; r < rows; r++)
            {
                for (int line = 0; line < lines; line++)
                {
                    table.Rows[r].Cells[0].AddParagraph().AppendText("A" + r + "." + line);
                    table.Rows[r].Cells[1].AddParagraph().AppendText("B" + r + "." + line);
                }
            }
            return doc;
        }

        // The texts of the paragraphs laid out on the pages. The paginator and the laid-out blocks
        // are internal, so they are reached by reflection.
        static List<string> LaidOutTexts(Document doc)
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type paginatorType = typeof(Document).Assembly.GetType("DocumentPaginator");
            object paginator = Activator.CreateInstance(paginatorType, true);
            paginatorType.GetMethod("SetImageType", Any).Invoke(paginator, new object[] { ImageType.Bitmap });
            List<string> texts = new List<string>();
            foreach (object page in (IEnumerable)paginatorType.GetMethod("Initialize", Any).Invoke(paginator, new object[] { doc }))
            {
                Collect((IEnumerable)page.GetType().GetMethod("GetLayoutItems", Any).Invoke(page, null), texts, new HashSet<object>());
            }
            return texts;
        }

        static void Collect(IEnumerable blocks, List<string> texts, HashSet<object> seen)
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (blocks == null)
            {
                return;
            }
            foreach (object block in blocks)
            {
                if (block == null || !seen.Add(block))
                {
                    continue;
                }
                Type type = block.GetType();
                if (type.GetMethod("Owner", Any, null, Type.EmptyTypes, null)?.Invoke(block, null) is Paragraph paragraph
                    && paragraph.Text.Length > 0)
                {
                    // A paragraph's block holds its line blocks, which have the paragraph as owner too: counted once.
                    texts.Add(paragraph.Text);
                    continue;
                }
                Collect(type.GetMethod("Children", Any, null, Type.EmptyTypes, null)?.Invoke(block, null) as IEnumerable, texts, seen);
            }
        }

        [Fact]
        public void CellsOfSeveralLinesLayOutAcrossThePage()
        {
            // Cells are as wide as their columns: three rows of four lines a cell fit on one page.
            Assert.Equal(1, LinedTable(3, 4).PageCount);
        }

        [Fact]
        public void RowsSplitOverPagesKeepEveryLine()
        {
            Assert.True(LinedTable(40, 4).PageCount > 1);
            List<string> texts = LaidOutTexts(LinedTable(40, 4));
            Assert.Equal(40 * 4 * 2, texts.Count);
            Assert.Equal(texts.Count, new HashSet<string>(texts).Count);
        }

        [Fact]
        public void RowsTallerThanAPageKeepEveryLine()
        {
            // Each row's cells continue over more than two pages, so the row splits again on the
            // pages it continues on.
            List<string> texts = LaidOutTexts(LinedTable(2, 120));
            Assert.Equal(2 * 120 * 2, texts.Count);
            Assert.Equal(texts.Count, new HashSet<string>(texts).Count);

            // One tall cell beside a one-line cell, then short rows: the short cell's finished
            // rest ends the pages the tall row continues on.
            Document doc = new Document();
            Table table = doc.AddSection().AddTable(true);
            table.ResetCells(11, 2);
            for (int line = 0; line < 150; line++)
            {
                table.Rows[0].Cells[0].AddParagraph().AppendText("A0." + line);
            }
            table.Rows[0].Cells[1].AddParagraph().AppendText("B0");
            for (int r = 1; r < 11; r++)
            {
                table.Rows[r].Cells[0].AddParagraph().AppendText("A" + r);
                table.Rows[r].Cells[1].AddParagraph().AppendText("B" + r);
            }
            texts = LaidOutTexts(doc);
            Assert.Equal(150 + 1 + 10 * 2, texts.Count);
            Assert.Equal(texts.Count, new HashSet<string>(texts).Count);
        }

        [Fact]
        public void FixedLayoutTableBuiltInCodeLaysOut()
        {
            // A table built in code has no grid read from a file.
            Document doc = new Document();
            Table table = doc.AddSection().AddTable(true);
            table.ResetCells(2, 3);
            for (int r = 0; r < 2; r++)
            {
                for (int c = 0; c < 3; c++)
                {
                    table.Rows[r].Cells[c].AddParagraph().AppendText("C" + r + c);
                }
            }
            table.TableFormat.LayoutType = LayoutType.Fixed;
            Assert.Equal(1, doc.PageCount);
            List<string> texts = LaidOutTexts(doc);
            Assert.Equal(new[] { "C00", "C01", "C02", "C10", "C11", "C12" }, texts);
        }
    }
}

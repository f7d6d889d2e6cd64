/*
 * Emits formatting data for tables, rows, column grids and paragraphs through the nzz field, where
 * each nzz.ᜃ or nzz.ᜂ call is later matched by an argument-free nzz.ᜁ() call so that the calls
 * nest. The grid path turns cumulative positions, or an ArrayList of values, into rounded integer
 * strings. The row path picks a style name from the owning table or row, mapping ids back through
 * nzy.StyleNameIds. The paragraph path can write two random ids, writes format and items, and then
 * handles a column break; the item loop can skip ahead using the odh and odi fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class sprᬶ : IDisposable
{
    #region Methods ld

    #region Methods ld ope

    /// <summary>
    /// All three cases compute relation with the same call; any other HorizontalRelation value
    /// leaves relation null, and that null is passed on to nzz.ᜁ.
    /// </summary>
    private void ᜀ(HorizontalRelation A_0)
    {
        string relation = null;
        int rown = 5;

        switch (A_0)
        {
            case HorizontalRelation.Column:
                relation = ColumnCollection.b("", rown);
                break;
            case HorizontalRelation.Margin:
                relation = ColumnCollection.b("", rown);
                break;
            case HorizontalRelation.Page:
                relation = ColumnCollection.b("", rown);
                break;
        }

        nzz.ᜁ(ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)], relation);
    }

    /// <summary>
    /// Writes nothing when the owning table has a non-default format but an empty style name;
    /// otherwise the style name starts as ColumnCollection.b("", 0x12) and may be overridden by the
    /// row's owner table or by the table itself.
    /// </summary>
    private void ᜀ(RowFormat A_0)
    {
        string str2 = null;
        Table tableFormat = null;
        int rown = 0x12;

        if (A_0.OwnerBase != null && A_0.OwnerBase is Table)
        {
            tableFormat = A_0.OwnerBase as Table;
            if (tableFormat.DocxTableFormat.HasFormat
                && !tableFormat.DocxTableFormat.Format.IsDefault
                && string.IsNullOrEmpty(tableFormat.DocxTableFormat.StyleName))
            {
                return;
            }
        }

        str2 = ColumnCollection.b("", rown);

        if (null == tableFormat)
        {
            TableRow row = A_0.OwnerBase as TableRow;
            if (row != null && row.OwnerTable != null)
            {
                string str4 = row.OwnerTable.DocxTableFormat.StyleName;
                // For a row owner, a non-null TableStyleName takes precedence over
                // DocxTableFormat.StyleName, and a null result keeps the default string.
                if (row.OwnerTable.TableStyleName != null)
                {
                    str4 = ᜍ(row.OwnerTable.TableStyleName);
                }
                if (str4 != null)
                {
                    str2 = str4;
                }
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(tableFormat.DocxTableFormat.StyleName))
            {
                str2 = tableFormat.DocxTableFormat.StyleName;
            }
            // TableStyleName is checked after StyleName, so when both are set the mapped
            // TableStyleName wins.
            if (tableFormat.TableStyleName != null)
            {
                str2 = ᜍ(tableFormat.TableStyleName);
            }
        }

        nzz.ᜃ(ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)]);
        nzz.ᜀ(ColumnCollection.b("", rown), ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)], str2);
        nzz.ᜁ();
    }

    /// <summary>
    /// When A_0 appears as a value in nzy.StyleNameIds, a linear scan returns the first key holding
    /// that value; otherwise every occurrence of ColumnCollection.b("", 18) is removed from A_0.
    /// </summary>
    private string ᜍ(string A_0)
    {
        if (nzy.StyleNameIds.ContainsValue(A_0))
        {
            foreach (KeyValuePair<string, string> pair in nzy.StyleNameIds)
            {
                if (pair.Value == A_0)
                {
                    return pair.Key;
                }
            }
            return "";
        }
        return A_0.Replace(ColumnCollection.b("", 18), string.Empty);
    }

    /// <summary>
    /// 导出表格样式属性
    /// </summary>
    private void ᜁ(Table A_0)
    {
        // Each flag picks one of two strings; banded columns and banded rows use the opposite
        // choice to the other flags.
        string str = A_0.ApplyStyleForFirstColumn ? ColumnCollection.b("", 1) : ColumnCollection.b("", 0);
        string str2 = A_0.ApplyStyleForLastColumn ? ColumnCollection.b("", 1) : ColumnCollection.b("", 0);
        string str3 = A_0.ApplyStyleForLastRow ? ColumnCollection.b("", 1) : ColumnCollection.b("", 0);
        string str4 = A_0.ApplyStyleForBandedColumns ? ColumnCollection.b("", 0) : ColumnCollection.b("", 1);
        string str5 = A_0.ApplyStyleForBandedRows ? ColumnCollection.b("", 0) : ColumnCollection.b("", 1);
        string str6 = A_0.ApplyStyleForHeaderRow ? ColumnCollection.b("", 1) : ColumnCollection.b("", 0);
        // The parts are joined in the order banded columns, banded rows, last column, first
        // column, last row, header row, then a fixed tail; Convert.ToInt64 with base 2 throws
        // FormatException unless the whole string is binary digits.
        string s = str4 + str5 + str2 + str + str3 + str6 + ColumnCollection.b("", 1);

        // The formatted number is left-padded with '0' to at least four characters.
        s = string.Format(ColumnCollection.b("", 2), Convert.ToInt64(s, 2)).PadLeft(4, '0');

        nzz.ᜃ(ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)]);
        nzz.ᜀ(ColumnCollection.b("", 2), ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)], s);
        // After the combined value, the single flags are written one by one in the reverse of
        // their order in s.
        nzz.ᜀ(ColumnCollection.b("", 2), ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)], str6);
        nzz.ᜀ(ColumnCollection.b("", 2), ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)], str3);
        nzz.ᜀ(ColumnCollection.b("", 2), ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)], str);
        nzz.ᜀ(ColumnCollection.b("", 2), ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)], str2);
        nzz.ᜀ(ColumnCollection.b("", 2), ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)], str5);
        nzz.ᜀ(ColumnCollection.b("", 2), ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)], str4);
        nzz.ᜁ();
    }

    /// <summary>
    /// _ColumnWidths is preferred, and TableGrid is used only when there are no column widths.
    /// </summary>
    private void ᜀ(Table A_0)
    {
        nzz.ᜃ(ColumnCollection.b("", 9), odc[ColumnCollection.b("", 9)]);

        if (0 != A_0._ColumnWidths.Count)
        {
            ᜀ(A_0._ColumnWidths);
        }
        else if (0 != A_0.TableGrid.Count)
        {
            ᜀ(A_0.TableGrid);
        }

        // When bpy is set and TrackTableGrid is not empty, a nested block holding the value from
        // ofa() wraps the tracked grid; the two nzz.ᜁ() calls close the two nzz.ᜃ calls opened
        // here.
        if (A_0.bpy != null && 0 != A_0.TrackTableGrid.Count)
        {
            nzz.ᜃ(ColumnCollection.b("", 9), odc[ColumnCollection.b("", 9)]);
            nzz.ᜁ(ColumnCollection.b("", 9), odc[ColumnCollection.b("", 9)], ofa());
            nzz.ᜃ(ColumnCollection.b("", 9), odc[ColumnCollection.b("", 9)]);
            ᜀ(A_0.TrackTableGrid);
            nzz.ᜁ();
            nzz.ᜁ();
        }

        nzz.ᜁ();
    }

    /// <summary>
    /// Writes the gap between each pair of neighbouring positions, so n positions give n-1 widths;
    /// for example [0, 1440, 4320] writes 1440 and 2880, and an empty list throws at A_0[0].
    /// </summary>
    private void ᜀ(List<float> A_0)
    {
        float previousPosition = A_0[0], curPosition = 0;

        for (int i = 1; i < A_0.Count; i++)
        {
            curPosition = A_0[i];
            ᜀ(curPosition - previousPosition);
            previousPosition = curPosition;
        }
    }

    private void ᜀ(ArrayList A_0)
    {
        foreach (object item in A_0)
        {
            // Each item must be convertible by Convert.ToInt32, which throws for text that is not
            // a number.
            int num = Convert.ToInt32(item);
            ᜀ((float)num);
        }
    }

    private void ᜀ(float A_0)
    {
        // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
        int num = (int)Math.Round(A_0);
        int rown = 19;
        nzz.ᜃ(ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)]);
        nzz.ᜁ(ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)], num.ToString());
        nzz.ᜁ();
    }

    private void ᜀ(Paragraph A_0, bool A_1)
    {
        string id = null;
        int rown = 17;

        // A null paragraph throws, and an empty paragraph marked RemoveEmpty writes nothing at
        // all.
        if (A_0 == null)
        {
            throw new ArgumentException(ColumnCollection.b("", rown));
        }

        if (string.IsNullOrEmpty(A_0.Text) && A_0.RemoveEmpty)
        {
            return;
        }

        // A page break after the paragraph is handled by ᜁ(A_0) before the paragraph block opens,
        // and only when ᜀ((DocumentObject)A_0) returns false.
        if (A_0.Format.PageBreakAfter && !ᜀ((DocumentObject)A_0))
        {
            ᜁ(A_0);
        }

        nzz.ᜂ(ColumnCollection.b("", rown), ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)]);

        #region parentElemen
        // When odj is set, two random ids are written, and the first is stored under key odk in
        // the result of ᝍ(), replacing any earlier id so the latest paragraph wins.
        if (odj)
        {
            id = ᜪ();
            string textId = ᜩ();
            nzz.ᜀ(ColumnCollection.b("", rown), ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)], id);
            nzz.ᜀ(ColumnCollection.b("", rown), ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)], textId);

            if (odk != null)
            {
                if (!ᝍ().ContainsKey(odk))
                {
                    ᝍ().Add(odk, id);
                }
                else
                {
                    ᝍ()[odk] = id;
                }
            }
        }
        #endregion

        #region ParagraphStyle and ListFormat

        nzz.ᜃ(ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)]);
        ᜀ(A_0.Format, A_0);
        nzz.ᜁ();
        #endregion

        ᜀ(A_0.Items);
        nzz.ᜁ();

        // ocr and ocq are cleared after ᜡ() runs so they do not carry over into the next
        // paragraph.
        if (ocr != null || (ocq != null && ocq.Length > 0))
        {
            ᜡ();
            ocr = null;
            ocq = null;
        }

        // Column-break handling runs only after the paragraph block has been closed.
        ᜁ((IDocumentObject)A_0);
    }

    /// <summary>
    /// Produces a random value in [0, int.MaxValue), formatted, upper-cased and left-padded with
    /// '0' to at least eight characters; ᜩ differs only in the format string.
    /// </summary>
    private string ᜪ()
    {
        int rows = odm.Next(0, int.MaxValue);
        int rown = 2;
        return rows.ToString(ColumnCollection.b("", rown)).ToUpper().PadLeft(8, '0');
    }

    private string ᜩ()
    {
        int rows = odm.Next(0, int.MaxValue);
        int rown = 0;
        return rows.ToString(ColumnCollection.b("", rown)).ToUpper().PadLeft(8, '0');
    }

    private void ᜁ(IDocumentObject A_0)
    {
        int rown = 17;
        Paragraph paragraph = A_0 as Paragraph;
        // When the next sibling is a paragraph, a column Break is inserted at index 0 of its
        // items, which changes the document so the break is written with that paragraph; otherwise
        // the break is written at once in its own block.
        if (paragraph == null || !paragraph.Format.IsColumnBreakAfter)
            return;

        if (A_0.NextSibling is Paragraph)
        {
            Paragraph next = A_0.NextSibling as Paragraph;
            next.Items.Insert(0, new Break(next.Document, BreakType.ColumnBreak));
        }
        else
        {
            nzz.ᜃ(ColumnCollection.b("", rown), odc[ColumnCollection.b("", rown)]);
            ᜀ(BreakType.ColumnBreak);
            nzz.ᜁ();
        }
    }

    private void ᜀ(ParagraphItemCollection A_0)
    {
        if (A_0 == null || A_0.Count <= 0)
            return;

        // After ᜈ handles item i, a set odh moves i to its index so the loop resumes after it, for
        // example i=2 with odh at 5 continues at 6; a set odi moves i to one before its index so
        // that item is handled next; only forward jumps are taken and both fields are cleared.
        for (int i = 0; i < A_0.Count; i++)
        {
            ᜈ(A_0[i]);

            if (odh != null)
            {
                int fieldIndex = A_0.IndexOf(odh);
                if (fieldIndex >= i)
                    i = fieldIndex;
                odh = null;
            }

            if (odi != null)
            {
                int objectIndex = A_0.IndexOf(odi);
                if (objectIndex >= i)
                    i = objectIndex - 1;
                odi = null;
            }
        }
    }

    #endregion ope

    #endregion Methods
}

internal partial class sprᬶ : System.IDisposable
{
    /// <summary>
    /// Negative sides are skipped, but 0 is still written when the side's key is present. The sides
    /// go out in the order top, left, bottom, right, each gated by its own HasKey argument (2, 1,
    /// 3, 4). Each side writes the same sequence: nzz.ᜃ, a value call, a second call with a
    /// constant, then nzz.ᜁ() with no arguments.
    /// </summary>
    private void WritePaddings(WelriTec.Formatting.Paddings A_0)
    {
        if (A_0.Top >= 0f && A_0.HasKey(2))
        {
            this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)]);
            // The side is multiplied by 20 before this.ᜁ, so a Top of 5.4 is passed on as 108.
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)], this.ᜁ(A_0.Top * 20f));
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)], WelriTec.Collections.ColumnCollection.b("", 0));
            this.nzz.ᜁ();
        }
        if (A_0.Left >= 0f && A_0.HasKey(1))
        {
            this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)]);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)], this.ᜁ(A_0.Left * 20f));
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)], WelriTec.Collections.ColumnCollection.b("", 0));
            this.nzz.ᜁ();
        }
        if (A_0.Bottom >= 0f && A_0.HasKey(3))
        {
            this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)]);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)], this.ᜁ(A_0.Bottom * 20f));
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)], WelriTec.Collections.ColumnCollection.b("", 0));
            this.nzz.ᜁ();
        }
        if (A_0.Right >= 0f && A_0.HasKey(4))
        {
            this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)]);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)], this.ᜁ(A_0.Right * 20f));
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)], WelriTec.Collections.ColumnCollection.b("", 0));
            this.nzz.ᜁ();
        }
    }

    /// <summary>
    /// Only the final block affects output: it is written just when LayoutType is Fixed. It uses
    /// the same nzz.ᜃ, nzz.ᜁ(…), nzz.ᜁ() sequence as the other writers.
    /// </summary>
    private void WriteTableLayout(WelriTec.Formatting.RowFormat A_0, WelriTec.Table A_1)
    {
        if (A_1 != null && !A_1.DocxTableFormat.HasFormat)
        {
            if (A_1.PreferredTableWidth.ᜁ() == WelriTec.FtsWidth.Percentage)
            {
                A_1.PreferredTableWidth.ᜃ();
            }
        }
        else if (!A_0.IsAutoResized)
        {
            _ = A_0.Scaling;
        }
        if (A_0.LayoutType == WelriTec.Documents.LayoutType.Fixed)
        {
            this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 19), this.odc[WelriTec.Collections.ColumnCollection.b("", 19)]);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 19), this.odc[WelriTec.Collections.ColumnCollection.b("", 19)], WelriTec.Collections.ColumnCollection.b("", 19));
            this.nzz.ᜁ();
        }
    }

    /// <summary>
    /// Nothing is written unless at least one of values 108 or 110 is set on the row format. Once
    /// past that check, a background value and a texture value are always written.
    /// </summary>
    private void WriteRowShading(WelriTec.Formatting.RowFormat A_0)
    {
        if (!A_0.HasValue(108) && !A_0.HasValue(110))
        {
            return;
        }
        this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 15), this.odc[WelriTec.Collections.ColumnCollection.b("", 15)]);
        // An empty BackColor does not skip the entry; a constant string is written in place of the
        // colour passed through this.ᜀ.
        if (!(A_0.BackColor == System.Drawing.Color.Empty))
        {
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 15), this.odc[WelriTec.Collections.ColumnCollection.b("", 15)], this.ᜀ(A_0.BackColor));
        }
        else
        {
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 15), this.odc[WelriTec.Collections.ColumnCollection.b("", 15)], WelriTec.Collections.ColumnCollection.b("", 15));
        }
        // The texture is written with the four-argument nzz.ᜀ overload, after the background and
        // before the closing nzz.ᜁ().
        string s = this.ᜀ(A_0.TextureStyle);
        this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 15), WelriTec.Collections.ColumnCollection.b("", 15), this.odc[WelriTec.Collections.ColumnCollection.b("", 15)], s);
        this.nzz.ᜁ();
    }

    /// <summary>
    /// The block is written for every row with no check, and the border work between nzz.ᜃ and
    /// nzz.ᜁ() is done by this.ᜀ with the row's Borders and 8.
    /// </summary>
    private void WriteRowBorders(WelriTec.Formatting.RowFormat A_0)
    {
        this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 2), this.odc[WelriTec.Collections.ColumnCollection.b("", 2)]);
        this.ᜀ(A_0.Borders, 8);
        this.nzz.ᜁ();
    }

    /// <summary>
    /// A RowIndent of exactly 0 writes nothing at all.
    /// </summary>
    private void WriteRowIndent(WelriTec.Formatting.RowFormat A_0)
    {
        if (A_0.RowIndent == 0f)
        {
            return;
        }
        this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)]);
        int s;
        if (A_0.HasKey(4340) || A_0.RowIndent != 0f)
        {
            // Math.Round without a MidpointRounding argument rounds halves to even. An indent of
            // 0.125 gives 2.5 and is written as 2, while 0.375 gives 7.5 and is written as 8.
            s = (int)System.Math.Round((double)(A_0.RowIndent * 20f));
        }
        else
        {
            s = (int)System.Math.Round((double)(A_0.LeftIndent * 20f));
        }
        // The integer is written with ToString(), so it is formatted by the current culture.
        this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)], s.ToString());
        this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)], WelriTec.Collections.ColumnCollection.b("", 12));
        this.nzz.ᜁ();
    }

    /// <summary>
    /// -1 acts as the unset value here. Any spacing above it is written, including 0, so spacing
    /// 0.5 is passed on as 10.
    /// </summary>
    private void WriteCellSpacing(WelriTec.Formatting.RowFormat A_0)
    {
        if (A_0.CellSpacingEx > -1f)
        {
            this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 2), this.odc[WelriTec.Collections.ColumnCollection.b("", 2)]);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 2), this.odc[WelriTec.Collections.ColumnCollection.b("", 2)], this.ᜁ(A_0.CellSpacingEx * 20f));
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 2), this.odc[WelriTec.Collections.ColumnCollection.b("", 2)], WelriTec.Collections.ColumnCollection.b("", 2));
            this.nzz.ᜁ();
        }
    }

    /// <summary>
    /// The width kind returned by PreferredTableWidth.ᜁ() decides what goes between nzz.ᜃ and
    /// nzz.ᜁ(). A kind not listed in the switch still opens and closes the block, with nothing
    /// written between.
    /// </summary>
    private void WriteTableWidth(WelriTec.Table A_0)
    {
        this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 14), this.odc[WelriTec.Collections.ColumnCollection.b("", 14)]);
        switch (A_0.PreferredTableWidth.ᜁ())
        {
            // None and Auto share one branch and write two constant values, no number.
            case WelriTec.FtsWidth.None:
            case WelriTec.FtsWidth.Auto:
                this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 14), this.odc[WelriTec.Collections.ColumnCollection.b("", 14)], WelriTec.Collections.ColumnCollection.b("", 14));
                this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 14), this.odc[WelriTec.Collections.ColumnCollection.b("", 14)], WelriTec.Collections.ColumnCollection.b("", 14));
                break;
            case WelriTec.FtsWidth.Percentage:
                // Percentages are scaled by 50 rather than 20, so 80 is passed on as 4000.
                this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 14), this.odc[WelriTec.Collections.ColumnCollection.b("", 14)], this.ᜁ(A_0.PreferredTableWidth.ᜃ() * 50f));
                this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 14), this.odc[WelriTec.Collections.ColumnCollection.b("", 14)], WelriTec.Collections.ColumnCollection.b("", 14));
                break;
            case WelriTec.FtsWidth.Point:
                // Point widths are passed through this.ᜁ unscaled, unlike the other sizes in this
                // class, which are multiplied by 20.
                this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 14), this.odc[WelriTec.Collections.ColumnCollection.b("", 14)], this.ᜁ(A_0.PreferredTableWidth.ᜃ()));
                this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 14), this.odc[WelriTec.Collections.ColumnCollection.b("", 14)], WelriTec.Collections.ColumnCollection.b("", 14));
                break;
        }
        this.nzz.ᜁ();
    }

    private void WriteRowAlignment(WelriTec.Formatting.RowFormat A_0)
    {
        // For a right-to-left row, an extra nzz.ᜃ and nzz.ᜁ() pair is written before the alignment
        // block.
        if (A_0.Bidi)
        {
            this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 4), this.odc[WelriTec.Collections.ColumnCollection.b("", 4)]);
            this.nzz.ᜁ();
        }
        this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 4), this.odc[WelriTec.Collections.ColumnCollection.b("", 4)]);
        switch (A_0.HorizontalAlignment)
        {
            case WelriTec.Documents.RowAlignment.Center:
                this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 4), WelriTec.Collections.ColumnCollection.b("", 4), this.odc[WelriTec.Collections.ColumnCollection.b("", 4)], WelriTec.Collections.ColumnCollection.b("", 4));
                break;
            case WelriTec.Documents.RowAlignment.Right:
                this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 4), WelriTec.Collections.ColumnCollection.b("", 4), this.odc[WelriTec.Collections.ColumnCollection.b("", 4)], WelriTec.Collections.ColumnCollection.b("", 4));
                break;
            // Every alignment other than Center and Right, Left included, falls into this branch.
            default:
                this.nzz.ᜀ(WelriTec.Collections.ColumnCollection.b("", 4), WelriTec.Collections.ColumnCollection.b("", 4), this.odc[WelriTec.Collections.ColumnCollection.b("", 4)], WelriTec.Collections.ColumnCollection.b("", 4));
                break;
        }
        this.nzz.ᜁ();
    }

    /// <summary>
    /// Every value from here to the first nzz.ᜁ() is written into the single block opened on the
    /// next line. The variable s is reused for each value.
    /// </summary>
    private void WriteTablePositioning(WelriTec.Formatting.RowFormat.TablePositioning A_0)
    {
        this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)]);
        string s = null;
        // Horizontal and vertical offsets are each written only when kjd reports their flag (61 or
        // 62) as set, so a set offset of 0 is still written.
        if (A_0.kjd(61))
        {
            s = this.ᜁ(A_0.HorizPositionEx * 20f);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)], s);
        }
        if (A_0.kjd(62))
        {
            s = this.ᜁ(A_0.VertPositionEx * 20f);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)], s);
        }
        // The top and bottom distances are skipped when 0, but left and right are written in every
        // case. For example, a left distance of 9 is passed on as 180.
        if (A_0.DistanceFromTop != 0f)
        {
            s = this.ᜁ(A_0.DistanceFromTop * 20f);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)], s);
        }
        if (A_0.DistanceFromBottom != 0f)
        {
            s = this.ᜁ(A_0.DistanceFromBottom * 20f);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)], s);
        }
        s = this.ᜁ(A_0.DistanceFromLeft * 20f);
        this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)], s);
        s = this.ᜁ(A_0.DistanceFromRight * 20f);
        this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)], s);
        // The vertical relation is always written. The horizontal relation, horizontal position
        // and vertical position are written only when they differ from Margin, Left and None
        // respectively.
        this.WriteVerticalRelation(A_0.VertRelationTo);
        if (A_0.HorizRelationTo != WelriTec.HorizontalRelation.Margin)
        {
            this.ᜀ(A_0.HorizRelationTo);
        }
        if (A_0.HorizPositionAbs != WelriTec.HorizontalPosition.Left)
        {
            this.WriteHorizontalPosition(A_0.HorizPositionAbs);
        }
        if (A_0.VertPositionAbs != WelriTec.VerticalPosition.None)
        {
            this.WriteVerticalPosition(A_0.VertPositionAbs);
        }
        this.nzz.ᜁ();
        // The overlap entry is a separate block written after the positioning block closes, and
        // only when TableOverlap is false.
        if (!A_0.TableOverlap)
        {
            this.nzz.ᜃ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)]);
            this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 12), this.odc[WelriTec.Collections.ColumnCollection.b("", 12)], WelriTec.Collections.ColumnCollection.b("", 12));
            this.nzz.ᜁ();
        }
    }

    /// <summary>
    /// Only Center, Right, Inside and Outside set s. Any other value, such as Left, leaves s null,
    /// and that null is still passed to the write call. WriteTablePositioning calls this only when
    /// the value is not Left.
    /// </summary>
    private void WriteHorizontalPosition(WelriTec.HorizontalPosition A_0)
    {
        string s = null;
        switch (A_0)
        {
            case WelriTec.HorizontalPosition.Center:
                s = WelriTec.Collections.ColumnCollection.b("", 0);
                break;
            case WelriTec.HorizontalPosition.Right:
                s = WelriTec.Collections.ColumnCollection.b("", 0);
                break;
            case WelriTec.HorizontalPosition.Inside:
                s = WelriTec.Collections.ColumnCollection.b("", 0);
                break;
            case WelriTec.HorizontalPosition.Outside:
                s = WelriTec.Collections.ColumnCollection.b("", 0);
                break;
        }
        this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 0), this.odc[WelriTec.Collections.ColumnCollection.b("", 0)], s);
    }

    /// <summary>
    /// The write call runs for every value. Values outside the five cases reach it with s still
    /// null, and WriteTablePositioning calls this only when the value is not None.
    /// </summary>
    private void WriteVerticalPosition(WelriTec.VerticalPosition A_0)
    {
        string s = null;
        switch (A_0)
        {
            case WelriTec.VerticalPosition.Top:
                s = WelriTec.Collections.ColumnCollection.b("", 3);
                break;
            case WelriTec.VerticalPosition.Center:
                s = WelriTec.Collections.ColumnCollection.b("", 3);
                break;
            case WelriTec.VerticalPosition.Bottom:
                s = WelriTec.Collections.ColumnCollection.b("", 3);
                break;
            case WelriTec.VerticalPosition.Inside:
                s = WelriTec.Collections.ColumnCollection.b("", 3);
                break;
            case WelriTec.VerticalPosition.Outside:
                s = WelriTec.Collections.ColumnCollection.b("", 3);
                break;
        }
        this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 3), this.odc[WelriTec.Collections.ColumnCollection.b("", 3)], s);
    }

    /// <summary>
    /// Unlike the two position writers, this runs for every table from WriteTablePositioning. Only
    /// Margin, Page and Paragraph set s, and any other relation passes null to the write call.
    /// </summary>
    private void WriteVerticalRelation(WelriTec.VerticalRelation A_0)
    {
        string s = null;
        switch (A_0)
        {
            case WelriTec.VerticalRelation.Margin:
                s = WelriTec.Collections.ColumnCollection.b("", 3);
                break;
            case WelriTec.VerticalRelation.Page:
                s = WelriTec.Collections.ColumnCollection.b("", 3);
                break;
            case WelriTec.VerticalRelation.Paragraph:
                s = WelriTec.Collections.ColumnCollection.b("", 3);
                break;
        }
        this.nzz.ᜁ(WelriTec.Collections.ColumnCollection.b("", 3), this.odc[WelriTec.Collections.ColumnCollection.b("", 3)], s);
    }
}

/*
 * Saves and restores text-wrap state around a nested layout pass, works out the rectangle that a
 * laid-out table or text box occupies, and shifts it vertically for absolute bottom or centre
 * placement. PushLayoutState and PopLayoutState share four parallel stacks, so pushes and pops
 * must pair up in the same order. LayoutTextBox widens the measured rectangle for cell spacing, or
 * replaces it with the bounds of the rotated box, then stores it in xdh.bgs and
 * GeometryHelper.cuy. It may then call PositionTableVertically, which takes page margins from the
 * enclosing section through GetSectionMargins.
 */
using System.Drawing;
using System;
using System.Collections.Generic;

using WelriTec;
using System.Drawing.Drawing2D;

using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.Charts;

using WelriTec.Fields.Charts;
using WelriTec.Reporting;
using WelriTec.Formatting.Revisions;
using WelriTec.Exporting.XAML;

using System.Linq;
internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Pushes the two wrap lists and the static rectangle and style lists, then installs empty
    /// lists so the nested layout starts without the outer wrap regions; the scz list is saved but
    /// not cleared.
    /// </summary>
    void PushLayoutState()
    {
            xdp.Push(csn().nrt().scy());
            xdq.Push(csn().nrt().scz());
            xds.Push(DocumentLayouter2.jtu);
            xdr.Push(DocumentLayouter2.jtv);
            csn().nrt().sct(new List<WrapInfo>());
            DocumentLayouter2.jtu=new List<System.Drawing.RectangleF>();
            DocumentLayouter2.jtv=new List<TextWrappingStyle>();
    }
    /// <summary>
    /// Each stack is checked on its own, so a pop with nothing saved keeps the current value
    /// instead of throwing; the xdp entry goes back through sct and the xdq entry through scq.
    /// </summary>
    void PopLayoutState()
    {
            if(xdp.Count>0)
                csn().nrt().sct((List<WrapInfo>)xdp.Pop());
            if(xdq.Count>0)
                csn().nrt().scq((List<WrapInfo>)xdq.Pop());
            if(xds.Count>0)
                DocumentLayouter2.jtu=(List<System.Drawing.RectangleF>)xds.Pop();
            if(xdr.Count>0)
                DocumentLayouter2.jtv=(List<TextWrappingStyle>)xdr.Pop();
    }
    void LayoutTextBox()
    {
            PointF[] s;
            PointF @as;
            float dc, @do, id, @if;

            RectangleF a = GeometryHelper.cwo();
            float b = 0, c = 0, d = 0, e = 0, f = 0;
            // With cell spacing the rectangle gains the spacing on both sides plus half of each
            // outer border; spacing 2 and 1-point borders give X -= 0.5 and Width += 5.
            if(xdh.TableFormat.CellSpacingEx>0)
            {
                b = xdh.TableFormat.CellSpacingEx * 2;
                c = xdh.TableFormat.Borders.Left.LineWidth / 2;
                d = xdh.TableFormat.Borders.Right.LineWidth / 2;
                e = xdh.TableFormat.Borders.Top.LineWidth / 2;
                f = xdh.TableFormat.Borders.Bottom.LineWidth / 2;
            }
            a.X -= c;
            a.Y -= e;
            a.Width += b + c + d;
            a.Height += b + e + f;
            // For a rotated text box, the spacing-adjusted rectangle is discarded and replaced by
            // the axis-aligned bounds of the rotated box.
            if(xdh.IsTextBox&&xdh.TextBoxFormat.Rotation!=0f)
            {
                RectangleF p = GeometryHelper.cwo();
                if(xdh.TextBoxFormat.IsFitShapeToText)
                    p.Height = Math.Max(p.Height, xdh.TextBoxFormat.Height);
                s = new PointF[]
                {
                    p.Location,
                    new PointF(p.Right, p.Y),
                    new PointF(p.X, p.Bottom),
                    new PointF(p.Right, p.Bottom)
                };
                // The pivot is the box centre unless the wrapping style is the default one, in
                // which case X is offset by half the height instead of half the width.
                if(xdh.TextBoxFormat.TextWrappingStyle !=
                default(TextWrappingStyle))
                    @as = new PointF(p.X+p.Width/2,
                    p.Y+p.Height/2);
                else
                    @as = new PointF(p.X+p.Height/2,
                    p.Y+p.Height/2);

                // Translating to the pivot, rotating, then translating back turns the four corners
                // by Rotation degrees around the pivot.
                Matrix g=new Matrix();
                g.Translate(@as.X, @as.Y);
                g.Rotate(xdh.TextBoxFormat.Rotation);
                g.Translate(-@as.X, -@as.Y);
                g.TransformPoints(s);
                g.Dispose();
                // Min and max over the corners give the bounding box; a 100x40 box at the origin
                // turned 90 degrees about (50,20) yields (30,-30,40,100).
                dc = s[0].X;
                @do = s[0].Y;
                id = s[0].X;
                @if = s[0].Y;
                foreach(PointF @in in s)
                {
                    dc = Math.Min(dc, @in.X);
                    id = Math.Max(id, @in.X);
                    @do = Math.Min(@do, @in.Y);
                    @if = Math.Max(@if, @in.Y);
                }
                a = new RectangleF(dc, @do, id - dc, @if - @do);
            }
            xdh.bgs=a;
            GeometryHelper.cuy(a);
            // Vertical adjustment runs only for an unsplit item placed absolutely.
            if(!GetItemState().IsSplitted&&GetItemState().UseAbsolutePosition)
                PositionTableVertically();
    }
    /// <summary>
    /// Moves the box inside the page using the format's Width and Height; a box at X 580 and width
    /// 50 on a 600-wide page moves to X 550.
    /// </summary>
    RectangleF ClampToPage(TextBoxFormat A_0, RectangleF A_1)
    {
            float a=A_1.X;
            float b=A_1.Y;
            float c = csn().nrt().sdd().PageSize.Width;
            float d = csn().nrt().sdd().PageSize.Height;
            if(A_1.X < 0)
                a=0;
            if(A_1.Y<0)
                b=0;
            if(A_1.X+A_0.Width>c)
                a=c-A_0.Width;
            if(A_1.Y+A_0.Height>d)
                b=d-A_0.Height;
            // The size of A_1 is kept, and an empty rectangle means no move was needed.
            if(a!=A_1.X||b!=A_1.Y)
                return new RectangleF(a, b, A_1.Width, A_1.Height);
            return new RectangleF();
    }
    void PositionTableVertically()
    {
            // Only a vertical offset is computed, since a stays 0.
            float a = 0, b = 0;
            MarginsF p = GetDefaultMargins();
            float dc = 0;
            if(p != null)
            {
                RectangleF nl=
                ((LayoutContext)cse).iit();
                dc=
                nl.Height+p.Top+p.Bottom;
            }
            RectangleF id=
            GeometryHelper.cwo();
            // b is the gap below the item: to the bottom of the context area, or else to the
            // height plus margins; a context bottom of 700 and an item bottom of 500 give 200.
            if(id.Height<((LayoutContext)cse).iit().Height
            &&xdh.TableFormat.Positioning.VertRelationTo!=VerticalRelation.Page)
            {
                RectangleF nl1=((LayoutContext)cse).iit();
                b=nl1.Bottom-GeometryHelper.cwo().Bottom;
            }
            else if(GeometryHelper.cwo().Height<dc)
            {
                b=
                dc-GeometryHelper.cwo().Bottom;
            }
            // Leaves unless it is a text box with a non-default absolute position that is not
            // relative to the page.
            if(b==0||xdh.IsTextBox||(xdh.OwnerTextBody is TableCell
            &&((TableCell)xdh.OwnerTextBody).Owner.Owner is Table
            &&!((Table)((TableCell)xdh.OwnerTextBody).Owner.Owner).IsSDTTable))
            {
                if(!xdh.IsTextBox
                ||xdh.TableFormat.Positioning.VertRelationTo==VerticalRelation.Page
                ||xdh.TableFormat.Positioning.VertPositionAbs==default(VerticalPosition))
                    return;
            }
            // Bottom and Outside shift by the whole gap, while Center shifts by half of it.
            if(xdh.TableFormat.Positioning.VertPositionAbs==
            VerticalPosition.Bottom
            ||xdh.TableFormat.Positioning.VertPositionAbs==
            VerticalPosition.Outside)
            {
                GeometryHelper.cvz(a, b, false);
                return;
            }
            if(xdh.TableFormat.Positioning.VertPositionAbs==
            VerticalPosition.Center)
                GeometryHelper.cvz(a, b/2, false);
    }
    MarginsF GetDefaultMargins()
    {
            Section a=null;
            return GetSectionMargins(ref a);
    }

    /// <summary>
    /// Returns null and leaves A_0 unchanged when neither Owner nor ClonedOwner exists, or when no
    /// Section is found up the owner chain.
    /// </summary>
    MarginsF GetSectionMargins(ref Section A_0)
    {
            MarginsF a = null;
            IDocumentObject b=
            xdh.Owner;
            if(b == null)
                b=
            xdh.ClonedOwner;
            if(b == null)
                return a;
            while(b.DocumentObjectType !=
            DocumentObjectType.Section&&b.Owner != null)
                b=
            b.Owner;
            if(b.DocumentObjectType ==
            DocumentObjectType.Section)
            {
                Section c=
                b as Section;
                if(c != null)
                {
                    a=
                    c.PageSetup.Margins;
                    A_0=c;
                }
            }
            return a;
    }
}

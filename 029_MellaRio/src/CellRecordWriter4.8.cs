/*
 * Lays out a requested span of grid rows or columns into a ShapeGroup, and flattens Blocks into an
 * enumerable sequence. LayoutRows and LayoutColumns each follow the same steps. They reset the
 * shared offsets and return early on a negative or out-of-range start. They total scaled column
 * widths and row heights into the ref rectangle and store a merged range on Bounds. They call
 * LayoutLine per row while Bounds.avvd accumulates row heights, then paginate and finish through
 * Bounds with avwp cleared. LayoutIterator walks Results, yields each childless Block, and
 * otherwise shifts a Block's children by its own offsets and yields what Owner.EnumerateRows
 * produces for them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections;
using System.Xml.Serialization;
using System.Threading;
using Microsoft.Win32;
internal partial class CellRecordWriter4: CanvasTarget
{
/// <summary>
/// Returns the group stored in Bounds.avuu. A_0 receives a size of a by b at origin 0,0; on an
/// early return it gets a zero size and its X and Y are left untouched.
/// </summary>
public ShapeGroup LayoutRows(ref System.Drawing.RectangleF A_0)
{
int d,e,g,l,n,o;
float a,b;
    ShapeGroup c;
    double i;
    PageBounds2 r;
    a=0;
    b=0;
    c=new ShapeGroup();
    Bounds.avuu=c;
    aypa=0;
    leftOffset=0;
    Bounds.avvc=0;
    Bounds.avvd=0;
    A_0.Width=0;
    A_0.Height=0;
    // Nothing is laid out when aypn or aypo is negative, or when aypn is at or past bounds.akuy.
    if ( aypn < 0 || aypo < 0 )
    {
        return c;
    }
    if (aypn >= bounds.akuy)
    {
        return c;
    }
    // Width sums columns aypn..aypo, each as aeat times 72 times aypi[0]; for example aeat 1.5
    // with aypi[0] 2 adds 216.
    for ( d=aypn; d <= aypo; d ++ )
    {
        a +=((float)(ayou.jsq().aeat(d)*72*aypi[0]));
    }
    for ( e=bounds.akux; e <= bounds.akuz; e ++ )
    {
        b +=((float)(ayou.jsq().aeac(e)*72*aypi[1]));
    }
    // Height covers rows akux..akuz plus the rows of aypl..aypm outside that range, so overlapping
    // rows count once. A negative aypl stops this loop at once and adds nothing.
    for ( g=aypl; g <= aypm; g ++ )
    {
        if (g < 0)
        {
            break;
        }
        if (g < bounds.akux || g > bounds.akuz)
        {
            b +=((float)(ayou.jsq().aeac(g)*72*aypi[1]));
        }
    }
    Bounds.avuw=bounds.akux;
    // The early return guarantees aypn is below akuy, so Min yields aypn and the range starts at
    // the requested column.
    Bounds.avux=Math.Min(bounds.akuy,aypn);
    Bounds.avuy=bounds.akuz;
    Bounds.avuz=Math.Max(bounds.akva,aypo);
    Bounds.avvy=ayou.jsq();
    Bounds.avwz();
    Bounds.avww();
    Bounds.avxa();
    Bounds.avxj();
    // avwp stays true through layout and pagination and is cleared just before returning.
    Bounds.avwp=true;
    aypa=0;
    leftOffset=0;
    Bounds.avwk=aypi;
    // Rows outside akux..akuz are laid out first, then the akux..akuz rows. Bounds.avvd holds the
    // running sum of scaled heights of the rows already laid out.
    for ( l=aypl; l <= aypm; l ++ )
    {
        if (l < 0)
        {
            break;
        }
        if (l >= bounds.akux && l <= bounds.akuz)
        {
            continue;
        }
    i=ayou.jsq().aeac(l);
    LayoutLine(l,bounds.akux,aypn,bounds.akuz,aypo);
    Bounds.avvd+=((float)(i*72*aypi[1]));
    }
    for ( n=bounds.akux; n <= bounds.akuz; n ++ )
    {
    i=ayou.jsq().aeac(n);
    LayoutLine(n,bounds.akux,aypn,bounds.akuz,aypo);
    Bounds.avvd+=((float)(i*72*aypi[1]));
    }
    // The requested columns are recorded in Markers.ColumnIndexes, while LayoutColumns records
    // rows in Markers.RowIndexes instead.
    for ( o=aypn; o <= aypo; o ++ )
    {
        Markers.ColumnIndexes.Add(o);
    }
    A_0.X=0;
    A_0.Y=0;
    A_0.Width=(((float)a));
    A_0.Height=(((float)b));
    // Pagination uses the merged range stored on Bounds, not the raw requested indexes.
    r=new PageBounds2(Bounds.avuw,Bounds.avux,Bounds.avuy,Bounds.avuz);
    this.PaginateShapes(r,true);
    Bounds.avwx(leftOffset,aypa,this);
    Bounds.avwu(leftOffset,aypa,this);
    Bounds.avxb();
    Bounds.avxd();
    Bounds.avwu(0,0);
    Bounds.avxk();
    Bounds.avwp=false;
    return c;
}

/// <summary>
/// Mirrors LayoutRows with rows as the requested span: it returns early when aypl or aypm is
/// negative, or when aypl is at or past bounds.akux.
/// </summary>
public ShapeGroup LayoutColumns(ref System.Drawing.RectangleF A_0)
{
int d,e,g,i;
float a,b;
    ShapeGroup c;
    double l;
    PageBounds2 n;
    a=0;
    b=0;
    c=new ShapeGroup();
    Bounds.avuu=c;
    aypa=0;
    leftOffset=0;
    Bounds.avvc=0;
    Bounds.avvd=0;
    A_0.Width=0;
    A_0.Height=0;
    if ( aypl < 0 || aypm < 0 )
    {
        return c;
    }
    if (aypl >= bounds.akux)
    {
        return c;
    }
    // Width covers columns akuy..akva plus aypn..aypo, the latter stopping at the first negative
    // index. Columns in both ranges are added once per range.
    for ( d=bounds.akuy; d <= bounds.akva; d ++ )
    {
        a +=((float)(ayou.jsq().aeat(d)*72*aypi[0]));
    }
    for ( e=aypn; e <= aypo; e ++ )
    {
        if (e < 0)
        {
            break;
        }
        a +=((float)(ayou.jsq().aeat(e)*72*aypi[0]));
    }
    for ( g=aypl; g <= aypm; g ++ )
    {
        if (g < 0)
        {
            break;
        }
        b +=((float)(ayou.jsq().aeac(g)*72*aypi[1]));
    }
    A_0.X=0;
    A_0.Y=0;
    A_0.Width=(((float)a));
    A_0.Height=(((float)b));
    // After the early return aypl is below akux, so the range starts at aypl and ends at the
    // larger of aypm and akuz.
    Bounds.avuw=Math.Min(aypl,bounds.akux);
    Bounds.avux=bounds.akuy;
    Bounds.avuy=Math.Max(aypm,bounds.akuz);
    Bounds.avuz=bounds.akva;
    Bounds.avvy=ayou.jsq();
    Bounds.avwz();
    Bounds.avww();
    Bounds.avxa();
    Bounds.avxj();
    leftOffset=0;
    aypa=0;
    Bounds.avwk=aypi;
    Bounds.avwp=true;
    // Each requested row is recorded in Markers.RowIndexes and laid out against the span
    // aypl..aypm by akuy..akva, with avvd advancing by its scaled height.
    for ( i=aypl; i <= aypm; i ++ )
    {
    l=ayou.jsq().aeac(i);
    Markers.RowIndexes.Add(i);
    LayoutLine(i,aypl,bounds.akuy,aypm,bounds.akva);
    Bounds.avvd+=((float)(l*72*aypi[1]));
    }
    A_0.Width=(((float)a));
    A_0.Height=(((float)b));
    n=new PageBounds2(Bounds.avuw,Bounds.avux,Bounds.avuy,Bounds.avuz);
    this.PaginateShapes(n,true);
    Bounds.avwx(leftOffset,aypa,this);
    Bounds.avwu(leftOffset,aypa,this);
    Bounds.avxb();
    Bounds.avxd();
    Bounds.avwu(0,0);
    Bounds.avxk();
    Bounds.avwp=false;
    return c;
}

/// <summary>
/// Each call builds a fresh ClipRegion from ayow.Bounds.
/// </summary>
public ClipRegion CreateCursor()
{
ClipRegion a;
    a=new ClipRegion(ayow.Bounds);
    return a;
}
/// <summary>
/// State values: 0 not started, -2 as passed to the constructor for an instance that may serve as
/// its own enumerator, 1 reading Results, 3 draining the child enumerator, 4 paused after a child,
/// 5 paused after a childless block, -1 finished or running.
/// </summary>
private sealed class LayoutIterator: System.Collections.Generic.IEnumerable<Block>,System.Collections.Generic.IEnumerator<Block>
{
private Block current;
private int state;
private int ownerThreadId;
public CellRecordWriter4 Owner;
public System.Collections.ArrayList Results;
public System.Collections.ArrayList ResultsParameter;
public Block Node;
public Block ChildItem;
public System.Collections.IEnumerator SourceEnumerator;
public System.IDisposable SourceDisposable;
public System.Collections.Generic.IEnumerator<Block> ChildEnumerator;
        [DebuggerHidden]
        System.Collections.Generic.IEnumerator<Block> System.Collections.Generic.IEnumerable<Block>.GetEnumerator()
        {
    CellRecordWriter4.LayoutIterator a;
        // The instance is reused only on the thread that created it and only while still in state
        // -2. Any other call gets a fresh iterator sharing Owner.
        if ((state == -2)
          && (Thread.CurrentThread.ManagedThreadId == ownerThreadId))
        {
        state=0;
        a=this;
        }
        else
        {
            a=new CellRecordWriter4.LayoutIterator(0) {Owner=Owner};
        }
        // Results is copied from ResultsParameter so each enumerator walks the list given to the
        // enumerable.
        a.Results=ResultsParameter;
        return (System.Collections.Generic.IEnumerator<Block>)a;
        }

        [DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<Block>)this).GetEnumerator();
        }

        bool System.Collections.IEnumerator.MoveNext()
        {
        bool n = false;
            try
            {
                bool resumeChild = false;
                // Case 4 resumes the child enumerator and case 5 moves on to the next source
                // block; any other state ends enumeration.
                switch (this.state)
                {
                    case 0:
                        this.state=-1;
                        this.SourceEnumerator=this.Results.GetEnumerator();
                        this.state=1;
                        break;
                    case 4:
                        this.state=3;
                        resumeChild=true;
                        break;
                    case 5:
                        this.state=1;
                        break;
                    default:
                        n=true;
                        return false;
                }
                while (true)
                {
                    if (resumeChild)
                    {
                        if (this.ChildEnumerator.MoveNext())
                        {
                            this.ChildItem=this.ChildEnumerator.Current;
                            this.current=this.ChildItem;
                            this.state=4;
                            n=true;
                            return true;
                        }
                        this.DisposeChild();
                        resumeChild=false;
                    }
                    if (!this.SourceEnumerator.MoveNext())
                    {
                        this.DisposeSource();
                        n=true;
                        return false;
                    }
                    this.Node=(Block)this.SourceEnumerator.Current;
                    // A block with no children is yielded as itself. Blocks with one or more
                    // children are flattened.
                    if (this.Node.iza == null || this.Node.iza.Count == 0)
                    {
                        this.current=this.Node;
                        this.state=5;
                        n=true;
                        return true;
                    }
                    // Owner.ayqu is set to the block being flattened before its children are
                    // enumerated.
                    this.Owner.ayqu=this.Node;
                    System.Collections.IEnumerator children=this.Node.iza.GetEnumerator();
                    try
                    {
                        // Each child is shifted in place by adding the parent's izj, izi, izh and
                        // izk to its own through izl, so enumerating the same Results again shifts
                        // them again.
                        while (children.MoveNext())
                        {
                            Block a=(Block)children.Current;
                            a.izl(this.Node.izj() + a.izj(), this.Node.izi() + a.izi(), this.Node.izh() + a.izh(), this.Node.izk() + a.izk());
                        }
                    }
                    finally
                    {
                        System.IDisposable e=children as System.IDisposable;
                        if (e != null)
                        {
                            e.Dispose();
                        }
                    }
                    // EnumerateRows on Owner supplies the blocks yielded for this parent's
                    // children.
                    this.ChildEnumerator=this.Owner.EnumerateRows(this.Node.iza).GetEnumerator();
                    this.state=3;
                    resumeChild=true;
                }
            }
            finally
            {
                // n stays false only when an exception leaves the loop; Dispose then releases both
                // enumerators.
                if (!n)
                {
                    ((System.IDisposable)this).Dispose();
                }
            }
        }

        Block System.Collections.Generic.IEnumerator<Block>.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        [DebuggerHidden]
        void System.Collections.IEnumerator.Reset()
        {
            // Reset is not supported, so a new pass must come from GetEnumerator.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Disposes the child enumerator when one is active (states 3 and 4), then the source
        /// enumerator. States 0, -1 and -2 need nothing.
        /// </summary>
        void System.IDisposable.Dispose()
        {
        switch (this.state)
        {
            case 1:
            case 3:
            case 4:
            case 5:
            try
            {
                if (this.state == 3 || this.state == 4)
                {
                    try
                    {
                    }
                    finally
                    {
                        this.DisposeChild();
                    }
                }
            }
            finally
            {
                this.DisposeSource();
            }
            return;
            default:
                return;
        }
        }
        object System.Collections.IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return this.current;
            }
        }

        [DebuggerHidden]
        public LayoutIterator(int A_0)
        {
            this.state=A_0;
            this.ownerThreadId=Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Sets state -1, so a later MoveNext returns false.
        /// </summary>
        private void DisposeSource()
        {
            this.state=-1;
            this.SourceDisposable=this.SourceEnumerator as System.IDisposable;
            if (this.SourceDisposable != null)
            {
                this.SourceDisposable.Dispose();
            }
        }

        /// <summary>
        /// Returns to state 1 so the next step reads the next block from Results.
        /// </summary>
        private void DisposeChild()
        {
            this.state=1;
            if (this.ChildEnumerator != null)
            {
                this.ChildEnumerator.Dispose();
            }
        }
}
}

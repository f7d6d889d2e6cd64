/*
 * Forwards the label, caption, style, name, owner and context queries to a wrapped chart object
 * set by SetSource. It also keeps a painter's label list in step with item events: WriteItem adds
 * the resolved label text, FlushItem and ItemChanged remove it, and Release clears them all.
 */
using System;
using LanvoDex.General.Paper.Font.Common;

internal partial class SeriesHost : ChartBase, ISourceProvider, IRenderSink, IPageLayout, IStyleHost {
  
    public override string LabelText()
    {
        return plane.LabelText();
    }

   
    public override string CaptionText()
    {
        return plane.CaptionText();
    }

  
    public override FontStyle Style()
    {
        return plane.Style();
    }

 
    public override string Name()
    {
        return plane.Name();
    }

    public override ChartElement Owner()
    {
        return plane.Owner();
    }

  
    public override ChartContext Context()
    {
        return plane.Context();
    }

   
    public DataSource Source()
    {
        return dataSourceValue;
    }

    DataSource ISourceProvider.GetSource()
    {
        return this.Source();
    }

    internal LabelPainter Layout()
    {
        return painter;
    }

    public virtual RenderTarget ActiveTarget()
    {
        return EnsureTarget();
    }

    RenderTarget ISourceProvider.GetTarget()
    {
        return this.ActiveTarget();
    }

    /// <summary>
    /// Views are only built for items the data source contains; any other item gets null.
    /// </summary>
    public override ChartView BuildView(ChartItem A_0)
    {
        if (Source().Contains(A_0))
        {
            return base.BuildView(A_0);
        }

        return null;
    }

    /// <summary>
    /// Replaces the object that the delegating members read, and marks the host as attached.
    /// </summary>
    protected void SetSource(ChartBase A_0)
    {
        plane = A_0;

        isAttached = true;
    }

    public void Release(object A_0)
    {
        // EndUpdate sits in finally so the painter leaves update mode even if the change throws;
        // WriteItem and FlushItem follow the same pattern.
        try
        {
            painter.BeginUpdate();

            painter.Clear();
        }
        finally
        {
            painter.EndUpdate();
        }
    }

    public void WriteItem(object A_0, ChartItemEventArgs A_1)
    {
        try
        {
            painter.BeginUpdate();

            painter.AddLabel(ResolveLabel(A_1.Item));
        }
        finally
        {
            painter.EndUpdate();
        }
    }

    public void FlushItem(object A_0, ChartItemEventArgs A_1)
    {
        try
        {
            painter.BeginUpdate();

            painter.RemoveLabel(ResolveLabel(A_1.Item));
        }
        finally
        {
            painter.EndUpdate();
        }
    }

    /// <summary>
    /// A changed item is handled by removing its label, not by adding it again.
    /// </summary>
    void IRenderSink.ItemChanged(object A_0, ChartItemEventArgs A_1)
    {
        this.FlushItem(A_0, A_1);
    }

    /// <summary>
    /// A category item looks up its label in the context by its key cast to char, and yields null
    /// if no LabelSource is found. A label item gives its own text, and any other item falls back
    /// to LabelSource.Default.
    /// </summary>
    internal string ResolveLabel(ChartItem A_0)
    {
        CategorySource category = A_0 as CategorySource;

        if (category != null)
        {
            LabelSource label = Context().FindLabel((char)category.Key()) as LabelSource;

            if (label != null)
            {
                return label.Text();
            }

            return null;
        }

        LabelSource labelSource = A_0 as LabelSource;

        if (labelSource == null)
        {
            return LabelSource.Default.Text();
        }

        return labelSource.Text();
    }
}

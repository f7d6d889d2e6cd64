/*
 * Holds a model's data sources and display settings. These are four lazily created data sources,
 * error bars split by direction, an index, a count, a shape, a title, a legend, a format, label
 * options and an axis table built around the model itself. PointCount takes its size from the
 * first source with a positive Index(), and Label falls back to a one-based "X" name. Render first
 * rebuilds the tertiary source from the secondary values and then calls Populate on the axis
 * table.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using Shape = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape;
using ErrorBarDirection = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection;

internal class ChartModel {
    private readonly EntryTable axes;

    private ChartDataSource mainSeries;

    private sprᷯ attributes;

    private ChartDataSource tertiarySeries;

    private sprḊ errorBarsX;

    private ChartDataSource primarySeries;

    private sprḊ errorBarsY;

    private ChartDataSource secondarySeries;

    private int index;

    private int count;

    private bool isEnabled;

    private Shape shapeType;

    private ObjectRegistry title;

    private sprᴘ legend;

    private spr᷐ format;

    private readonly DataLabelOptions options = new DataLabelOptions();

    internal ChartModel()
        {
            // The table receives this model as a back-reference at construction, so Axes() is
            // never null.
            this.axes = new EntryTable(this);
        }

    internal int Index()
        {
            return this.index;
        }

    internal void SetIndex(int A_0)
        {
            this.index = A_0;
        }

    internal int Count()
        {
            return this.count;
        }

    internal void SetCount(int A_0)
        {
            this.count = A_0;
        }

    internal bool IsEnabled()
        {
            return this.isEnabled;
        }

    internal void SetIsEnabled(bool A_0)
        {
            this.isEnabled = A_0;
        }

    internal Shape ShapeType()
        {
            return this.shapeType;
        }

    internal void SetShapeType(Shape A_0)
        {
            this.shapeType = A_0;
        }

    internal ChartDataSource PrimarySeries()
        {
            // Each data source accessor creates its source on first use, so callers never get
            // null, although get_Source() on the result may still be null.
            if (this.primarySeries == null)
            {
                this.primarySeries = new ChartDataSource();
            }
            return this.primarySeries;
        }

    internal ChartDataSource SecondarySeries()
        {
            if (this.secondarySeries == null)
            {
                this.secondarySeries = new ChartDataSource();
            }
            return this.secondarySeries;
        }

    internal ChartDataSource TertiarySeries()
        {
            if (this.tertiarySeries == null)
            {
                this.tertiarySeries = new ChartDataSource();
            }
            return this.tertiarySeries;
        }

    internal int PointCount()
        {
            // Index() serves as the entry count, as the copy loop in CopySeries shows. A positive
            // primary count wins, then a positive secondary count, otherwise 0. For example,
            // primary 0 and secondary 5 gives 5.
            if (this.PrimarySeries().get_Source() != null && this.PrimarySeries().get_Source().Index() > 0)
            {
                return this.PrimarySeries().get_Source().Index();
            }
            else if (this.SecondarySeries().get_Source() != null && this.SecondarySeries().get_Source().Index() > 0)
            {
                return this.SecondarySeries().get_Source().Index();
            }
            else
            {
                return 0;
            }
        }

    internal ChartDataSource MainSeries()
        {
            if (this.mainSeries == null)
            {
                this.mainSeries = new ChartDataSource();
            }
            return this.mainSeries;
        }

    internal sprḊ ErrorBarsX()
        {
            return this.errorBarsX;
        }

    internal sprḊ ErrorBarsY()
        {
            return this.errorBarsY;
        }

    internal ObjectRegistry Title()
        {
            return this.title;
        }

    internal void SetTitle(ObjectRegistry A_0)
        {
            this.title = A_0;
        }

    internal sprᴘ Legend()
        {
            return this.legend;
        }

    internal void SetLegend(sprᴘ A_0)
        {
            this.legend = A_0;
        }

    internal spr᷐ Format()
        {
            return this.format;
        }

    internal void SetFormat(spr᷐ A_0)
        {
            this.format = A_0;
        }

    internal DataLabelOptions Options()
        {
            return this.options;
        }

    internal EntryTable Axes()
        {
            return this.axes;
        }

    internal string Label()
        {
            // Format text wins when a format is set; otherwise index 0 gives "X1", index 4 gives
            // "X5".
            if (this.Format() != null)
            {
                return this.Format().BuildText();
            }
            else
            {
                return System.String.Format("X{0}", this.Index() + 1);
            }
        }

    internal sprᷯ Attributes()
        {
            return this.attributes;
        }

    internal void SetErrorBars(sprḊ A_0)
        {
            ErrorBarDirection direction;
            // The error bars are told which model owns them before being stored.
            A_0.ChartGroup(this);
            direction = A_0.Direction();
            // Only direction X goes to errorBarsX; Y and any other value are stored as errorBarsY.
            // A later call with the same direction replaces the earlier bars.
            switch (direction)
            {
                case ErrorBarDirection.X:
                    this.errorBarsX = A_0;
                    break;
                default:
                    this.errorBarsY = A_0;
                    break;
            }
        }

    internal void SetAttributes(sprᷯ A_0)
        {
            this.attributes = A_0;
        }

    internal void Render()
        {
            // Copying must come before Populate, so the axis table sees the tertiary values built
            // here.
            this.CopySeries();
            this.Axes().Populate();
        }

    private void CopySeries()
        {
            int a;
            ChartValue b;
            // Without a secondary source this does nothing, and the tertiary source keeps whatever
            // it held.
            if (this.SecondarySeries().get_Source() == null)
            {
                return;
            }
            // A fresh values object replaces any earlier tertiary source, so repeated Render calls
            // rebuild rather than append. It takes the secondary value type and formula.
            this.TertiarySeries().set_Source(new ChartSeriesValues(this.SecondarySeries().get_Source().ValueType(), false));
            this.TertiarySeries().get_Source().Assign(this.SecondarySeries().get_Source().Formula());
            for (a = 0; a < this.SecondarySeries().get_Source().Index(); a++)
            {
                // Null entries are skipped, so the tertiary source can hold fewer entries than the
                // secondary Index().
                if ((b = this.SecondarySeries().GetEntry(a)) == null)
                {
                    continue;
                }
                this.TertiarySeries().get_Source().Add(b.Clone());
            }
        }
}

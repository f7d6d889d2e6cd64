/*
 * Holds a chart's entries keyed by integer id and an ordered series list, and lays them out.
 * AddEntry and AddSeries first hand this layout to the added object and then store it, and
 * GetEntry looks an entry back up by key. Layout walks the series list in insertion order. For
 * each item that provides axes, it sizes both axes to the plot rectangle and hands them the
 * context. It then feeds the axes each model's data and error bars, and finally tells the second
 * axis whether the item is percent-stacked.
 */
using System;
using System.Collections;
using System.Drawing;
using DmlChartType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType;
using DmlChartAttrs = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs;
using DmlChartValueType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType;
using Grouping = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping;

internal class ChartLayout2 {
    private readonly System.Collections.Hashtable entries = new System.Collections.Hashtable();
    private readonly System.Collections.ArrayList seriesList = new System.Collections.ArrayList();

    private SeriesStyle labels;

    private spr᮪ axisOptions;

    private LayoutSettings textFormat;

    internal System.Collections.ArrayList SeriesList()
        {
            return this.seriesList;
        }

    internal System.Collections.Hashtable EntriesByKey()
        {
            return this.entries;
        }

    internal spr᮪ AxisOptions()
        {
            return this.axisOptions;
        }

    internal void SetAxisOptions(spr᮪ A_0)
        {
            this.axisOptions = A_0;
        }

    internal LayoutSettings TextFormat()
        {
            return this.textFormat;
        }

    internal void SetTextFormat(LayoutSettings A_0)
        {
            this.textFormat = A_0;
        }

    internal SeriesStyle Labels()
        {
            // Created on first access, so callers never receive null.
            if (this.labels == null)
            {
                this.labels = new SeriesStyle();
            }
            return this.labels;
        }

    internal bool HasEntries()
        {
            return this.entries.Count > 0;
        }

    internal void AddEntry(sprṌ A_0)
        {
            A_0.ᜀ(this);
            // Keyed by the entry's ᜢ() value, so a second entry with the same key replaces the
            // first. Because this is a Hashtable, GetEntry returns null for a key that was never
            // added.
            this.entries[A_0.ᜢ()] = A_0;
        }

    internal void AddSeries(sprᷯ A_0)
        {
            A_0.ᜀ(this);
            this.seriesList.Add(A_0);
        }

    internal sprṌ GetEntry(int A_0)
        {
            return (sprṌ)this.entries[A_0];
        }

    internal void Layout(RectangleF A_0, ChartContext2 A_1)
        {
            foreach (sprᷯ a in this.SeriesList())
            {
                // Items that do not implement IAxisProvider get no layout at all.
                if (!(a is IAxisProvider))
                {
                    continue;
                }
                IAxisProvider b = (IAxisProvider)a;
                b.ᜁ().ᜀ(A_0);
                b.ᜂ().ᜀ(A_0);
                if (a.ᜀ() == DmlChartType.RadarChart)
                {
                    float c;
                    RectangleF d;
                    // Radar charts override the first sizing with a square whose side is two
                    // thirds of the shorter side, anchored at the same top-left corner. For
                    // example, a 300 by 600 rectangle becomes 200 by 200 at the same X and Y.
                    c = Math.Min(A_0.Width, A_0.Height) * 2.0f / 3.0f;
                    d = new RectangleF(A_0.X, A_0.Y, c, c);
                    b.ᜁ().ᜀ(d);
                    b.ᜂ().ᜀ(d);
                }
                // The context is handed over only after the final rectangle is set.
                b.ᜁ().ᜀ(A_1);
                b.ᜂ().ᜀ(A_1);
                foreach (ChartModel e in a.ᜎ())
                {
                    // PrepareValues may convert the primary source to strings before the first
                    // axis receives it.
                    PrepareValues(e.PrimarySeries(), b.ᜁ());
                    b.ᜁ().ᜀ(e.PrimarySeries(), e.ErrorBarsX(), e.PointCount());
                }
                // This runs as a separate pass, so the first axis has received every primary
                // series before the second axis sees any secondary one.
                foreach (ChartModel f in a.ᜎ())
                {
                    b.ᜂ().ᜀ(f.SecondarySeries(), f.ErrorBarsY(), f.PointCount());
                }
                b.ᜂ().ᜃ(IsPercentStacked(a));
            }
        }

    private static void PrepareValues(ChartDataSource A_0, sprṌ A_1)
        {
            // The method acts only when grs() is zero, ᜣ() is false and the series has a source.
            // Even then, only a numeric source is converted; other value types are left unchanged.
            if ((int)A_1.grs() != 0)
            {
                return;
            }
            if (A_1.ᜣ())
            {
                return;
            }
            if (A_0.get_Source() == null)
            {
                return;
            }
            if (A_0.get_Source().ValueType() == DmlChartValueType.Numeric)
            {
                A_0.get_Source().ConvertToString();
            }
        }

    private static bool IsPercentStacked(sprᷯ A_0)
        {
            Grouping a;
            // The attribute is cast to Grouping, and only PercentStacked yields true.
            a = (Grouping)A_0.ᜑ().ᜀ(DmlChartAttrs.Grouping);
            return a == Grouping.PercentStacked;
        }
}

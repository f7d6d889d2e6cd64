/*
 * Holds one chart's format, page settings and context as settable references, and creates its line
 * style and data container on first read so those two are never null.
 */
using System;
using System.Windows.Forms;

internal class ServiceContainer
{
    private LineStyle lineStyle;
    private ChartDataContainer dataContainer;
    private ChartFormat format;
    private PageSettings2 pageSettings;
    private ChartContext context;

    internal ChartFormat Primary
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }

    internal PageSettings2 Secondary
    {
        get
        {
            return pageSettings;
        }
        set
        {
            pageSettings = value;
        }
    }

    internal LineStyle Index
    {
        get
        {
            // Created on first read and then reused, so every caller of this getter shares one
            // instance, since no setter can replace it.
            if (lineStyle == null)
            {
                lineStyle = new LineStyle();
            }

            return lineStyle;
        }
    }

    internal ChartContext Tertiary
    {
        get
        {
            return context;
        }
        set
        {
            context = value;
        }
    }

    internal ChartDataContainer Lookup
    {
        get
        {
            // Built lazily like the line style, so reading this property never yields null.
            if (dataContainer == null)
            {
                dataContainer = new ChartDataContainer();
            }

            return dataContainer;
        }
    }
}

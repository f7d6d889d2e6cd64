/*
 * Turns a chart section's children into an array of data sources and wraps the section's
 * properties as the text style. Both are built once in the constructor and returned unchanged by
 * ContentBlocks and Style.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal class ElementCollection2 : ElementCollectionBase
{
    private readonly IDataSource[] sources;

    private readonly TextFormatAdapter textStyle;

    public ElementCollection2(ChartSection section, IResourceProvider resources)
    {
        textStyle = new TextFormatAdapter(section.Properties);
        sources = BuildSources(section, resources);
    }

    [SpecialName]
    public IDataSource[] ContentBlocks()
    {
        return sources;
    }

    [SpecialName]
    public ITextLayout Style()
    {
        return textStyle;
    }

    private static IDataSource[] BuildSources(ChartSection section, IResourceProvider resources)
    {
        ArrayList arrayList = new ArrayList();
        IEnumerator enumerator = section.Children.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                // Each child is cast to ReportController, so a child of any other type throws
                // InvalidCastException. TitledReportController is tested first, and children
                // matching neither subtype are left out.
                ReportController controller = (ReportController)enumerator.Current;
                if (controller is TitledReportController)
                {
                    arrayList.Add(new ProxyContentProvider((TitledReportController)controller, resources));
                }
                else if (controller is MetafileHandlerDefaults)
                {
                    arrayList.Add(new ContentAdapter((MetafileHandlerDefaults)controller, resources));
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        // The typed ToArray gives an IDataSource[] in child order, which is empty when no child
        // matches.
        return (IDataSource[])arrayList.ToArray(typeof(IDataSource));
    }
}

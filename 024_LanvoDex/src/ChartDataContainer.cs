/*
 * Creates chart style options and formatting on first request and reuses them after that. It also
 * keeps a list of data items, of which only the first is ever read. DataItem adds a fresh
 * ChartDataItem when the list is empty, so DataSource always has an item to work from. Later
 * AddDataItem calls append to the list but do not change what DataItem returns.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartDataContainer
{
    private ChartStyleOptions options = null;
    
    private ChartFormatting formatting = null;
    
    private readonly System.Collections.ArrayList dataItems = new System.Collections.ArrayList();

    [System.Runtime.CompilerServices.SpecialName]
    public ChartStyleOptions Options()
    {
	    if (options == null)
	    {
		    options = new ChartStyleOptions();
	    }

	    return options;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ChartFormatting Formatting()
    {
	    if (formatting == null)
	    {
		    formatting = new ChartFormatting();
	    }

	    return formatting;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ChartDataSource DataSource()
    {
	    return DataItem().rpx().akzc();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChartDataItem DataItem()
    {
	    if (dataItems.Count == 0)
	    {
		    AddDataItem( new ChartDataItem() );
	    }

	    return (ChartDataItem)dataItems[0];
    }

    public void AddDataItem(ChartDataItem A_0)
    {
	    dataItems.Add( A_0 );
    }
}

/*
 * Typed collection of chart series tied to the holder object given at construction.
 */
using System;
namespace Spire.DataExport.XLS
{
	public class ChartSeriesList :Spire.DataExport.Collections.Collection  
	{
		  public ChartSeriesList(System.Object Holder)
      { m_holder=Holder;}

		 public  ChartSeries Add(ChartSeries Item)
		{
			base.Add(Item);
			return Item;
		}
		public new ChartSeries this[int Index] 
		{
			get 
			{
				// The as cast yields null for a non-ChartSeries item.
				return base[Index] as ChartSeries;
			}
			set
			{
              base[Index]=value;			
			}
		}
	

	}
}

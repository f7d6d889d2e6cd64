/*
 * Typed collection of merged-cell entries tied to the holder object given at construction.
 */
using System;
namespace Spire.DataExport.XLS
{
	public class MergedCellList :Spire.DataExport.Collections.Collection  
	{
		  public MergedCellList(System.Object Holder)
      { m_holder=Holder;}

		 public  MergedCells Add(MergedCells Item)
		{
			base.Add(Item);
			// Hands back the argument itself rather than a copy.
			return Item;
		}
		public new MergedCells this[int Index] 
		{
			get 
			{
				return base[Index] as MergedCells;
			}
			set
			{
              base[Index]=value;			
			}
		}
	

	}
}

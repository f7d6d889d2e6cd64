 /*
  * Keeps an ordered list of NameDefinition entries, each built with a back-reference to this
  * collection, and returns the index where each new entry was appended. An entry can be created
  * from a name plus four corner coordinates, a ready RangeBounds, or a list of areas, or a
  * prebuilt definition can be appended as is.
  */
 using System.Collections;
 
 internal class EntryCollection2 : CollectionBase
 {
 	private Worksheet2 worksheet;
 	
 	internal EntryCollection2(Worksheet2 sheet)
 	{
 		this.worksheet = sheet;
 	}
 	
 	public NameDefinition this[int index]
 	{
 		get
 		{
 			return (NameDefinition)InnerList[index];
 		}
 	}
 	
 	/// <summary>
 	/// A null name is rejected before the corners are checked. The result is Count - 1 because the
 	/// entry always goes last, so the first entry added gets index 0.
 	/// </summary>
 	public int AddEntry(string name, int firstX, int firstY, int lastX, int lastY)
 	{
 		if (name == null)
 		{
 			throw new CriteriaException(StatusCode.ArgumentNull, "");
 		}
 		SpreadsheetUtilities.ValidateRangeBounds(firstX, firstY, lastX, lastY);
 		RangeBounds bounds = default(RangeBounds);
 		bounds.FirstX = firstX;
 		bounds.FirstY = firstY;
 		bounds.LastX = lastX;
 		bounds.LastY = lastY;
 		NameDefinition value = new NameDefinition(this, name, bounds);
 		InnerList.Add(value);
 		return Count - 1;
 	}
 	
 	/// <summary>
 	/// Appends the definition unchanged, without the null-name check the other add methods make.
 	/// </summary>
 	internal int Add(NameDefinition definition)
 	{
 		InnerList.Add(definition);
 		return Count - 1;
 	}
 	
 	/// <summary>
 	/// The bounds are stored without the ValidateRangeBounds check that AddEntry applies.
 	/// </summary>
 	internal int AddWithStyle(string name, RangeBounds bounds)
 	{
 		if (name == null)
 		{
 			throw new CriteriaException(StatusCode.ArgumentNull, "");
 		}
 		NameDefinition value = new NameDefinition(this, name, bounds);
 		InnerList.Add(value);
 		return Count - 1;
 	}
 	
 	internal int AddWithList(string name, ArrayList areas)
 	{
 		if (name == null)
 		{
 			throw new CriteriaException(StatusCode.ArgumentNull, "");
 		}
 		NameDefinition value = new NameDefinition(this, name, areas);
 		InnerList.Add(value);
 		return Count - 1;
 	}
 	
 	internal void CopyFrom(EntryCollection2 source)
 	{
 		InnerList.Clear();
 		for (int i = 0; i < source.Count; i++)
 		{
 			NameDefinition original = source[i];
 			NameDefinition value = new NameDefinition(this);
 			value.CopyFrom(original);
 		}
 	}
 }

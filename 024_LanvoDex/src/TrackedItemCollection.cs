/*
 * Keeps form field widgets in the base list and an indirect reference to each in a PDF array at
 * the same index. Every add, insert, remove and clear goes through private helpers that change
 * both together, and the explicit GetBrush hands out the array.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;

internal class TrackedItemCollection : PdfCollection, IBrushProvider
{
	/// <summary>
	/// Entry i wraps widget i of List, so this array must change only through the Inner helpers to
	/// stay matched.
	/// </summary>
	private PdfArray references = new PdfArray();

	public FormFieldWidget this[int index]
	{
        get
        {
            return ((FormFieldWidget)List[index]);
        }
    }

    #region Methods
	/// <summary>
	/// The index returned is from List and also matches the new reference's place in the array,
	/// since both grew by one.
	/// </summary>
	public int Add(FormFieldWidget item)
	{
		if( item == null ) throw new ArgumentNullException(PdfNamedAction.b("swonmvw\0xjp", 8));
		return InnerAdd(item);
	}

	public void Insert(int index, FormFieldWidget value)
	{
		if( value == null ) throw new ArgumentNullException(PdfNamedAction.b("swonmvw\0xjp", 0));
		InnerInsert(index, value);
	}

    public void Remove(FormFieldWidget value)
	{
		if( value == null ) throw new ArgumentNullException(PdfNamedAction.b("swonmvw\0xjp", 12));
		InnerRemove(value);
	}

	public void RemoveAt(int index)
	{
		InnerRemove(index);
	}

	public int IndexOf(FormFieldWidget item)
	{
		if( item == null ) throw new ArgumentNullException(PdfNamedAction.b("swonmvw\0xjp", 6));
		return List.IndexOf(item);
	}
	
	public bool Contains(FormFieldWidget item)
	{
		if( item == null ) throw new ArgumentNullException(PdfNamedAction.b("swonmvw\0xjp", 11));
		return List.Contains(item);
	}

	  public void Clear()
	{
		InnerClear();
	}
	  #endregion

	 private int InnerAdd(FormFieldWidget item)
	{
	   references.Add(new IndirectReference(item));
	   return List.Add(item);
	}
	  private void InnerInsert(int index, FormFieldWidget value)
	{
	   references.Insert(index, new IndirectReference(value));
	   List.Insert(index, value);
	}
	  private void InnerRemove(FormFieldWidget value)
	{
	   // The widget's position in List drives both removals, because the array holds wrappers
	   // rather than the widget itself.
	   int index = List.IndexOf(value);
	   references.RemoveAt(index);
	   List.RemoveAt(index);
	}
	  private void InnerRemove(int index)
	{
	   references.RemoveAt(index);
	   List.RemoveAt(index);
	}
	  private void InnerClear()
	{
	  references.Clear();
	   List.Clear();
	}

	/// <summary>
	/// Hands out the field itself, so callers see later changes to the collection.
	/// </summary>
	PdfObject IBrushProvider.GetBrush()
	{
		return references;
	}
}

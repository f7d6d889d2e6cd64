/*
 * Holds IgnoredErrorRanges entries in a list and maps each ignore-option set to its entry in _dic.
 * AddOrMerge first removes the incoming rectangles from every mapped entry. It then merges the
 * item into the entry with the same options, or else adds it to both the list and the map.
 * FindByRectangles searches the list in order, and Clone gives the copy its own map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using DictionaryEntry=System.Collections.DictionaryEntry;



using MellaRio.Core;

internal class IgnoreErrorCollection : CollectionExtended<IgnoredErrorRanges>,ICloneParent
{
	/// <summary>
	/// Only entries added through AddOrMerge are in this map, and each option set appears once.
	/// </summary>
	private Dictionary<IgnoreErrorType, IgnoredErrorRanges> _dic = new Dictionary<IgnoreErrorType, IgnoredErrorRanges>();
   
	#region Constructors

	/// <summary>
	/// Initializes an instance of the collection with
	/// specified application and parent.
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="application"></param>
	public IgnoreErrorCollection(IApplicationContext application, object parent)
		: base(application, parent)
	{
	}

	#endregion

	#region Methods

    public IgnoredErrorRanges AddOrMerge(IgnoredErrorRanges item)
    {
        if (item == null)
            throw new ArgumentNullException();

        IgnoreErrorType ie = item.GetIgnoreOptions();
        // Runs before the lookup, so the rectangles are also removed from the entry that may be
        // merged into before AddFrom brings the item's ranges in.
        ApplyRectangles(item.Rectangles.ToArray());

        IgnoredErrorRanges addedItem;
        // When an entry with the same options exists, the passed item is not stored and the
        // existing entry is returned instead.
        if (_dic.TryGetValue(ie, out addedItem))
        {
            addedItem.AddFrom(item);

            return addedItem;
        }

        base.Add(item);
        _dic.Add(ie, item);

        return item;
    }

	/// <summary>
	/// Finds the item which contains the specified rectangles.
	/// </summary>
	/// <param name="cellRange">Rectangles to search for.</param>
	/// <returns>The found item, or null.</returns>
	public IgnoredErrorRanges FindByRectangles(Rectangle[] cellRange)
	{
		if (cellRange == null)
			return null;

		int count = cellRange.Length;

		// An empty array returns null instead of matching the first entry.
		if (count == 0)
			return null;

		for (int i = 0, iCount = Count; i < iCount; i++)
		{
			IgnoredErrorRanges cr = this[i];

			if (cr.Contains(cellRange, 0))
			{
				return cr;
			}
		}

		return null;
	}

	public void ApplyRectangles(Rectangle[] cellRange)
	{
	    IgnoredErrorRanges buf;
		foreach (KeyValuePair<IgnoreErrorType, IgnoredErrorRanges> kv in _dic)
		{
		    buf = kv.Value;

			buf.Remove(cellRange);
		}
	}

	#endregion

	#region Public methods

	public override object Clone(object parent)
	{
	    IgnoreErrorCollection col = (IgnoreErrorCollection)base.Clone(parent);
		// Separate dictionary, so adding to one map leaves the other unchanged, though both hold
		// the same entry objects.
		Dictionary<IgnoreErrorType, IgnoredErrorRanges> copy = new Dictionary<IgnoreErrorType, IgnoredErrorRanges>();

        foreach (KeyValuePair<IgnoreErrorType, IgnoredErrorRanges> kv in _dic)
            copy.Add(kv.Key, kv.Value);

        col._dic = copy;

	    return col;
	}

	#endregion
}

/*
 * Stores chart slices keyed by DepthIndex. An index with no slice falls back to the hierarchy's
 * root slice. CopyFromSource fills gaps in each stored slice from that root: body properties,
 * wrapping mode, shape objects and descriptor count.
 */
using System.Collections;

internal class SeriesCollection
{
	private readonly Hashtable _descriptors = new Hashtable();
	private readonly ChartSeries _hierarchy;
	internal SeriesCollection(ChartSeries hierarchy)
	{
		_hierarchy = hierarchy;
	}
	internal ChartSlice this[int index]
	{
		get
		{
            if (_descriptors[index] == null)
            {
				return _hierarchy.Root;
            }
			return (ChartSlice) _descriptors[ index ];
		}
	}

	internal ChartSlice DefaultSeries
	{
		get
		{
			return this[ 0 ];
		}
	}

	internal bool HasEntries
	{
		get
		{
			return _descriptors.Count> 0;
		}
	}
	
	/// <summary>
	/// A later slice with the same DepthIndex replaces the earlier one.
	/// </summary>
	internal void Add(ChartSlice descriptor)
	{
		_descriptors[ descriptor.DepthIndex ] = descriptor;
	}
	
	internal void CopyFromSource()
	{
		foreach ( DictionaryEntry entry in _descriptors )
		{
			ChartSlice descriptor = ( ChartSlice ) entry.Value;

			// A slice without body properties takes the root's. The block below can then still
			// change its wrapping mode.
			if (!descriptor.HasBodyProperties && _hierarchy.Root.HasBodyProperties)
			{
				descriptor.BodyProperties = _hierarchy.Root.BodyProperties;
			}

			if (descriptor.HasBodyProperties && _hierarchy.Root.HasBodyProperties)
			{
				if (descriptor.BodyProperties.WrappingMode == TextWrappingMode.None)
				{
					descriptor.BodyProperties.WrappingMode = _hierarchy.Root.BodyProperties.WrappingMode;
				}
				// An autofit slice under a non-autofit root gets the root's DefaultWrappingMode,
				// which overrides the value set just above.
				if (descriptor.BodyProperties.IsAutofit && !_hierarchy.Root.BodyProperties.IsAutofit)
				{
					descriptor.BodyProperties.WrappingMode = _hierarchy.Root.BodyProperties.DefaultWrappingMode;
				}
			}

			// Shape objects are inherited only when both are unset. If either one is set, neither
			// is copied.
			if (descriptor.ShapeProperties.SecondObject == null && descriptor.ShapeProperties.FirstObject == null)
			{
				if (_hierarchy.Root.ShapeProperties.FirstObject != null)
				{
					descriptor.ShapeProperties.FirstObject = _hierarchy.Root.ShapeProperties.FirstObject;
				}
				if (_hierarchy.Root.ShapeProperties.SecondObject != null)
				{
					descriptor.ShapeProperties.SecondObject = _hierarchy.Root.ShapeProperties.SecondObject;
				}
			}

			// A negative count is treated as unset. The root's count is copied only when the
			// root's own count is zero or more.
			if (descriptor.NumberOfDescriptors < 0 && _hierarchy.Root.NumberOfDescriptors >= 0)
			{
				descriptor.NumberOfDescriptors = _hierarchy.Root.NumberOfDescriptors;
			}
		}
	}
}

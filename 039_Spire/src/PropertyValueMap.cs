/*
 * Takes a snapshot of an item's writable property values when it is built, so they can later be
 * written back with Apply or compared with MatchesSource. When a list of names is given, values
 * are read and written by name through the IValueComparer helper. When the list is null, it walks
 * the PropertyDescriptorCollection instead, and some properties are stored as nested dictionaries
 * that are applied and compared recursively. Read-only properties and those
 * PropertyValueHelper.IsPersistableProperty accepts are never captured.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.ComponentModel;
using Spire.Windows.Data;

/// <summary>
/// Keeps the property values of an item so they can be restored or compared later.
/// </summary>
/// <typeparam name="T">Type of the item.</typeparam>
class PropertyValueMap<T> : IDisposable, IEditItemState
{
	#region Fields

	/// <summary>
	/// Limits how many nested dictionaries GetPropertyValues builds.
	/// </summary>
	const int ApproximateDepth = 7;
	Dictionary<string, object> valueMap;
	IEnumerable<string> properties;
	PropertyDescriptorCollection propertyCollection;
	IValueComparer helper;
	/// <summary>
	/// Goes up by one for each nested snapshot and is never reset, so no more than seven nested
	/// dictionaries are built in total.
	/// </summary>
	int depth;
	T target;

	#endregion//Fields

	#region Construct/Destruct

	public PropertyValueMap(T source, PropertyDescriptorCollection propertyCollection, IEnumerable<string> properties, IValueComparer helper)
	{
		this.helper = helper;
		this.Target = source;
		valueMap = new Dictionary<string, object>();
		this.propertyCollection = propertyCollection;
		this.properties = properties;
		// This must run after helper and properties are assigned, because GetPropertyValues reads
		// both to choose its mode. The result replaces the empty dictionary created above.
		valueMap = this.GetPropertyValues(this.propertyCollection, this.Target);
	}

	#endregion//Construct/Destruct

	#region Properties

	public T Target
	{
		get { return target; }
		private set { target = value; }
	}

	public object this[string propertyName]
	{
		// Returns null both for a stored null and for a name that was never captured, such as a
		// read-only, persistable or duplicate property.
		get { return (valueMap.ContainsKey(propertyName) ? valueMap[propertyName] : null); }
	}

	#endregion//Properties

	#region Methods

	Dictionary<string, object> GetPropertyValues(PropertyDescriptorCollection collection, object target)
	{
		Dictionary<string, object> retval;
		PropertyDescriptor currentProp, referencedProp;
		object currentObj;

        if (this.properties != null)
        {
			retval = new Dictionary<string, object>();

            foreach (var item in this.properties)
            {
                currentProp = collection.GetPropertyDescriptor(item);
        		// A name with no descriptor is still captured through the helper, for example an
        		// attribute on an XML element. A repeated name keeps its first value.
        		if ((currentProp != null && (currentProp.IsReadOnly || PropertyValueHelper.IsPersistableProperty(currentProp)))
        			|| retval.ContainsKey(item.ToString()))
        		{
        			continue;
        		}
        		retval.Add(item, this.helper.GetComparableValue(target, item));
            }
        }
        else
        {
        	retval = new Dictionary<string, object>();
			foreach (PropertyDescriptor item in collection)
			{
				if (item.IsReadOnly || PropertyValueHelper.IsPersistableProperty(item))
				{
					continue;
				}

				// Properties for which IsSimpleType is false are stored as their current value.
				// The others go on to become a nested dictionary.
				if (!PropertyValueHelper.IsSimpleType(item.PropertyType))
				{
					retval.Add(item.Name, item.GetValue(target));
					continue;
				}

				referencedProp = collection.GetPropertyDescriptor(item.Name);
				if (referencedProp == null)
				{
					continue;
				}
        		
				// The value is read before the depth check, but it is only used when another
				// nested level is allowed.
				currentObj = referencedProp.GetValue(target);

				if (this.depth >= ApproximateDepth)
				{
					continue;
				}
        		
				this.depth++;
				// The nested map is built from the descriptors of the declared property type,
				// applied to the object the property currently holds.
				retval.Add(item.Name, this.GetPropertyValues(TypeDescriptor.GetProperties(item.PropertyType), currentObj));                	
			}
        }

		return retval;
	}

	public void Apply(T target)
	{
		if(this.properties == null)
		{
			this.SetPropertyValues(target, this.propertyCollection, this.valueMap);
		}
		else
		{
			this.SetPropertyValues(target, this.properties);
		}
	}

	void SetPropertyValues(T target, PropertyDescriptorCollection collection, Dictionary<string, object> propertyMap)
	{
		foreach (PropertyDescriptor prop in collection)
		{
			if (!propertyMap.ContainsKey(prop.Name))
					continue;

			object value = propertyMap[prop.Name];

			// A dictionary value stands for a nested snapshot. It is written into the object the
			// property already holds instead of replacing that object.
			if (!(value is IDictionary))
			{
				prop.SetValue(target, value);
				continue;
			}

			// Finds the descriptor again by name, ignoring case, and reads the child object that
			// will receive the nested values.
			PropertyDescriptor child = collection.Find(prop.Name, true);
			object childObj = child.GetValue(target);
			this.SetChildValues(childObj, TypeDescriptor.GetProperties(childObj), (Dictionary<string, object>)value);
		}

	}

	private void SetChildValues(object target, PropertyDescriptorCollection collection, Dictionary<string, object> propertyMap)
	{
		foreach (PropertyDescriptor prop in collection)
		{
			if (!propertyMap.ContainsKey(prop.Name))
				continue;

			object value = propertyMap[prop.Name];
			if (!(value is IDictionary))
			{
				prop.SetValue(target, value);
				continue;
			}

			// Goes one level deeper with each nested dictionary, matching the way
			// GetPropertyValues built them.
			object childObj = prop.GetValue(target);
			this.SetChildValues(childObj, TypeDescriptor.GetProperties(childObj), (Dictionary<string, object>)value);
		}
	}

	void SetPropertyValues(T target, IEnumerable<string> properties)
	{
		foreach (var prop in properties)
		{
			if (!valueMap.ContainsKey(prop))
				continue;

			// Writes each captured name back through the helper. Names that were skipped during
			// capture are left unchanged.
			this.helper.MatchValue(target, prop, valueMap[prop]);
		}
	}

	/// <summary>
	/// Determines whether the given item differs from the stored values.
	/// </summary>
	/// <returns></returns>
	public bool MatchesSource(object target)
	{
		PropertyDescriptor referencedProp;
		object currentValue, originalValue;
		bool isList;

		if (target == null)
			return false;

		if (this.properties == null)
		{
			foreach (PropertyDescriptor prop in this.propertyCollection)
			{
				if (prop.IsReadOnly || PropertyValueHelper.IsPersistableProperty(prop))
					continue;

				// Returns true at the first property that differs, so the remaining properties are
				// not checked.
				if (HasPropertyChanged(prop.GetValue(target), this[prop.Name], PropertyValueHelper.IsNullableType(prop.PropertyType)))
					return true;
			}

			return false;
		}

		foreach (var name in this.properties)
		{
			referencedProp = this.propertyCollection.GetPropertyDescriptor(name);
			if (referencedProp != null && (referencedProp.IsReadOnly || PropertyValueHelper.IsPersistableProperty(referencedProp)))
				continue;

			currentValue = this.helper.GetComparableValue(target, name);
			originalValue = this[name];
			isList = referencedProp != null && PropertyValueHelper.IsNullableType(referencedProp.PropertyType);

			bool hasPropChanged = HasPropertyChanged(currentValue, originalValue, isList);
			if (hasPropChanged)
				return true;
		}

		return false;
	}

        private bool HasPropertyChanged(object first, object second, bool isList)
        {
            // A stored dictionary is compared property by property against the current object. If
            // a name is missing from the dictionary, the indexer gives null for it.
            if (first != null && second is IDictionary)
            {
            	PropertyDescriptorCollection properties;
            	object firstProp, secondProp;
            	bool propertyChanged;
            	System.Collections.IEnumerator enumerator;

                properties = TypeDescriptor.GetProperties(first);
                enumerator = properties.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    PropertyDescriptor property = (PropertyDescriptor)enumerator.Current;
                    if (PropertyValueHelper.IsPersistableProperty(property))
                        continue;

                    firstProp = property.GetValue(first);
                    secondProp = ((IDictionary)second)[property.Name];
                    propertyChanged = HasPropertyChanged(firstProp, secondProp, PropertyValueHelper.IsNullableType(property.PropertyType));
                    if (propertyChanged)
                        return true;
                }

                return false;
            }

            if (first == null)
                return isList && second != null;

            if (second == null)
                return true;

            return !first.Equals(second);
        }

	#endregion

	#region IDisposable

	public void Dispose()
	{
		// After Dispose, properties is null and the map is empty, so Apply writes nothing and
		// MatchesSource compares against null values.
		this.valueMap.Clear();
		this.properties = null;
		this.Target = default(T);
	}

	#endregion
}

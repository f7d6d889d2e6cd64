/*
 * Answers data-binding questions about lists and property descriptors, such as whether a list can
 * sort or remove items through IBindingList and which properties describe the items of a list or a
 * nested member. For descriptors whose runtime type name matches the OleDb descriptor type, it
 * reads their non-public DataRelation, DataTable and DataColumn properties by reflection. Each
 * getter is cached in a static field that every method needing it shares. GetDataProperties and
 * GetPropertiesForType call each other to find item properties. They try ITypedList first, then a
 * sample item, then the type's non-object Item property, and fall back to the object's own type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Interop;

internal class ListBindingHelper
{
	/// <summary>
	/// Includes NonPublic so that GetProperty can find the internal DataRelation, DataTable and
	/// DataColumn properties of the descriptor type.
	/// </summary>
	private const BindingFlags AccessorFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.IgnoreReturn;

	/// <summary>
	/// Getter for the descriptor's DataRelation property. It is found on the first matching
	/// descriptor and reused by GetRelation, GetParentRelation, GetRelatedPropertiesWithData,
	/// GetDefaultView and GetChildTable; if the property is not found it stays null and the lookup
	/// is repeated on each call.
	/// </summary>
	private static MethodInfo _relationGetter;
	/// <summary>
	/// Cached the same lazy way for the DataTable getter, which GetRelatedPropertiesWithData,
	/// GetDefaultView and GetChildTable share.
	/// </summary>
	private static MethodInfo _tableGetter;
	/// <summary>
	/// Cached the same lazy way for the DataColumn getter, which only GetDataColumn uses.
	/// </summary>
	private static MethodInfo _columnGetter;
	private static Hashtable _notbrowsableType;
	private static Hashtable _propCache;

	/// <summary>
	/// Lists that are not an IBindingList, or that cannot sort, report Ascending, so callers always
	/// get a direction.
	/// </summary>
	public static ListSortDirection GetSortDirection(IList list)
	{
		if (list is IBindingList && ((IBindingList)list).SupportsSorting)
		{
			return ((IBindingList)list).SortDirection;
		}
		return ListSortDirection.Ascending;
	}

	public static PropertyDescriptor GetSortProperty(IList list)
	{
		if (list is IBindingList && ((IBindingList)list).SupportsSorting)
		{
			return ((IBindingList)list).SortProperty;
		}
		return null;
	}

	/// <summary>
	/// Does nothing for lists that cannot sort, so callers need not check IsSortingSupported first.
	/// </summary>
	public static void ApplySort2(IList list, PropertyDescriptor prop, ListSortDirection dir)
	{
		if (list is IBindingList && ((IBindingList)list).SupportsSorting)
		{
			((IBindingList)list).ApplySort(prop, dir);
		}
	}

	public static bool IsSortingSupported(IList list)
	{
		if (list is IBindingList)
		{
			return ((IBindingList)list).SupportsSorting;
		}
		return false;
	}

	/// <summary>
	/// An IBindingList answers through AllowRemove alone, even if it is read-only or fixed size.
	/// Any other list allows removal only when it is non-null, writable and resizable, so an array,
	/// which is fixed size, gives false.
	/// </summary>
	public static bool CanRemoveItems(IList list)
	{
		if (list is IBindingList)
		{
			return ((IBindingList)list).AllowRemove;
		}
		if (list == null)
		{
			return false;
		}
		if (list.IsReadOnly)
		{
			return false;
		}
		return !list.IsFixedSize;
	}

	/// <summary>
	/// Excludes string and arrays although both implement IEnumerable: List&lt;int&gt; gives true,
	/// while string and int[] give false.
	/// </summary>
	public static bool IsEnumerableProperty(PropertyDescriptor prop)
	{
		if (prop.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(prop.PropertyType))
		{
			return !typeof(Array).IsAssignableFrom(prop.PropertyType);
		}
		return false;
	}

	/// <summary>
	/// Compares descriptors position by position, so the same descriptors in a different order
	/// count as unequal.
	/// </summary>
	public static bool AreDescriptorsEqual(PropertyDescriptorCollection a, PropertyDescriptorCollection b)
	{
		if (a.Count != b.Count)
		{
			return false;
		}
		for (int i = 0; i < a.Count; i++)
		{
			if (!a[i].Equals(b[i]))
			{
				return false;
			}
		}
		return true;
	}

	public static DataRelation GetRelation(PropertyDescriptor pd)
	{
		if (BrowserInteropHelper.IsBrowserHosted || pd == null)
		{
			return null;
		}
		// Matches the descriptor by its full runtime type name rather than by a type test; any
		// other descriptor type gives null.
		if (pd.GetType().FullName != "System.Data.OleDb.OleDbPropertyDescriptorCollection+OleDbPropertyDescriptor")
		{
			return null;
		}
		if (_relationGetter == null)
		{
			PropertyInfo propertyInfo = pd.GetType().GetProperty("DataRelation", AccessorFlags);
			if (propertyInfo != null)
			{
				_relationGetter = propertyInfo.GetGetMethod(true);
			}
		}
		if (_relationGetter == null)
		{
			return null;
		}
		// The getter takes no arguments, and the as cast turns a value that is not a DataRelation
		// into null.
		return _relationGetter.Invoke(pd, new object[0]) as DataRelation;
	}

	public static PropertyDescriptorCollection GetRelatedProperties(PropertyDescriptor pd)
	{
		string propName;
		// Discards the name reported by GetRelatedPropertiesByName.
		return GetRelatedPropertiesByName(pd, out propName);
	}

	public static PropertyDescriptorCollection GetRelatedPropertiesByName(PropertyDescriptor pd, out string propName)
	{
		object item;
		// Passes a null value, so GetRelatedPropertiesWithData skips its item-sampling step and
		// val stays null.
		return GetRelatedPropertiesWithData(null, pd, out propName, out item);
	}

	/// <summary>
	/// Tries its sources in a fixed order and returns at the first hit: the relation's child table,
	/// the descriptor's own table, children found on sampled items of value, then the property
	/// type's own properties. propName receives the name of the source used, such as the child
	/// table name or pd.Name. val is set only when sampled children are returned.
	/// </summary>
	public static PropertyDescriptorCollection GetRelatedPropertiesWithData(object value, PropertyDescriptor pd, out string propName, out object val)
	{
		val = null;
		if (!BrowserInteropHelper.IsBrowserHosted)
		{
			if (pd.GetType().FullName == "System.Data.OleDb.OleDbPropertyDescriptorCollection+OleDbPropertyDescriptor")
			{
				if (_relationGetter == null)
				{
					PropertyInfo relationProperty = pd.GetType().GetProperty("DataRelation", AccessorFlags);
					if (relationProperty != null)
					{
						_relationGetter = relationProperty.GetGetMethod(true);
					}
				}
				if (_relationGetter != null)
				{
					DataRelation dataRelation = _relationGetter.Invoke(pd, new object[0]) as DataRelation;
					if (dataRelation != null)
					{
						// When a relation exists, its child table wins over the descriptor's
						// DataTable checked below.
						propName = dataRelation.ChildTable.TableName;
						return GetDataProperties(dataRelation.ChildTable);
					}
				}
			}
			if (pd.GetType().FullName == "System.Data.OleDb.OleDbPropertyDescriptorCollection+OleDbPropertyDescriptor")
			{
				if (_tableGetter == null)
				{
					PropertyInfo tableProperty = pd.GetType().GetProperty("DataTable", AccessorFlags);
					if (tableProperty != null)
					{
						_tableGetter = tableProperty.GetGetMethod(true);
					}
				}
				if (_tableGetter != null)
				{
					DataTable dataTable = _tableGetter.Invoke(pd, new object[0]) as DataTable;
					propName = dataTable.TableName;
					return GetDataProperties(dataTable);
				}
			}
		}
		// Applies pd to each item of value and uses the first non-empty child collection; string
		// is excluded because it is an IEnumerable of characters.
		if (value != null && pd.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(pd.PropertyType))
		{
			IEnumerable enumerable = value as IEnumerable;
			int count = 0;
			foreach (object current in enumerable)
			{
				// The pre-increment breaks on the 21st item, so at most 20 items are tried. With
				// 25 items that all have empty children, 20 are checked and the method moves on to
				// the type-based steps.
				if (++count > 20)
				{
					break;
				}
				IEnumerable children = pd.GetValue(current) as IEnumerable;
				// MoveNext on a fresh enumerator serves only as a non-empty test, so an empty
				// child list is passed over.
				if (children != null && children.GetEnumerator().MoveNext())
				{
					propName = pd.Name;
					val = children;
					return GetDataProperties(children);
				}
			}
		}
		// Skips interfaces and abstract types. IsScalarProperty holds here only for types outside
		// the set object, decimal, DateTime, Type, string, Guid, enum and primitive.
		if (!pd.PropertyType.IsInterface && !pd.PropertyType.IsAbstract && IsScalarProperty(pd))
		{
			PropertyDescriptorCollection propertyDescriptorCollection = GetPropertiesForType(pd.PropertyType);
			// Uses the collection only when it has no property under the name the helper call
			// returns; otherwise the generic-type step below is tried.
			if (propertyDescriptorCollection[XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7)] == null)
			{
				propName = pd.PropertyType.Name;
				return propertyDescriptorCollection;
			}
		}
		// Generic property types get the same check even when the test above rejected them, for
		// example an abstract or interface generic type.
		if (pd.PropertyType.IsGenericType)
		{
			PropertyDescriptorCollection genericProperties = GetPropertiesForType(pd.PropertyType);
			if (genericProperties[XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 7)] == null)
			{
				propName = pd.PropertyType.Name;
				return genericProperties;
			}
		}
		// When no source matched, propName is empty and the result is null, so callers must handle
		// null.
		propName = "";
		return null;
	}

	/// <summary>
	/// A descriptor whose component type is Type itself is never treated as scalar, whatever its
	/// property type.
	/// </summary>
	public static bool IsScalarProperty(PropertyDescriptor pd)
	{
		if (pd.ComponentType == typeof(Type))
		{
			return false;
		}
		Type propertyType = pd.PropertyType;
		return IsSimpleType(propertyType);
	}

	public static bool IsSimpleType(Type t)
	{
		// When this call returns a type, the tests below apply to that type instead of t.
		Type itemType = ItemTypeResolver.a(t);
		if (itemType != null)
		{
			t = itemType;
		}
		// Returns false for object, decimal, DateTime, Type, string, Guid, enums and primitives,
		// and true for every other type. So int gives false and an ordinary class gives true.
		if (t == typeof(object) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(Type) || t == typeof(string) || t == typeof(Guid) || t.BaseType == typeof(Enum) || t.IsPrimitive)
		{
			return false;
		}
		return true;
	}

	private static Hashtable NotBrowsableTypes
	{
		get
		{
			if (_notbrowsableType == null)
			{
				_notbrowsableType = new Hashtable();
			}
			return _notbrowsableType;
		}
	}

	public static void RegisterSimpleType(Type t)
	{
		NotBrowsableTypes[t] = t;
	}

	public static bool HasExclusiveStandardValues(PropertyDescriptor pd)
	{
		// Delegates to the descriptor's TypeConverter, which reports whether values must come only
		// from its list of standard values.
		return pd.Converter.GetStandardValuesExclusive();
	}

	public static string GetListName2(object list)
	{
		// Passes null accessors so that the name of the top-level list is returned; inputs that
		// are not ITypedList give null.
		if (list is ITypedList)
		{
			return ((ITypedList)list).GetListName(null);
		}
		return null;
	}

	public static DataRelation GetParentRelation(PropertyDescriptor pd)
	{
		// Reads the DataRelation the same way as GetRelation and shares its cached getter.
		if (pd.GetType().FullName != "System.Data.OleDb.OleDbPropertyDescriptorCollection+OleDbPropertyDescriptor")
		{
			return null;
		}
		if (_relationGetter == null)
		{
			PropertyInfo propertyInfo = pd.GetType().GetProperty("DataRelation", AccessorFlags);
			if (propertyInfo != null)
			{
				_relationGetter = propertyInfo.GetGetMethod(true);
			}
		}
		if (_relationGetter == null)
		{
			return null;
		}
		return _relationGetter.Invoke(pd, new object[0]) as DataRelation;
	}

	/// <summary>
	/// Prefers the view of the relation's child table and falls back to the view of the
	/// descriptor's own DataTable; other descriptor types give null.
	/// </summary>
	public static IList GetDefaultView(PropertyDescriptor pd)
	{
		if (BrowserInteropHelper.IsBrowserHosted)
		{
			return null;
		}
		if (pd.GetType().FullName == "System.Data.OleDb.OleDbPropertyDescriptorCollection+OleDbPropertyDescriptor")
		{
			if (_relationGetter == null)
			{
				PropertyInfo relationProperty = pd.GetType().GetProperty("DataRelation", AccessorFlags);
				if (relationProperty != null)
				{
					_relationGetter = relationProperty.GetGetMethod(true);
				}
			}
			if (_relationGetter != null)
			{
				DataRelation dataRelation = _relationGetter.Invoke(pd, new object[0]) as DataRelation;
				if (dataRelation != null)
				{
					return dataRelation.ChildTable.DefaultView;
				}
			}
		}
		if (pd.GetType().FullName == "System.Data.OleDb.OleDbPropertyDescriptorCollection+OleDbPropertyDescriptor")
		{
			if (_tableGetter == null)
			{
				PropertyInfo tableProperty = pd.GetType().GetProperty("DataTable", AccessorFlags);
				if (tableProperty != null)
				{
					_tableGetter = tableProperty.GetGetMethod(true);
				}
			}
			if (_tableGetter != null)
			{
				return (_tableGetter.Invoke(pd, new object[0]) as DataTable).DefaultView;
			}
		}
		return null;
	}

	public static DataColumn GetDataColumn(PropertyDescriptor pd)
	{
		if (BrowserInteropHelper.IsBrowserHosted || pd == null)
		{
			return null;
		}
		if (pd.GetType().FullName != "System.Data.OleDb.OleDbPropertyDescriptorCollection+OleDbPropertyDescriptor")
		{
			return null;
		}
		if (_columnGetter == null)
		{
			PropertyInfo propertyInfo = pd.GetType().GetProperty("DataColumn", AccessorFlags);
			if (propertyInfo != null)
			{
				_columnGetter = propertyInfo.GetGetMethod(true);
			}
		}
		if (_columnGetter == null)
		{
			return null;
		}
		return _columnGetter.Invoke(pd, new object[0]) as DataColumn;
	}

	/// <summary>
	/// A DataView maps to its underlying table; anything else, including null, gives null.
	/// </summary>
	public static DataTable AsDataTable(object cm)
	{
		if (cm is DataTable)
		{
			return (DataTable)cm;
		}
		if (cm is DataView)
		{
			return ((DataView)cm).Table;
		}
		return null;
	}

	/// <summary>
	/// Follows the same relation-then-table order as GetDefaultView but returns the table itself
	/// rather than its view.
	/// </summary>
	public static DataTable GetChildTable(PropertyDescriptor pd)
	{
		if (BrowserInteropHelper.IsBrowserHosted)
		{
			return null;
		}
		if (pd.GetType().FullName == "System.Data.OleDb.OleDbPropertyDescriptorCollection+OleDbPropertyDescriptor")
		{
			if (_relationGetter == null)
			{
				PropertyInfo relationProperty = pd.GetType().GetProperty("DataRelation", AccessorFlags);
				if (relationProperty != null)
				{
					_relationGetter = relationProperty.GetGetMethod(true);
				}
			}
			if (_relationGetter != null)
			{
				DataRelation dataRelation = _relationGetter.Invoke(pd, new object[0]) as DataRelation;
				if (dataRelation != null)
				{
					return dataRelation.ChildTable;
				}
			}
		}
		if (pd.GetType().FullName == "System.Data.OleDb.OleDbPropertyDescriptorCollection+OleDbPropertyDescriptor")
		{
			if (_tableGetter == null)
			{
				PropertyInfo tableProperty = pd.GetType().GetProperty("DataTable", AccessorFlags);
				if (tableProperty != null)
				{
					_tableGetter = tableProperty.GetGetMethod(true);
				}
			}
			if (_tableGetter != null)
			{
				return _tableGetter.Invoke(pd, new object[0]) as DataTable;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a throwaway instance with the parameterless constructor when one exists, so that
	/// instance-level descriptors can answer. Only MissingMethodException is caught; any other
	/// failure in the constructor propagates.
	/// </summary>
	private static PropertyDescriptorCollection GetPropertiesFromType(Type t, bool useDataProperties)
	{
		object obj = null;
		try
		{
			ConstructorInfo constructor = t.GetConstructor(new Type[0]);
			if (constructor != null)
			{
				obj = Activator.CreateInstance(t);
			}
		}
		catch (MissingMethodException e)
		{
			if (!BrowserInteropHelper.IsBrowserHosted)
			{
				FileTraceHelper.WriteExceptionTrace(e);
			}
		}
		// Without an instance, falls back to type-level properties; the Browsable(true) filter
		// drops members marked not browsable.
		if (obj == null)
		{
			return TypeDescriptor.GetProperties(t, new Attribute[1]
			{
				new BrowsableAttribute(browsable: true)
			});
		}
		if (!useDataProperties)
		{
			return TypeDescriptor.GetProperties(obj, new Attribute[1]
			{
				new BrowsableAttribute(browsable: true)
			}, noCustomTypeDesc: false);
		}
		return GetDataProperties(obj);
	}

	/// <summary>
	/// Maps a type to the properties of the items it holds. Null gives an empty collection,
	/// ITypedList types are asked through an instance, arrays use their element type, and a type
	/// with a public Item property not typed as object uses that item type, so List&lt;Customer&gt;
	/// yields the properties of Customer.
	/// </summary>
	public static PropertyDescriptorCollection GetPropertiesForType(Type t)
	{
		if (t == null)
		{
			return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
		}
		if (typeof(ITypedList).IsAssignableFrom(t))
		{
			return GetPropertiesFromType(t, true);
		}
		if (typeof(Array).IsAssignableFrom(t))
		{
			return GetPropertiesFromType(t.GetElementType(), false);
		}
		PropertyInfo[] source = t.GetProperties();
		for (int i = 0; i < source.Length; i++)
		{
			// When a type has several indexers, the first matching Item property wins.
			if ("Item".Equals(source[i].Name) && source[i].PropertyType != typeof(object))
			{
				return GetPropertiesFromType(source[i].PropertyType, false);
			}
		}
		return GetPropertiesFromType(t, false);
	}

	public static Type GetObjectItemType(object v)
	{
		if (v != null)
		{
			return GetFirstPropertyType(v.GetType());
		}
		return null;
	}

	/// <summary>
	/// Runs the same Item scan as GetPropertiesForType but returns the item type itself. It returns
	/// null when the type has no Item property or only object-typed ones.
	/// </summary>
	public static Type GetFirstPropertyType(Type _t)
	{
		PropertyInfo[] properties = _t.GetProperties();
		for (int i = 0; i < properties.Length; i++)
		{
			if ("Item".Equals(properties[i].Name) && properties[i].PropertyType != typeof(object))
			{
				return properties[i].PropertyType;
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the properties that describe the items of value. An IListSource is swapped for its
	/// list, and an ITypedList answers directly, with the value checked before its list. Otherwise
	/// it uses the first item's browsable properties, then that item's public instance fields, then
	/// the Item type of the list type, and finally the value's own type. Null gives an empty
	/// collection.
	/// </summary>
	public static PropertyDescriptorCollection GetDataProperties(object value)
	{
		if (value == null)
		{
			return new PropertyDescriptorCollection(new PropertyDescriptor[0]);
		}
		IEnumerable enumerable = value as IEnumerable;
		if (value is IListSource)
		{
			enumerable = ((IListSource)value).GetList();
		}
		if (value is ITypedList)
		{
			return ((ITypedList)value).GetItemProperties(null);
		}
		if (enumerable is ITypedList)
		{
			return ((ITypedList)enumerable).GetItemProperties(null);
		}
		if (enumerable != null)
		{
			PropertyDescriptorCollection result = PropertyDescriptorCollection.Empty;
			IEnumerator enumerator = enumerable.GetEnumerator();
			// Examines only the first item, so a list of mixed item types is described by its
			// first item; an empty list goes straight to the type-based lookup.
			if (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				result = TypeDescriptor.GetProperties(current, new Attribute[1]
				{
					new BrowsableAttribute(browsable: true)
				});
				if (result.Count == 0 && current != null)
				{
					FieldInfo[] array = current.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
					if (array.Length > 0)
					{
						// Items that have public fields but no properties get one descriptor per
						// field, so they can still be bound.
						result = GetFieldProperties(current.GetType(), array);
					}
				}
			}
			if (result.Count == 0)
			{
				result = GetPropertiesForType(enumerable.GetType());
			}
			if (result.Count > 0)
			{
				return result;
			}
		}
		// Reached for values that are not enumerable and for lists where none of the steps above
		// found a property.
		return GetPropertiesForType(value.GetType());
	}

	private static PropertyDescriptorCollection GetFieldProperties(Type t, FieldInfo[] fields)
	{
		PropertyDescriptor[] array = new PropertyDescriptor[fields.Length];
		for (int i = 0; i < fields.Length; i++)
		{
			array[i] = new FieldPropertyDescriptor(fields[i].Name, fields[i], null, t);
		}
		return new PropertyDescriptorCollection(array);
	}

	/// <summary>
	/// Resolves property against the item properties of source, then reads it from item. A null or
	/// empty name returns item itself, so an empty binding path binds the whole item.
	/// </summary>
	public static object GetPropertyValue(object source, string property, object item)
	{
		if (property == null || property == "")
		{
			return item;
		}
		PropertyDescriptorCollection properties = GetDataProperties(source);
		PropertyDescriptor propertyDescriptor = properties[property];
		if (propertyDescriptor == null)
		{
			// Falls back to a case-insensitive match, so "name" finds a Name property; the first
			// match wins.
			string text = property.ToLower();
			foreach (PropertyDescriptor candidate in properties)
			{
				if (candidate.Name.ToLower() == text)
				{
					propertyDescriptor = candidate;
					break;
				}
			}
		}
		if (propertyDescriptor != null)
		{
			return propertyDescriptor.GetValue(item);
		}
		if (_propCache == null)
		{
			_propCache = new Hashtable();
		}
		if (!_propCache.Contains(property))
		{
			_propCache.Add(property, null);
		}
		// A name that cannot be resolved also returns item unchanged rather than throwing.
		return item;
	}

	public ListBindingHelper()
	{
	}
}

/*
 * Supplies per-property value accessors for a collection view, choosing among typed-list,
 * group-converter, type-descriptor and unbound-field strategies, each available as a delegate and
 * as an expression tree that invokes it. Several delegates are built once and cached in fields,
 * and the attribute check on the first source item is remembered through isEnumerationComplete. It
 * also finds where an item falls among the stored records for a sort description. AttachView links
 * an external ICollectionView, so that when its current item changes, the groups holding that item
 * are expanded and this view's current item moves to match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

using Spire.Windows.Data;

internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    /// <summary>
    /// Looks only at the first source item, and only once: after a successful look
    /// isEnumerationComplete stays true, so later calls return the remembered hasDisplayAttribute
    /// without enumerating again. With an empty source the flag stays false and the next call tries
    /// again.
    /// </summary>
    internal bool CheckSourceAttributes()
    {
        if (!isEnumerationComplete)
        {
            IEnumerator sourceEnumerator = SourceCollection.GetEnumerator();
            if (sourceEnumerator == null)
                return false;

            if (sourceEnumerator.MoveNext())
            {
                foreach (Attribute attr in TypeDescriptor.GetAttributes(sourceEnumerator.Current))
                {
                    // For each attribute on the first item, reads the "AttributeName" property of
                    // its TypeId and treats the value "Value" as the display attribute.
                    string attrValue = TypeDescriptor.GetProperties(attr.TypeId)["AttributeName"].GetValue(attr.TypeId) as string;
                    if (attrValue.Equals("Value"))
                    {
                        hasDisplayAttribute = true;
                        break;
                    }
                }
                isEnumerationComplete = true;
            }
        }

        return hasDisplayAttribute;
    }
    /// <summary>
    /// Returns null when the view is not grouped. The delegate is built on the first call and then
    /// reused, so propertyName has no effect here; the name is supplied on each invocation instead.
    /// </summary>
    internal Func<string, object, object> CreateTypedListAccessor(string propertyName)
    {
        if (isGrouped)
        {
            ITypedList typedList = SourceCollection as ITypedList;
            if (cachedTypedListAccessor == null)
            {
                cachedTypedListAccessor = (name, item) =>
                    {
                        // Properties are fetched from the typed list on every invocation and
                        // matched by exact name; an unmatched name yields null.
                        PropertyDescriptorCollection properties = typedList.GetItemProperties(new PropertyDescriptor[0]);
                        for (int i = 0; i < properties.Count; i++)
                        {
                            if (properties[i].Name == name)
                            {
                                return properties[i].GetValue(item);
                            }
                        }

                        return null;
                    };
            }

            return cachedTypedListAccessor;
        }

        return null;
    }
    /// <summary>
    /// Finds the first PropertyGroupDescription whose PropertyName matches and, if it has a
    /// converter, returns a delegate that converts the item to string through it, otherwise null. A
    /// new delegate is created on each call.
    /// </summary>
    internal Func<string, object, object> GetGroupConverter(string propertyName)
    {
        var pg = GroupDescriptions.OfType<PropertyGroupDescription>().FirstOrDefault(g => g.PropertyName == propertyName);
        if (pg != null && pg.Converter != null)
        {
            Func<string, object, object> exp = (name, item) =>
            {
                object converted = pg.Converter.Convert(item, typeof(string), pg.ConjalleTroarameter, null);
                return converted;
            };

            return exp;
        }
        return null;
    }
    /// <summary>
    /// Wraps the cached typed-list delegate in an expression that just calls it, so
    /// expression-based callers share the same lookup; null when not grouped.
    /// </summary>
    internal Expression<Func<string, object, object>> BuildTypedListExpression(string propertyName)
    {
        if (isGrouped)
        {
            Func<string, object, object> func = CreateTypedListAccessor(propertyName);
            if (func != null)
            {
                Expression<Func<string, object, object>> expression = (name, item) => func(name, item);
                return expression;
            }
        }

        return null;
    }
    /// <summary>
    /// Same wrapping for the group converter; null when no matching group description has a
    /// converter.
    /// </summary>
    internal Expression<Func<string, object, object>> BuildGroupConverterExpression(string propertyName)
    {
        Func<string, object, object> func = GetGroupConverter(propertyName);

        if (func != null)
        {
            Expression<Func<string, object, object>> expression = (name, item) => func(name, item);
            return expression;
        }
        return null;
    }

    /// <summary>
    /// Offered only when CheckSourceAttributes found the display attribute on the first source
    /// item.
    /// </summary>
    internal Expression<Func<string, object, object>> BuildDescriptorExpression(string propertyName)
    {
        if (CheckSourceAttributes())
        {
            Func<string, object, object> func = GetDescriptorAccessor(propertyName);
            Expression<Func<string, object, object>> expression = (name, item) => func(name, item);
            return expression;
        }
        return null;
    }

    /// <summary>
    /// Property descriptors are taken from the first source item and captured by the cached
    /// delegate, so every later item is read with the descriptors captured when the cache was first
    /// filled.
    /// </summary>
    private Func<string, object, object> GetDescriptorAccessor(string propertyName)
    {
        if (CheckSourceAttributes())
        {
            IEnumerator sourceEnumerator = SourceCollection.GetEnumerator();
            if (sourceEnumerator == null)
                return null;
            if (!sourceEnumerator.MoveNext())
                return null;

            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(sourceEnumerator.Current);
            if (cachedDescriptorAccessor == null)
            {
                cachedDescriptorAccessor = (name, item) =>
                {
                    for (int i = 0; i < properties.Count; i++)
                    {
                        if (properties[i].Name == name)
                        {
                            return properties[i].GetValue(item);
                        }
                    }

                    return null;
                };
            }
            return cachedDescriptorAccessor;
        }
        return null;
    }

    /// <summary>
    /// Uses GetFieldValue as the accessor when ReadIsCustomType reports true; the delegate is
    /// created once and cached, and derived views may override.
    /// </summary>
    internal virtual Func<string, object, object> GetUnboundAccessor(string propertyName)
    {
        if (ReadIsCustomType())
        {
            if (cachedUnboundAccessor == null)
            {
                cachedUnboundAccessor = new Func<string, object, object>(GetFieldValue);
            }
            return cachedUnboundAccessor;
        }
        return null;
    }

    internal virtual Expression<Func<string, object, object>> BuildUnboundExpression(string propertyName)
    {
        if (ReadIsCustomType())
        {
            Func<string, object, object> func = GetUnboundAccessor(propertyName);
            Expression<Func<string, object, object>> expression = (name, item) => func(name, item);
            return expression;
        }
        return null;
    }


    /// <summary>
    /// Returns a count rather than a pairwise comparison: starting at -1, it adds one for each
    /// stored record with a non-null value and stops at the first that sorts after record1 in the
    /// given direction. Example: ascending, record1 value 5, stored values 2, 4, 7 give 0, 1, 2 and
    /// stop at 7, returning 2. A null record1 value or no stored records gives 0. Values must
    /// implement IComparable.
    /// </summary>
    private int CompareItems(object record1, SortDescription sortDescripton)
    {
        int result = -1;
        bool ascending = sortDescripton.Direction == ListSortDirection.Ascending;
        // DataView sources are read through DataRowView column indexers instead of property
        // descriptors.
        if (IsDataView())
        {
            result = CompareRowValues(record1 as DataRowView, ascending, sortDescripton.PropertyName); 
        }
        else
        {
            PropertyDescriptor property = PropertyDescriptorExtensions.GetPropertyDescriptor(ReadItemProperties(), sortDescripton.PropertyName);
            object record1Value = property.GetValue(record1);
            if (record1Value == null)
                result = 0;
            else if (Records().Count == 0)
                result = 0;
            else
                foreach (RecordEntry record2Entry in Records())
                {
                    object record2 = record2Entry.Data;
                    object record2Value = property.GetValue(record2);
                    if (record2Value != null)
                    {
                        int comparison = ((IComparable)record2Value).CompareTo((IComparable)record1Value);
                        result++;
                        if (IsSortMatch(comparison, ascending)) break;
                    }
                }
        }
        return result;
    }
    /// <summary>
    /// Same counting as CompareItems, reading column values by name and skipping records whose
    /// value is null or DBNull.
    /// </summary>
    private int CompareRowValues(DataRowView record1, bool ascending, string propertyName)
    {
        int result = -1;

        object record1Value = record1[propertyName];
        if (record1Value == null)
            result = 0;
        else
            foreach (RecordEntry record2Entry in Records())
            {
                DataRowView record2 = record2Entry.Data as DataRowView;
                object record2Value = record2[propertyName];
                if (record2Value != null && !(record2Value is DBNull))
                {
                    int comparison = ((IComparable)record2Value).CompareTo((IComparable)record1Value);
                    result++;
                    if (IsSortMatch(comparison, ascending)) break;
                }
            }

        return result;
    }

    /// <summary>
    /// True when the other value sorts after the first in the chosen direction: a positive
    /// comparison for ascending, a negative one for descending. Zero never matches, so equal values
    /// keep the count growing.
    /// </summary>
    bool IsSortMatch(int result, bool ascending)
    {
        return (result > 0 && ascending) || (result < 0 && !ascending);
    }

    /// <summary>
    /// Returns the source itself when it is an IList, the list exposed by an IListSource, and null
    /// for any other enumerable.
    /// </summary>
    IList GetSourceList()
    {
        if (SourceCollection is IList)
            return SourceCollection as IList;

        if (SourceCollection is IListSource)
        {
            IListSource source = (IListSource)SourceCollection;
            return source.GetList();
        }

        return null;
    }
    

    /// <summary>
    /// Stores the view first so the handler can read it back through GetCollectionView.
    /// </summary>
    public void AttachView(ICollectionView view)
    {
        SetCollectionView(view);

        GetCollectionView().CurrentChanged += OnCurrentChanged;
    }
    /// <summary>
    /// Does nothing while refresh is deferred. Finds the record for the linked view's current item
    /// and, when group descriptions exist, expands groups toward it before making its data current
    /// here.
    /// </summary>
    void OnCurrentChanged(object sender, EventArgs e)
    {
        if (!IsDeferringRefresh())
        {
            if (GetCollectionView().CurrentItem != null && Records() != null)
            {
                RecordEntry current = Records().sf(GetCollectionView().CurrentItem);
                if (current != null)
                {
                    if (HasGroupDescriptions())
                        ExpandGroupToItem((Group)EnsureRootGroup(), current.Data);
                    MoveCurrentTo(current.Data);
                }
            }
        }
    }

    
    /// <summary>
    /// Works on one level only: compares the item's value for that level's property with each
    /// subgroup key and expands the matches. It does not descend into matched subgroups. DBNull and
    /// null keys are skipped, and keys must be IComparable against the item's value.
    /// </summary>
    void ExpandGroupToItem(Group group, object data)
    {
        bool applyRefresh = false;
        if (!group.IsBottomLevel)
        {
            // The cast throws if the description at this level is not a PropertyGroupDescription.
            string propName = ((PropertyGroupDescription)GroupDescriptions[group.Level]).PropertyName;
            object nameValue = null;
            if (IsDataView())
            {
                DataRowView dataRowView = data as DataRowView;
                nameValue = dataRowView[propName];
            }
            else
            {
                nameValue = Adapter.GetComparableValue(data, propName);
            }

            if (nameValue != null)
            {
                foreach (Group subgroup in group.Groups)
                {
                    if (subgroup.Key is DBNull)
                        continue;
                    if (subgroup.Key != null)
                    {
                        int result = ((IComparable)subgroup.Key).CompareTo((IComparable)nameValue);
                        if (result == 0)
                        {
                            if (!subgroup.IsExpanded)
                            {
                                subgroup.IsExpanded = true;
                                // applyRefresh batches the work so that several newly expanded
                                // subgroups cause a single Refresh.
                                if (applyRefresh == false)
                                    applyRefresh = true;
                            }
                        }
                    }
                }
            }
        }
        if (applyRefresh)
            Refresh();
    }

    public ICollectionView GetCollectionView()
    {
        return collectionView;
    }

    public void SetCollectionView(ICollectionView view)
    {
        collectionView = view;
    }

    /// <summary>
    /// Sets NeedsRefresh, then re-resolves the new-item constructor and reattaches source
    /// listeners.
    /// </summary>
    protected void MarkForRefresh()
    {
        SetFlag(CollectionViewFlags.NeedsRefresh, true);
        ResolveNewItemConstructor();
        AttachSourceListeners();
    }
}

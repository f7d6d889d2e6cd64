/*
 * Resolves column names that are dotted property paths, optionally with an indexer segment such as
 * Lines[1], through TypeDescriptor. FindPropertyEntry walks the path on a live record and returns
 * the final descriptor paired with the object it applies to, or with an indexed list element;
 * GetValue and SetValue build on that pair. GetPropertyDescriptor walks the same kind of path over
 * property types instead of instances. It treats a bracket whose contents are not an integer as a
 * separate case. The lazily cached propConditon delegate is the only shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Spire.Windows.Data
{
    public static class PropertyDescriptorExtensions
    {
        static Func<string, bool> propConditon;
        /// <summary>
        /// Returns null for a null name or when the path cannot be resolved. For an indexed last
        /// segment the pair already holds the list element, so it is returned directly; otherwise
        /// the descriptor reads the property from its owning object.
        /// </summary>
        public static object GetValue(this PropertyDescriptorCollection pdc, object record, string columnName)
        {
            if (columnName == null)
                return null;
            var pair = pdc.FindPropertyEntry(record, columnName);
            if (pair.Key == null || null == pair.Value)
                return null;
            else if (columnName.IndexOf('[')>0)
            {
                return pair.Value;
            }
            else
            {
                return pair.Key.GetValue(pair.Value);
            }
        }

        /// <summary>
        /// For "Address.Lines[1]", Address is read from the record and pdc becomes the properties
        /// of that value. Lines is then found, its value is cast to IList, and element 1 is paired
        /// with the Lines descriptor. An intermediate segment that is not found leaves obj and pdc
        /// unchanged, so the next segment is looked up on the same object. All lookups ignore case.
        /// </summary>
        internal static KeyValuePair<PropertyDescriptor, object> FindPropertyEntry(this PropertyDescriptorCollection pdc, object record, string columnName)
        {
            bool bIsSpecial = false;
            int index = -1;
            string[] columnNames = columnName.Split('.');
            int iLength = columnNames.Count();
            object obj = record;
            PropertyDescriptor prop = null;
            for (int i = 0; i < iLength; i++)
            {
                columnName = columnNames[i];
                if (i < iLength - 1)
                {
                    prop = pdc.Find(columnName, true);
                    if (prop != null)
                    {
                        obj = prop.GetValue(obj);
                        pdc = TypeDescriptor.GetProperties(obj);
                    }
                    continue;
                }
                // The text between the first '[' and the first ']' must parse as an integer, or
                // Convert.ToInt32 throws.
                bIsSpecial = columnName.IndexOf('[') != -1;
                if (bIsSpecial)
                {
                    var tmpcolname = columnName.Substring(0, columnName.IndexOf('['));
                    var index_str = columnName.Substring(columnName.IndexOf('[') + 1, columnName.IndexOf(']') - columnName.IndexOf('[') - 1);
                    index = Convert.ToInt32(index_str);
                    columnName = tmpcolname;
                }
                prop = pdc.Find(columnName, true);
                if (prop == null)
                {
                    return default(KeyValuePair<PropertyDescriptor, object>);
                }
                // A negative parsed index skips the list lookup and falls through to pairing the
                // descriptor with its owner.
                if (bIsSpecial && index >= 0)
                {
                    IList coll = prop.GetValue(obj) as IList;
                    return new KeyValuePair<PropertyDescriptor, object>(prop, coll[index]);
                }
                // The pair holds the object that owns the property, not the property's value.
                return new KeyValuePair<PropertyDescriptor, object>(prop, obj);
            }

            return default(KeyValuePair<PropertyDescriptor, object>);
        }

        /// <summary>
        /// Writes only when both the descriptor and its target object were found; otherwise the
        /// call does nothing.
        /// </summary>
        public static void SetValue(this PropertyDescriptorCollection pdc, object record, object value, string columnName)
        {
            KeyValuePair<PropertyDescriptor, object> pair = pdc.FindPropertyEntry(record, columnName);
            if (pair.Key != null && pair.Value != null)
                pair.Key.SetValue(pair.Value, value);
        }

        /// <summary>
        /// Works on types rather than instances, so no record is needed; lookups here are
        /// case-sensitive, unlike FindPropertyEntry.
        /// </summary>
        public static PropertyDescriptor GetPropertyDescriptor(this PropertyDescriptorCollection pdc, string columnName)
        {
            if (columnName == null)
            {
                throw new InvalidOperationException("****");
            }
            PropertyDescriptor retPd = null;

            string[] columnNames = columnName.Split('.');
            int columnsCount = columnNames.Count();
            bool isSpecial = false;
            if (propConditon == null)
            {
                propConditon = SpecialPropConditon;
            }
            var specialNames = columnNames.Where(propConditon);
            // Only the first bracketed segment decides the mode: a numeric index such as [3] keeps
            // the plain path walk, while contents such as [Key] switch to the special search.
            if (specialNames.Count() > 0)
            {
                var firstSpecial = specialNames.ElementAt(0);
                var indexText = firstSpecial.Substring(firstSpecial.IndexOf('[') + 1, firstSpecial.IndexOf(']') - firstSpecial.IndexOf('[') - 1);
                int parsedIndex;
                isSpecial = !int.TryParse(indexText, out parsedIndex);
            }
            if (isSpecial)
            {
                for (int i = 0; i < columnsCount; i++)
                {
                    columnName = columnNames[i];
                    // Triggered by the first bracketed segment. The text before '[' names a
                    // property on the current type, and each property of that property's type is
                    // checked for a descriptor named like the final path segment. For
                    // "Items[Key].Price", the result is the first Price found on the type of any
                    // property of Items' type.
                    if (i == columnsCount - 1 || (columnName.Contains('[') && columnName.Contains(']')))
                    {
                        var specialColName = columnName.Substring(0, columnName.IndexOf('['));
                        var pd = pdc.Find(specialColName, false);
                        var properties = pd.PropertyType.GetProperties();
                        retPd = null;
                        for (int j = 0; j < properties.Length; j++)
                        {
                            var childPd = properties[j];
                            var childPdc = TypeDescriptor.GetProperties(childPd.PropertyType);
                            retPd = childPdc.Find(columnNames[columnsCount - 1], false);
                            if (retPd != null)
                            {
                                break;
                            }
                        }
                        // Leaves the outer loop after the first bracketed segment, so segments
                        // between it and the last are not walked.
                        break;
                    }
                    else
                    {
                        var pd = pdc.Find(columnName, false);
                        
                        if (pd != null)
                        {
                            pdc = TypeDescriptor.GetProperties(pd.PropertyType);
                        }
                    }
                }
                return retPd;
            }
            else 
            {
                // Every segment but the last moves pdc to the properties of that segment's type; a
                // segment that is not found leaves pdc where it was. The last segment is then
                // looked up exactly as written.
                for (int i = 0; i < columnsCount - 1; i++)
                {
                    var pd = pdc.Find(columnNames[i], false);

                    if (pd != null)
                    {
                        pdc = TypeDescriptor.GetProperties(pd.PropertyType);
                    }
                }
                // With a single segment, columnName still holds the original text, which equals
                // columnNames[0].
                var resultName = columnsCount > 1 ? columnNames[columnsCount - 1] : columnName;
                return pdc.Find(resultName, false);
            }
        }


        /// <summary>
        /// True when the segment contains both '[' and ']', regardless of their order.
        /// </summary>
        static bool SpecialPropConditon(string name)
        {
            if (name.Contains('[') && name.Contains(']'))
            {
                return true;
            }
            return false;
        }
    }
}

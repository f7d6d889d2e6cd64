/*
 * Turns summary column definitions into display text for grid summary rows. A column's Format
 * string names aggregate properties in braces. The parse methods rewrite that string into a
 * positional .NET composite format and return the matching PropertyDescriptors; the group variant
 * also splices in the group's key, level or grouped property name. GetSummaryAggregate picks an
 * aggregate, ExtractSummaryValues runs that aggregate's action over the items and reads the
 * results back through the descriptors, and the Build and Format methods pass those values to
 * string.Format. When throwOnError is false, an unclosed brace clears column.Format on the column
 * object itself.
 */
using Spire.Windows.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Spire.Linq;
using System.Collections;

internal static class SummaryFormatter
{
    /// <summary>
    /// These names are matched against brace contents in group formats and used to look up
    /// descriptors on SortDescriptor and Group. ParseSummaryFormatDescriptors strips the literal
    /// "{Key}", "{Level}" and "{MappingName}" tokens, so changing these fields does not change what
    /// that method strips.
    /// </summary>
    public static string ItemsPropertyName = "MappingName";
    public static string KeyPropertyName = "Key";
    public static string CountPropertyName = "Level";

    /// <summary>
    /// Builds one text per summary column, keyed by column name, and lets the row's Title template
    /// pick them out by name.
    /// </summary>
    public static string FormatSummaryTitle(SummaryRecordEntry record, ICollectionViewAdv view)
    {
        List<AggregateState> _aggregateValue = record.SummaryValues;
        ISummaryRow sr = record.SummaryRow;
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        sr.SummaryColumns.ForEach(summaryColumn =>
        {
            // Expects every summary column to have an AggregateState with the same Name; the
            // result is dereferenced without a check.
            AggregateState item = _aggregateValue.FirstOrDefault(summaryValue => summaryValue.Name == summaryColumn.Name);
            var value = BuildSummaryText(item.AggregateValues, summaryColumn, view);
            // Dictionary.Add throws if two summary columns share a Name.
            dictionary.Add(summaryColumn.Name, value);
        });
        var title = sr.Title.FormatByName(dictionary);
        return title;
    }

    /// <summary>
    /// Returns the formatted text for the first summary column whose MappingName matches. It
    /// returns an empty string when no column matches or the record has no values.
    /// </summary>
    public static string GetSummaryValueByName(SummaryRecordEntry record, string mappingName, ICollectionViewAdv view)
    {
        var propertyName = string.Empty;
        var sr = record.SummaryRow;
        var result = sr.SummaryColumns.FirstOrDefault(summaryColumn => summaryColumn.MappingName == mappingName);
        var _aggregateValue = record.SummaryValues;
        if (_aggregateValue != null && result != null)
        {
            AggregateState item = _aggregateValue.FirstOrDefault(summaryValue => summaryValue.Name == result.Name);
            propertyName = BuildSummaryText(item.AggregateValues, result, view);
        }

        return propertyName;

    }

    /// <summary>
    /// Same lookup as GetSummaryValueByName, but the text is built with the group format, so Key,
    /// Level and MappingName placeholders are filled from the group.
    /// </summary>
    public static string GetGroupSummaryValue(SummaryRecordEntry record, string mappingName, ICollectionViewAdv view, Group group)
    {
        var propertyName = string.Empty;
        var sr = record.SummaryRow;
        var result = sr.SummaryColumns.FirstOrDefault(summaryColumn => summaryColumn.MappingName == mappingName);
        var _aggregateValue = record.SummaryValues;

        if (_aggregateValue != null && result != null)
        {
            AggregateState item = _aggregateValue.FirstOrDefault(summaryValue => summaryValue.Name == result.Name);
            propertyName = BuildGroupSummaryText(item.AggregateValues, result, view, group);
        }

        return propertyName;

    }

    /// <summary>
    /// Resolves the aggregate for the column, then computes and formats it over the given items;
    /// values, when non-null, also collects each result by property name.
    /// </summary>
    public static object EvaluateSummaryAggregate(IEnumerable items, ISummaryColumnDescriptor column, Dictionary<string, object> values, ICollectionViewAdv view)
    {
        var _summaryProperty = GetSummaryAggregate(column, view);
        return FormatAggregateResult(items, _summaryProperty, values, column, view);
    }

    internal static object FormatAggregateResult(IEnumerable items, ISummaryAggregate aggregate, Dictionary<string, object> values, ISummaryColumnDescriptor column, ICollectionViewAdv view)
    {
        var format = string.Empty;

        object[] aggregateValues = ExtractSummaryValues(items, aggregate, values, column, out format, view) as object[];
        // When ExtractSummaryValues catches an exception it returns the message string, which the
        // cast turns into null. Failures, and a null aggregate, therefore come out as an empty
        // string.
        if (aggregateValues != null)
            return string.Format(format, aggregateValues);
        return string.Empty;
    }

    /// <summary>
    /// Formats values that were already computed; nothing is computed when the dictionary is empty.
    /// </summary>
    internal static string BuildSummaryText(Dictionary<string, object> aggregateValues, ISummaryColumnDescriptor column, ICollectionViewAdv view)
    {
        if (aggregateValues.Count > 0)
        {
            var _summaryProperty = GetSummaryAggregate(column, view);
            if (_summaryProperty != null)
            {
                var format = string.Empty;
                // Only the rewritten format is used here; the returned descriptors are ignored.
                ParseSummaryFormatDescriptors(false, _summaryProperty, column, out format);
                // Values fill the positional placeholders in the dictionary's enumeration order,
                // so that order must follow the placeholder order in the format.
                var values = aggregateValues.Values.ToArray();
                return String.Format(format, values);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Unlike BuildSummaryText, there is no empty-dictionary check; it returns empty text only when
    /// no aggregate can be resolved.
    /// </summary>
    internal static string BuildGroupSummaryText(Dictionary<string, object> aggregateValues, ISummaryColumnDescriptor column, ICollectionViewAdv view, Group group)
    {
        var _summaryProperty = GetSummaryAggregate(column, view);
        if (_summaryProperty == null) return string.Empty;
        var format = string.Empty;
        ParseGroupFormatDescriptors(false, _summaryProperty, column, out format, view, group);
        var values = aggregateValues.Values.ToArray();
        return String.Format(format, values);
    }

    /// <summary>
    /// Scans column.Format and replaces each aggregate property name with its index. Group
    /// placeholders are turned into literal text. Example: "{Key}: {Sum}" with a Sum property
    /// becomes "{}: {0}" after the scan, then "Asia: {0}" when the group's Key is Asia. The method
    /// returns only the Sum descriptor.
    /// </summary>
    internal static PropertyDescriptor[] ParseGroupFormatDescriptors(bool throwOnError, ISummaryAggregate aggregate, ISummaryColumnDescriptor column, out string format, ICollectionView view, Group group)
    {
        format = string.Empty;
        var description = TypeDescriptor.GetProperties(aggregate);
        // Descriptors for the special placeholders; each comes from a framework type, not from the
        // aggregate.
        var keyList = TypeDescriptor.GetProperties(typeof(SortDescriptor)).Find(ItemsPropertyName, false);
        var groupKey = TypeDescriptor.GetProperties(typeof(Group)).Find(KeyPropertyName, false);
        var groupLevel = TypeDescriptor.GetProperties(typeof(Group)).Find(CountPropertyName, false);
        List<PropertyDescriptor> propDesList = new List<PropertyDescriptor>();

        int iOpenIndex = column.Format.IndexOf("{");

        StringBuilder sbToReplace = new StringBuilder();
        int iEndIndex = 0;
        int iSpecialCount = 0;

        if (iOpenIndex == -1)
            sbToReplace.Append(column.Format);
        else
            sbToReplace.Append(column.Format.Substring(0, iOpenIndex + 1));

        while (iOpenIndex != -1)
        {
            int iCloseIndex = column.Format.IndexOf("}", iOpenIndex);
            // A '{' with no later '}' is treated as a malformed format.
            if (iCloseIndex == -1 || iCloseIndex <= iOpenIndex)
            {
                if (!throwOnError)
                {
                    // Clearing Format makes later calls on this column parse an empty string.
                    column.Format = string.Empty;
                    return new PropertyDescriptor[0];
                }
                throw new FormatException("Invalid format : " + sbToReplace.ToString());
            }

            // The name ends at the first '}' or ':', so a format specifier such as ":N2" is kept
            // in the output text.
            iEndIndex = column.Format.IndexOfAny(new char[] { '}', ':' }, iOpenIndex);

            string strColumn = column.Format.Substring(iOpenIndex + 1, iEndIndex - iOpenIndex - 1);
            PropertyDescriptor prop = description[strColumn];

            if (prop != null)
            {
                // Subtracting the special placeholders already seen keeps the indexes contiguous,
                // because those placeholders are removed from the returned array.
                sbToReplace.Append(propDesList.Count - iSpecialCount);
                propDesList.Add(prop);
            }
            else
            {
                if (throwOnError)
                    throw new FormatException("Invalid format : " + strColumn);

                // A special name gets no index appended, so it is left as "{}" for the replacement
                // pass. Unknown names that are not special are also left as "{}", with no
                // descriptor added.
                if (strColumn == ItemsPropertyName)
                {
                    propDesList.Add(keyList);
                    iSpecialCount++;
                }
                else if (strColumn == KeyPropertyName)
                {
                    propDesList.Add(groupKey);
                    iSpecialCount++;
                }
                else if (strColumn == CountPropertyName)
                {
                    propDesList.Add(groupLevel);
                    iSpecialCount++;
                }
            }

            // Copies the literal text between this placeholder's end (including any specifier and
            // '}') and the next '{'.
            iOpenIndex = column.Format.IndexOf("{", iCloseIndex);

            if (iOpenIndex != -1)
                sbToReplace.Append(column.Format.Substring(iEndIndex, iOpenIndex - iEndIndex + 1));
            else
                sbToReplace.Append(column.Format.Substring(iEndIndex));
        }

        format = sbToReplace.ToString();
        // Each special descriptor consumes the first remaining '{' and the character after it, so
        // special placeholders are filled in order of appearance.
        foreach (var item in propDesList)
        {
            if (item.Name == ItemsPropertyName)
            {
                // Assumes group descriptions are PropertyGroupDescription and that Level is
                // one-based, since index Level - 1 is used.
                string GroupKey = (view.GroupDescriptions[group.Level - 1] as System.Windows.Data.PropertyGroupDescription).PropertyName;
                int iGroupKeyIndex = format.IndexOf("{");
                format = format.Remove(iGroupKeyIndex, 2);
                if (iGroupKeyIndex == 0)
                    format = format.Insert(iGroupKeyIndex, GroupKey);
                else
                    format = format.Insert(iGroupKeyIndex - 1, GroupKey);
            }
            if (item.Name == KeyPropertyName)
            {
                var value = item.GetValue(group);

                int iFirstKeyListIndex = format.IndexOf("{");
                format = format.Remove(iFirstKeyListIndex, 2);
                format = format.Insert(iFirstKeyListIndex == 0 ? 0 : iFirstKeyListIndex - 1, value.ToString());
            }
            if (item.Name == CountPropertyName)
            {
                var value = item.GetValue(group);
                // Replace swaps every remaining '{' for the level value, not only the next one.
                format = format.Replace("{", value.ToString());
            }
        }

        // List.Remove drops only the first occurrence of each special descriptor.
        propDesList.Remove(keyList);
        propDesList.Remove(groupKey);
        propDesList.Remove(groupLevel);
        return propDesList.ToArray();
    }

    /// <summary>
    /// Like the group parser, but the special tokens are removed outright. Example: "{Key} total
    /// {Sum:C}" becomes " total {0:C}". Any name that is not an aggregate property makes it return
    /// an empty array, without clearing Format.
    /// </summary>
    internal static PropertyDescriptor[] ParseSummaryFormatDescriptors(bool throwOnError, ISummaryAggregate aggregate, ISummaryColumnDescriptor column, out string format)
    {
        format = string.Empty;
        var description = TypeDescriptor.GetProperties(aggregate);
        List<PropertyDescriptor> propDesList = new List<PropertyDescriptor>();

        // Only the exact tokens are stripped; "{Key:...}" with a specifier is not removed and then
        // fails the property lookup.
        string strSeletedQuery = column.Format.Replace("{Key}", "");
        strSeletedQuery = strSeletedQuery.Replace("{Level}", "");
        strSeletedQuery = strSeletedQuery.Replace("{MappingName}", "");

        int iOpenIndex = strSeletedQuery.IndexOf("{");

        StringBuilder sbToReplace = new StringBuilder();
        int iEndIndex = 0;

        if (iOpenIndex == -1)
            sbToReplace.Append(strSeletedQuery);
        else
            sbToReplace.Append(strSeletedQuery.Substring(0, iOpenIndex + 1));

        while (iOpenIndex != -1)
        {
            int iCloseIndex = strSeletedQuery.IndexOf("}", iOpenIndex);
            if (iCloseIndex == -1 || iCloseIndex <= iOpenIndex)
            {
                if (!throwOnError)
                {
                    column.Format = string.Empty;
                    return new PropertyDescriptor[0];
                }
                throw new FormatException("Invalid format : " + sbToReplace.ToString());
            }

            iEndIndex = strSeletedQuery.IndexOfAny(new char[] { '}', ':' }, iOpenIndex);

            string strColumn = strSeletedQuery.Substring(iOpenIndex + 1, iEndIndex - iOpenIndex - 1);
            PropertyDescriptor prop = description[strColumn];
            if (prop == null)
            {
                if (!throwOnError)
                    return new PropertyDescriptor[0];
                throw new FormatException("Invalid format : " + strColumn);
            }

            sbToReplace.Append(propDesList.Count);
            propDesList.Add(prop);

            iOpenIndex = strSeletedQuery.IndexOf("{", iCloseIndex);

            if (iOpenIndex != -1)
                sbToReplace.Append(strSeletedQuery.Substring(iEndIndex, iOpenIndex - iEndIndex + 1));
            else
                sbToReplace.Append(strSeletedQuery.Substring(iEndIndex));
        }

        format = sbToReplace.ToString();
        return propDesList.ToArray();
    }

    /// <summary>
    /// Runs the aggregate once per descriptor over all items and returns the read-back values as
    /// object[]. It returns null for a null aggregate, or the exception message string on failure.
    /// The format comes from ParseSummaryFormatDescriptors.
    /// </summary>
    internal static object ExtractSummaryValues(IEnumerable items, ISummaryAggregate aggregate, Dictionary<string, object> values, ISummaryColumnDescriptor column, out string format, ICollectionViewAdv view)
    {
        format = String.Empty;
        if (aggregate == null)
        {
            return null;
        }

        IEnumerator xmlCursor = items.GetEnumerator();
        // A single MoveNext only tests whether there are any items; the enumerator is not used
        // after that.
        bool blnHasItems = xmlCursor.MoveNext();
        var unboundFunction = view as IUnboundExpressionFunc;
        var aggregatePropertyDescripters = ParseSummaryFormatDescriptors(false, aggregate, column, out format);

        Delegate method = null;

        // The unbound path needs all three things: a provider aggregate, a view that supplies
        // expressions, and an expression registered for this column.
        bool isUnboundAggregates = aggregate is ISummaryAggregateProvider
            && unboundFunction != null
            && unboundFunction.GetValueExpression(column.MappingName) != null;

        var flagHolder = aggregate as IFlagHolder;
        var toggleable = view as IToggleable;
        if (flagHolder != null && toggleable != null)
        {
            // Passes the view's active state to the aggregate before its action is created.
            flagHolder.SetIsFlagged(toggleable.GetIsActive());
        }

        if (isUnboundAggregates)
            method = ((ISummaryAggregateProvider)aggregate).GetAggregateAction();
        else
            method = aggregate.CreateAggregateAction();

        object[] objectObjects = new object[aggregatePropertyDescripters.Length];

        try
        {
            for (var i = 0; i < aggregatePropertyDescripters.Length; i++)
            {
                if (aggregatePropertyDescripters[i] != null)
                {
                    // With no items, each property is recorded as 0 in values, while its slot in
                    // the returned array stays null.
                    if (!blnHasItems)
                    {
                        if (values != null)
                        {
                            values.Add(aggregatePropertyDescripters[i].Name, 0);
                        }
                        continue;
                    }

                    // Unbound aggregates also need the expression value of the field.
                    if (isUnboundAggregates)
                    {
                        // The delegate is expected to store its result in the aggregate's property
                        // for this descriptor; that value is read back just below.
                        method.DynamicInvoke(items, column.MappingName, unboundFunction.GetValueExpression(column.MappingName), aggregatePropertyDescripters[i]);
                    }
                    else
                    {
                        method.DynamicInvoke(items, column.MappingName, aggregatePropertyDescripters[i]);
                    }

                    objectObjects[i] = aggregatePropertyDescripters[i].GetValue(aggregate);

                    if (values != null)
                    {
                        values.Add(aggregatePropertyDescripters[i].Name, objectObjects[i]);
                    }
                }
                else
                {
                    objectObjects[i] = null;
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions thrown inside the delegate arrive wrapped by DynamicInvoke in
            // TargetInvocationException, so this is usually the wrapper's message. A duplicate
            // name in values also ends up here.
            return ex.Message;
        }

        return objectObjects;
    }

    public static ISummaryAggregate GetSummaryAggregate(ISummaryColumnDescriptor column, ICollectionViewAdv view)
    {
        ISummaryAggregate result = null;

        // A Custom column with no CustomAggregate falls through to the factory. The factory has no
        // Custom case, so the result is null and callers produce empty text.
        if (column.SummaryType != SummaryType.Custom)
            result = CreateSummaryAggregate(column.SummaryType, view);
        else if (column.CustomAggregate != null)
            result = column.CustomAggregate;
        else
            result = CreateSummaryAggregate(column.SummaryType, view);

        return result;
    }

    /// <summary>
    /// Builds table-based aggregates for DataTable or DataView sources and item-based ones for
    /// other collections.
    /// </summary>
    private static ISummaryAggregate CreateSummaryAggregate(SummaryType summaryType, ICollectionViewAdv view)
    {
        var isDataTable = false;

        if (view.SourceCollection is DataTable) isDataTable = true;
        else if (view.SourceCollection is DataView) isDataTable = true;

        var m_dataTable = default(DataTable);
        if (isDataTable)
        {
            // For a DataView, the aggregate is built over its underlying Table.
            m_dataTable = view.SourceCollection as DataTable ?? (view.SourceCollection as DataView).Table;
            switch (summaryType)
            {
                case SummaryType.CountAggregate:
                    return new DataTableCountAggregate(m_dataTable);

                case SummaryType.DoubleAggregate:
                    return new DoubleSummaryAggregate(m_dataTable);

                case SummaryType.Int32Aggregate:
                    return new IntSummaryAggregate(m_dataTable);
            }
        }
        else
        {
            switch (summaryType)
            {
                case SummaryType.CountAggregate:
                    return new ItemCounter();

                case SummaryType.DoubleAggregate:
                    return new DoubleValueAggregate();

                case SummaryType.Int32Aggregate:
                    return new ColumnAggregator();
            }
        }

        // Reached for any summary type outside the three handled cases.
        return null;
    }
}

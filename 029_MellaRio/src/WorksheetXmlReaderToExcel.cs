/*
 * Reads data-validation and autofilter elements from a worksheet XML stream into the spreadsheet
 * model, through a forward-only XmlReader that each method expects to be positioned on the element
 * it handles. ReadValidations builds one XlsValidation from attributes, passes selected child
 * elements to ReadValidationBody, post-processes the record with NormalizeStringFormula and
 * finally adds the validation to the collection. ReadAutoFilters selects a filter column by index
 * and dispatches its children by local name to the condition, top-ten and custom readers, which
 * write into that column's flags and its first or second condition. The dispatching loops call
 * Skip after every child to reach the next sibling, stopping at an end element.
 */
using System;
using CellDataType = MellaRio.CellDataType;
using FilterConditionType = MellaRio.FilterConditionType;
using FilterDataType = MellaRio.FilterDataType;
using FormulaToken = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken;
using Ptg = MellaRio.Core.Parser.Biff_Records.Formula.Ptg;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;
using TAddr = MellaRio.Core.Parser.Biff_Records.TAddr;
using XlsAutoFilter = MellaRio.Core.Spreadsheet.XlsAutoFilter;
using XlsAutoFilterCondition = MellaRio.Core.Spreadsheet.XlsAutoFilterCondition;
using XlsAutoFiltersCollection = MellaRio.Core.Spreadsheet.Collections.XlsAutoFiltersCollection;
using XlsDataValidationCollection = MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection;
using XlsValidation = MellaRio.Core.Spreadsheet.XlsValidation;
using XmlConvert = System.Xml.XmlConvert;
using XmlException = System.Xml.XmlException;
using XmlNodeType = System.Xml.XmlNodeType;
using XmlReader = System.Xml.XmlReader;
internal partial class WorksheetXmlReader {
    /// <summary>
    /// 数据验证
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="dataValidationCollection"></param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="XmlException"></exception>
    private void ReadValidations(XmlReader reader, XlsDataValidationCollection dataValidationCollection)
    {
        if (reader == null) {
            throw new ArgumentNullException("reader");
        }
        if (dataValidationCollection == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        // The reader must already sit on the expected element; any other local name raises an
        // XmlException before any validation object is created.
        if (reader.LocalName != RecordTableEnumerator.b("", 2)) {
            throw new XmlException(RecordTableEnumerator.b("", 2));
        }
        // Add is called last, after every attribute and child is parsed, so an exception thrown
        // while parsing skips it.
        XlsValidation dataValidation = new XlsValidation(dataValidationCollection);
        // The attribute holds a range list, and each parsed address is passed to cpo in list
        // order; an empty list passes none.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            TAddr[] addrs = ParseRangeList(reader.Value);
            int count2 = 0;
            while (count2 < addrs.Length) {
                TAddr addr = addrs[count2];
                dataValidation.cpo(addr);
                count2++;
            }
        }
        // Each optional attribute is probed with MoveToAttribute, and an absent one leaves the
        // value set by the XlsValidation constructor. XmlConvert.ToBoolean accepts only true,
        // false, 1 or 0 and throws FormatException otherwise.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.AllowType = ParseDataType(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.IgnoreBlank = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            // Message texts go through ReplaceEscapes, while the two title attributes are stored
            // exactly as read.
            dataValidation.ErrorMessage = ReplaceEscapes(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.AlertStyle = ParseAlertStyle(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.ErrorTitle = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.CompareOperator = ParseValidationOperator(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.InputMessage = ReplaceEscapes(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.InputTitle = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.IsSuppressDropDownArrow = XmlConvert.ToBoolean(reader.Value);
        }
        // Unlike the other flags, a missing attribute here explicitly sets ShowError to false
        // instead of keeping the constructor's value.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.ShowError = XmlConvert.ToBoolean(reader.Value);
        }
        else {
            dataValidation.ShowError = false;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2))) {
            dataValidation.ShowInput = XmlConvert.ToBoolean(reader.Value);
        }
        // MoveToElement returns from the last probed attribute to the element itself;
        // IsEmptyElement is only meaningful on the element node.
        reader.MoveToElement();
        if (!reader.IsEmptyElement) {
            reader.Read();
            // Children are walked until the end tag; only two local names are handed to
            // ReadValidationBody, and Skip is called after every child, handled or not.
            while (reader.NodeType != XmlNodeType.EndElement) {
                if (reader.LocalName == RecordTableEnumerator.b("", 2) || reader.LocalName == RecordTableEnumerator.b("", 2)) {
                    ReadValidationBody(reader, dataValidation);
                }
                reader.Skip();
            }
        }
        // Runs only after all child formulas are read, because it inspects Formula1 and Formula2
        // of the record.
        NormalizeStringFormula(dataValidation);
        // Read moves past the end tag, or past the element itself when it was empty, so the caller
        // resumes at the following node.
        reader.Read();
        dataValidationCollection.Add(dataValidation);
    }

    /// <summary>
    /// 字符串列表公式标记
    /// </summary>
    /// <param name="dataValidation"></param>
    private void NormalizeStringFormula(XlsValidation dataValidation)
    {
        DataValidationRecord record = dataValidation.DVRecord;
        Ptg[] ptgs = record.Formula1;
        // IgnoreBlanks becomes true only when the data type is User, Formula2 is null and Formula1
        // is exactly one string-constant token; any other case writes false, overwriting an
        // earlier value. For example, a Formula1 of two tokens gives false. The null check comes
        // first, so Length is never read on a null array.
        record.IgnoreBlanks = record.DataType == CellDataType.User && ptgs != null && record.Formula2 == null && ptgs.Length == 1 && ptgs[0].TokenCode == FormulaToken.tStringConstant;
    }

    /// <summary>
    /// 数据验证公式
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="dataValidation"></param>
    /// <exception cref="ArgumentNullException"></exception>
    private void ReadValidationBody(XmlReader reader, XlsValidation dataValidation)
    {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (dataValidation == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        // The name is captured before Read, because after moving to the content node LocalName no
        // longer describes the element.
        string name = reader.LocalName;
        reader.Read();
        // The boolean given to cpo is true for the one element name tested here and false for
        // every other name; reader.Value is the content node's text and apru is a member of this
        // partial class.
        if (name == RecordTableEnumerator.b("", 3)) {
            dataValidation.cpo(reader.Value, apru, true);
        }
        else {
            dataValidation.cpo(reader.Value, apru, false);
        }
        // Skip moves past the content node that Read moved onto.
        reader.Skip();
    }

    /// <summary>
    /// 自动筛选列
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="filterColumnCollection"></param>
    /// <exception cref="XmlFormatException"></exception>
    /// <exception cref="ArgumentNullException"></exception>
    private void ReadAutoFilters(XmlReader reader, XlsAutoFiltersCollection filterColumnCollection)
    {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (filterColumnCollection == null) {
            throw new ArgumentNullException("filterColumnCollection");
        }
        XlsAutoFilter filterColumn;
        // The column index attribute is required; without it an XmlFormatException is thrown. For
        // example, a value of 3 fetches filterColumnCollection[3] and sets its Index to 3;
        // non-integer text makes XmlConvert.ToInt32 throw.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12))) {
            int count3 = XmlConvert.ToInt32(reader.Value);
            filterColumn = filterColumnCollection[count3];
            filterColumn.Index = count3;
            // Read moves from the attribute to the next node after the start tag, so the loop
            // starts at the first child.
            reader.Read();
        }
        else {
            throw new XmlFormatException(RecordTableEnumerator.b("", 12));
        }
        // Each child is compared against three local names in turn and dispatched, then skipped
        // whether or not it matched.
        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
                ReadFilterConditions(reader, filterColumn);
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
                ReadTop10Filter(reader, filterColumn);
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12)) {
                ReadCustomFilters(reader, filterColumn);
            }
            reader.Skip();
        }
        // This final Skip consumes the column's end tag so the caller continues after the whole
        // column element.
        reader.Skip();
    }

    /// <summary>
    /// 筛选值
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="filterColumn"></param>
    /// <exception cref="ArgumentNullException"></exception>
    private void ReadCustomFilters(XmlReader reader, XlsAutoFilter filterColumn)
    {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (filterColumn == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        reader.Read();
        // Only the first node inside the element is examined, and only when it has the expected
        // name and attribute; then the column is marked IsSimple1 and its first condition becomes
        // an Equal string test on that attribute. Otherwise the column is left unchanged.
        if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.MoveToAttribute(RecordTableEnumerator.b("", 6))) {
            filterColumn.IsSimple1 = true;
            XlsAutoFilterCondition condition = (XlsAutoFilterCondition)filterColumn.FirstCondition;
            condition.DataType = FilterDataType.String;
            condition.ConditionOperator = FilterConditionType.Equal;
            condition.String = reader.Value;
            // Skip leaves the inner node; the caller's own Skip advances past the enclosing
            // element.
            reader.Skip();
        }
    }

    /// <summary>
    /// 前10项筛选
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="filterColumn"></param>
    /// <exception cref="ArgumentNullException"></exception>
    private void ReadTop10Filter(XmlReader reader, XlsAutoFilter filterColumn)
    {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (filterColumn == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        // The column is flagged as top-ten before any attribute is read, and ShowTopItem starts as
        // true, changing only when its attribute is present.
        filterColumn.IsTop10Items = true;
        filterColumn.ShowTopItem = true;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5))) {
            filterColumn.ShowTopItem = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5))) {
            filterColumn.IsTop10Percent = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5))) {
            filterColumn.Top10Items = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5))) {
            XlsAutoFilterCondition condition = (XlsAutoFilterCondition)filterColumn.FirstCondition;
            condition.ConditionOperator = FilterConditionType.GreaterOrEqual;
            condition.DataType = FilterDataType.FloatingPoint;
            condition.Double = XmlConvert.ToDouble(reader.Value);
        }
    }

    /// <summary>
    /// 自定义筛选条件
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="filterColumn"></param>
    /// <exception cref="ArgumentNullException"></exception>
    private void ReadFilterConditions(XmlReader reader, XlsAutoFilter filterColumn)
    {
        if (reader == null) {
            throw new ArgumentNullException("reader");
        }
        if (filterColumn == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        // IsAnd keeps its previous value when the attribute is absent.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15))) {
            filterColumn.IsAnd = XmlConvert.ToBoolean(reader.Value);
        }
        reader.Read();
        // Every child with the matching name is read into the column, and each call picks its own
        // condition slot, so the number of such children decides how many slots are written.
        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.LocalName == RecordTableEnumerator.b("", 15)) {
                ReadFilterCondition(reader, filterColumn);
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// 单个筛选条件
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="filterColumn"></param>
    /// <exception cref="ArgumentNullException"></exception>
    private void ReadFilterCondition(XmlReader reader, XlsAutoFilter filterColumn)
    {
        if (reader == null) {
            throw new ArgumentNullException("reader");
        }
        if (filterColumn == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        // The slot depends on HasFirstCondition: the first condition when it is true, the second
        // otherwise.
        XlsAutoFilterCondition condition = filterColumn.HasFirstCondition
            ? (XlsAutoFilterCondition)filterColumn.FirstCondition
            : (XlsAutoFilterCondition)filterColumn.SecondCondition;
        // Equal is the default operator, replaced only when the first probed attribute exists and
        // ParseFilterCondition converts it.
        condition.ConditionOperator = FilterConditionType.Equal;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12))) {
            condition.ConditionOperator = ParseFilterCondition(reader.Value);
        }
        // The data type is set to String only together with the string; when the attribute is
        // absent the condition keeps its previous type and text.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12))) {
            condition.String = reader.Value;
            condition.DataType = FilterDataType.String;
        }
    }
}

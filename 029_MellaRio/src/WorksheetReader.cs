using System;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Xml;
using Excel = MellaRio.Core.Spreadsheet;

internal partial class WorksheetReader
{
    private RecordIndex recordIndex;
    private string m_mainNamespace;
    private string m_relNamespace;
    private int activeTabIndex;

    internal WorksheetReader(RecordIndex index, RecordTable6 package)
    {
        this.recordIndex = index;
    }

    #region Methods

    internal void ReadWorksheet(XmlTextReader reader)
    {
        this.ReadRootElement(reader);
        if(reader.IsEmptyElement)
            return;
        reader.Read();
        while(true)
        {
            if(reader.NodeType == XmlNodeType.EndElement)
                break;
            reader.MoveToContent();
            if(reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(595) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadBookViews(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(596) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadSheetsNames(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(597) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadWorkbookExternalReferences(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(598) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadDefinedNames(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(599) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadCalculationProperties(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(600) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadFileVersion(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(601) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadFileSharing(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(602) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadPivotCaches(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(603) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadWorkbookProtection(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(604) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadWorkbookPr(reader);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(605) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.recordIndex.Context.Document().References.FormulaText = reader.ReadOuterXml();
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(606))
            {
                this.recordIndex.Context.Document().References.ResultText = reader.ReadOuterXml();
                continue;
            }
            reader.Skip();
        }
        this.recordIndex.Context.GetWorkbook().SetActiveSheetIndex(this.activeTabIndex);
    }

    private void ReadWorkbookPr(XmlTextReader reader)
    {
        if(!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        WorkbookContext workbook = this.recordIndex.Context.GetWorkbook();
        this.recordIndex.Context.GetSettings().SetDate1904(false);
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(607))
            {
                this.recordIndex.Context.GetSettings().SetObjectDisplay(EnumTextConverter2.ParseLineDashStyle(reader.Value));
                continue;
            }
            if (reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(608))
            {
                workbook.GetOwner().GetSettings().SetFieldListVisible(!EnumTextConverter2.IsBooleanText(reader.Value));
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(609))
            {
                this.recordIndex.Context.GetSettings().SetBackupFile(EnumTextConverter2.IsBooleanText(reader.Value));
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(610))
            {
                this.recordIndex.Context.GetSettings().SetDate1904(EnumTextConverter2.IsBooleanText(reader.Value));
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(611))
            {
                this.recordIndex.Context.GetSettings().SetFilterPrivacy(EnumTextConverter2.IsBooleanText(reader.Value));
                continue;
            }
            if (reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(612))
            {
                this.recordIndex.Context.GetSettings().SetThemeVersion(EnumTextConverter2.ParseInt(reader.Value));
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(613))
            {
                this.recordIndex.Context.GetSettings().SetVersionNumber(EnumTextConverter2.ParseDouble(reader.Value));
                continue;
            }
            if (reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(614))
            {
                this.recordIndex.Context.GetSettings().SetUpdateLinks(reader.Value == Excel.Collections.RecordTableEnumerator.Get(615));
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(616))
            {
                this.recordIndex.Context.Sheets().SetCodeName(reader.Value);
            }
        }

        reader.MoveToElement();
        reader.Skip();
    }

    #region ReadWorkbookProtection

    private void ReadWorkbookProtection(XmlTextReader reader)
    {
        if(!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        WorkbookContext workbook = this.recordIndex.Context.GetWorkbook();
        while (reader.MoveToNextAttribute())
        {
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(617))
            {
                workbook.SetProtectionPassword(ushort.Parse(reader.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(618) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(619))
            {
                workbook.SetStructureLocked(true);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(620) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(621))
            {
                workbook.SetWindowsLocked(true);
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }
    #endregion

    internal void ReadSheetContent(XmlTextReader reader)
    {
        this.ReadRootElement(reader);
        if(reader.IsEmptyElement)
            return;
        reader.Read();
        while(true)
        {
            if(reader.NodeType == XmlNodeType.EndElement)
                break;
            reader.MoveToContent();
            if(reader.NodeType == XmlNodeType.EndElement)
                break;
            if(reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(622) && object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                this.ReadWorkbookExternalReferences(reader);
                continue;
            }
            reader.Skip();
        }
        this.recordIndex.Context.GetWorkbook().SetActiveSheetIndex(this.activeTabIndex);
    }

    #region ReadFileSharing

    private void ReadFileSharing(XmlTextReader reader)
    {
        if(!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(623) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(624))
            {
                this.recordIndex.Context.GetSettings().SetReadOnlyRecommended(true);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(625) && reader.Value != Excel.Collections.RecordTableEnumerator.Get(626))
            {
                this.recordIndex.Context.GetSettings().SetReservationPassword(Convert.ToUInt16(reader.Value, 16));
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }
    #endregion

    #region excelBookVersion

    private void ReadFileVersion(XmlTextReader reader)
    {
        if(!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        CodeNameSet versionInfo = new CodeNameSet(false);
        while (reader.MoveToNextAttribute())
        {
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(627))
            {
                versionInfo.NameText = reader.Value;
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(628))
            {
                versionInfo.CodeText = reader.Value;
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(629))
            {
                versionInfo.TitleText = reader.Value;
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(630))
            {
                versionInfo.ValueText = reader.Value;
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(631))
            {
                versionInfo.NoteText = reader.Value;
            }
        }
        reader.MoveToElement();
        this.recordIndex.Context.GetSettings().SetFileVersion(versionInfo);
        reader.Skip();
    }
    #endregion

    #region ReadExternalReferences

    private void ReadWorkbookExternalReferences(XmlTextReader reader)
    {
        if(reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while(true)
        {
            if(reader.NodeType == XmlNodeType.EndElement) 
                break;
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if(object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace) && reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(632))
            {
                ReportHeader header = new ReportHeader();
                string relationId = reader.GetAttribute(Excel.Collections.RecordTableEnumerator.Get(633), m_relNamespace);
                Hashtable table = this.recordIndex.LookupTable;
                if(!table.ContainsKey(relationId))
                    throw new CriteriaException(StatusCode.InvalidFormat, Excel.Collections.RecordTableEnumerator.Get(634) + relationId + Excel.Collections.RecordTableEnumerator.Get(635));
                FilePathInfo pathInfo = (FilePathInfo)table[relationId];
                header.Caption = pathInfo.Path;
                this.recordIndex.Pairs.Add(header);
                reader.Skip();
                continue;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }
    #endregion

    #region ReadPivotCaches

    private void ReadPivotCaches(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (true)
        {
            if(reader.NodeType == XmlNodeType.EndElement) 
                break;
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if(object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace) && reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(636))
            {
                LookupEntry entry = new LookupEntry();
                entry.Name = reader.GetAttribute(Excel.Collections.RecordTableEnumerator.Get(637));
                string relationId = reader.GetAttribute(Excel.Collections.RecordTableEnumerator.Get(638), m_relNamespace);
                Hashtable table = this.recordIndex.GetLookup();
                if(!table.ContainsKey(relationId))
                    throw new CriteriaException(StatusCode.InvalidFormat, Excel.Collections.RecordTableEnumerator.Get(639) + relationId + Excel.Collections.RecordTableEnumerator.Get(640));
                entry.Target = relationId;
                this.recordIndex.Items.Add(entry);
                reader.Skip();
                continue;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }
    #endregion

    private void ReadCalculationProperties(XmlTextReader reader)
    {
        if(!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        ReferenceUpdater references = this.recordIndex.Context.Document().References;
        while (reader.MoveToNextAttribute())
        {
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(641))
            {
                this.recordIndex.Context.GetWorkbook().SetCalculationId(reader.Value);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(642))
            {
                references.PrefixText = reader.Value;
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(643))
            {
                references.SuffixText = reader.Value;
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(644) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(645))
            {
                this.recordIndex.Context.GetWorkbook().SetFullCalculationOnLoad(true);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(646) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(647))
            {
                this.recordIndex.Context.GetWorkbook().SetIterationEnabled(true);
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(648))
            {
                references.SecondText = reader.Value;
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(649))
            {
                references.ThirdText = reader.Value;
                continue;
            }
            if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(650) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(651))
            {
                this.recordIndex.Context.GetSettings().SetFullPrecision(true);
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    #region ReadBooksViews

    private void ReadBookViews(XmlTextReader reader)
    {
        if(reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while(true)
        {
            if(reader.NodeType == XmlNodeType.EndElement) 
                break;
            reader.MoveToContent();
            if(reader.NodeType == XmlNodeType.EndElement)
                break;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if(reader.LocalName != Excel.Collections.RecordTableEnumerator.Get(652) || !object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                reader.Skip();
                continue;
            }
            if (!reader.HasAttributes)
            {
                reader.Skip();
                continue;
            }
            while (reader.MoveToNextAttribute())
            {
                if(reader.NamespaceURI != "")
                    continue;
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(653))
                {
                    this.activeTabIndex = EnumTextConverter2.ParseInt(reader.Value);
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(654))
                {
                    this.recordIndex.Context.GetWorkbook().SetFirstVisibleTab(EnumTextConverter2.ParseInt(reader.Value));
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(655) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(656))
                {
                    this.recordIndex.Context.GetSettings().xjp(false);
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(657) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(658))
                {
                    this.recordIndex.Context.GetSettings().xjr(false);
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(659) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(660))
                {
                    this.recordIndex.Context.GetSettings().SetTabsVisible(false);
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(661) && reader.Value == Excel.Collections.RecordTableEnumerator.Get(662))
                {
                    this.recordIndex.Context.GetSettings().SetMinimized(true);
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(663))
                {
                    if(reader.Value == Excel.Collections.RecordTableEnumerator.Get(664) || reader.Value == Excel.Collections.RecordTableEnumerator.Get(665))
                        this.recordIndex.Context.GetSettings().SetHidden(true);
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(666))
                {
                    this.recordIndex.Context.GetSettings().SetWindowLeft(EnumTextConverter2.ParseInt(reader.Value));
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(667))
                {
                    this.recordIndex.Context.GetSettings().SetWindowTop(EnumTextConverter2.ParseInt(reader.Value));
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(668))
                {
                    this.recordIndex.Context.GetSettings().SetWindowWidth(EnumTextConverter2.ParseInt(reader.Value));
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(669))
                {
                    this.recordIndex.Context.GetSettings().SetWindowHeight(EnumTextConverter2.ParseInt(reader.Value));
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(670))
                {
                    this.recordIndex.Context.GetSettings().SetTabRatio(EnumTextConverter2.ParseInt(reader.Value));
                }
            }
            reader.MoveToElement();
            reader.Skip();
        }
        reader.ReadEndElement();
    }
    #endregion

    #region ReadSheetsNames

    private void ReadSheetsNames(XmlTextReader reader)
    {
        this.recordIndex.Context.GetWorkbook().ClearSheets();
        if(reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        int sheetIndex = 0;
        reader.Read();
        while(true)
        {
            if(reader.NodeType == XmlNodeType.EndElement) 
                break;
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {  
                reader.Skip();
                continue;
            }
            if(reader.LocalName != Excel.Collections.RecordTableEnumerator.Get(671) || !object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                reader.Skip();
                continue;
            }
            if(!reader.HasAttributes)
            {
                reader.Skip();
                continue;
            }
            string name = null;
            string sheetId = null;
            string relationId = null;
            string kind = null;
            string state = null;
            while (reader.MoveToNextAttribute())
            {
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(672) && reader.NamespaceURI == "")
                {
                    name = reader.Value;
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(673) && reader.NamespaceURI == "")
                {
                    EnumTextConverter2.ParseInt(reader.Value);
                    sheetId = reader.Value;
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(674) && object.ReferenceEquals(m_relNamespace, reader.NamespaceURI))
                {
                    relationId = reader.Value;
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(675) && reader.NamespaceURI == "")
                {
                    kind = reader.Value;
                    continue;
                }
                if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(676))
                {
                    state = reader.Value;
                }
            }
            if(kind == null || kind == Excel.Collections.RecordTableEnumerator.Get(677))
            {
                if(name == null || name.Length == 0 || sheetId == null)
                    throw new CriteriaException(StatusCode.InvalidFormat, Excel.Collections.RecordTableEnumerator.Get(678));
                Worksheet2 sheet = this.recordIndex.Context.GetWorkbook().AddSheet(this.recordIndex.Context.GetWorkbook().GetSheetCount());
                sheet.SetName(name);
                sheet.Pictures = new WorkbookRecordSet(sheet);
                sheet.Pictures.Label = sheetId;
                if(state != null)
                {
                    if(state == Excel.Collections.RecordTableEnumerator.Get(679))
                        sheet.SetVisibility(false, false);
                    else if(state == Excel.Collections.RecordTableEnumerator.Get(680))
                        sheet.SetVisibility(false, true);
                }
                this.recordIndex.AddEntry(sheet, sheetIndex, sheetId, relationId);
            }
            reader.MoveToElement();
            sheetIndex++;
            reader.Skip();
        }
        // The sheet list's Activate(active sheet) is held nowhere (twin SheetDataReader.ReadSheets ends without it; ReadWorksheet sets the active tab at its end); .xlsx load path
#if MELLARIO_UNSETTLED_XLSX_SHEET_ACTIVATE
        this.recordIndex.Context.GetWorkbook().GetSheetList().Activate(this.recordIndex.Context.GetWorkbook().GetActiveSheet());
#endif
        reader.ReadEndElement();
    }
    #endregion

    private string StripSheetNames(string formula)
    {
        int index;
        if(formula.IndexOf(',') != -1)
        {
            string[] parts = FormulaHelper.SplitTopLevel(formula);
            if(parts != null)
            {
                StringBuilder builder = new StringBuilder();
                for(int i = 0; i < parts.Length; i++)
                {
                    index = parts[i].LastIndexOf('!');
                    builder.Append(parts[i].Substring(index + 1));
                    if(i != parts.Length - 1)
                        builder.Append(',');
                }
                return builder.ToString();
            }
        }
        index = formula.LastIndexOf('!');
        return formula.Substring(index + 1);
    }

    #region ReadDefinedNames

    private void ReadDefinedNames(XmlTextReader reader)
    {
        if(reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        WorkbookContext workbook = this.recordIndex.Context.GetWorkbook();
        while(true)
        {
            if(reader.NodeType == XmlNodeType.EndElement) 
                break;
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if(reader.LocalName != Excel.Collections.RecordTableEnumerator.Get(681) || !object.ReferenceEquals(reader.NamespaceURI, m_mainNamespace))
            {
                reader.Skip();
                continue;
            }

            int sheetIndex = -1;
            bool hidden = false;
            string name = null;
            string formula = null;
            string description = null;
            string alias = null;
            string comment = null;
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(682) && reader.NamespaceURI == "")
                    {
                        name = reader.Value;
                        continue;
                    }
                    if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(683) && reader.NamespaceURI == "")
                    {
                        sheetIndex = EnumTextConverter2.ParseInt(reader.Value);
                        continue;
                    }
                    if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(684) && reader.NamespaceURI == "")
                    {
                        hidden = reader.Value == Excel.Collections.RecordTableEnumerator.Get(685);
                        continue;
                    }
                    if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(686))
                    {
                        description = reader.Value;
                        continue;
                    }
                    if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(687))
                    {
                        alias = reader.Value;
                        continue;
                    }
                    if(reader.LocalName == Excel.Collections.RecordTableEnumerator.Get(688))
                    {
                        comment = reader.Value;
                    }
                }
                reader.MoveToElement();
            }

            formula = reader.ReadString();
            if(name == null || formula == null)
                throw new CriteriaException(StatusCode.InvalidFormat, Excel.Collections.RecordTableEnumerator.Get(689));

            string upperName = name.ToUpper();
            bool isBuiltIn = upperName.StartsWith(Excel.Collections.RecordTableEnumerator.Get(690));
            if(isBuiltIn)
            {
                name = name.Substring(6);
                upperName = name.ToUpper();
            }

            if(upperName.Equals(Excel.Collections.RecordTableEnumerator.Get(691).ToUpper()) && this.recordIndex.Entries.ContainsKey(sheetIndex))
            {
                if(formula.ToUpper().IndexOf(Excel.Collections.RecordTableEnumerator.Get(692)) == -1)
                {
                    Worksheet2 sheet = this.recordIndex.GetEntry(sheetIndex);
                    int bang = formula.IndexOf('!');
                    if(bang == -1)
                    {
                        formula = this.StripSheetNames(formula);
                        sheet.ActiveCell().PrintArea = formula;
                    }
                    else
                    {
                        string prefix = formula.Substring(0, bang);
                        if(prefix.Equals(Excel.Collections.RecordTableEnumerator.Get(693) + sheet.SheetName() + Excel.Collections.RecordTableEnumerator.Get(694)))
                        {
                            formula = this.StripSheetNames(formula);
                            sheet.ActiveCell().PrintArea = formula;
                        }
                    }
                }
            }
            else if(upperName.Equals(Excel.Collections.RecordTableEnumerator.Get(695).ToUpper()) && this.recordIndex.Entries.ContainsKey(sheetIndex))
            {
                if(formula.ToUpper().IndexOf(Excel.Collections.RecordTableEnumerator.Get(696)) == -1)
                {
                    Worksheet2 sheet = this.recordIndex.GetEntry(sheetIndex);
                    int comma = formula.IndexOf(',');
                    if(comma != -1)
                    {
                        string part = formula.Substring(0, comma);
                        int start = part.LastIndexOf('!') + 1;
                        sheet.ActiveCell().PrintTitleColumns(part.Substring(start));
                        part = formula.Substring(comma + 1);
                        start = part.LastIndexOf('!') + 1;
                        sheet.ActiveCell().PrintTitleRows(part.Substring(start));
                    }
                    else
                    {
                        int start = formula.LastIndexOf('!') + 1;
                        string range = formula.Substring(start);
                        switch(this.GetRangeKind(range))
                        {
                            case 1:
                                sheet.ActiveCell().PrintTitleRows(range);
                                break;
                            case 2:
                                sheet.ActiveCell().PrintTitleColumns(range);
                                break;
                        }
                    }
                }
            }
            else
            {
                if(sheetIndex != -1)
                    sheetIndex = this.recordIndex.GetEntry(sheetIndex).RowCount();
                int index = workbook.GetNamedRanges().AddUnique(sheetIndex, name);
                CellRecord record = workbook.GetNamedRanges().GetItem(index);
                record.Note(comment);
                if(isBuiltIn)
                    record.SetText(upperName);
                record.formula = Excel.Collections.RecordTableEnumerator.Get(697) + formula;
                record.IsHidden = hidden;
                if(description != null || alias != null)
                {
                    record.Owner = new AliasEntry();
                    record.Owner.Alias = alias;
                    record.Owner.Description = description;
                }
            }
            reader.Read();
        }
        // SetUpdating on the linked-book list is held nowhere (twin SheetDataReader.ReadDefinedNames ends without it; PackageLoader compiles the names later with rft().ouo(true)); .xlsx load path
#if MELLARIO_UNSETTLED_XLSX_NAMES_UPDATING
        workbook.GetNames().SetUpdating(false);
#endif
        reader.ReadEndElement();
    }

    #endregion

    private int GetRangeKind(string range)
    {
        bool hasDigit = false;
        bool hasLetter = false;
        for(int i = 0; i < range.Length; i++)
        {
            char ch = range[i];
            if(ch == '$' || ch == ':')
                continue;
            if(char.IsDigit(ch))
                hasDigit = true;
            else if(char.IsLetter(ch))
                hasLetter = true;
            else
                return 0;
        }
        if(hasDigit)
            return hasLetter ? 0 : 1;
        return hasLetter ? 2 : 0;
    }

    private void ReadRootElement(XmlTextReader reader)
    {
        reader.WhitespaceHandling = WhitespaceHandling.None;
        reader.MoveToContent();
        string mainNamespace = reader.NamespaceURI;
        if(!CellTokenMapper.IsPresent(mainNamespace))
            throw new CriteriaException(StatusCode.InvalidFormat, Excel.Collections.RecordTableEnumerator.Get(698) + mainNamespace);
        if(reader.NodeType != XmlNodeType.Element || reader.LocalName != Excel.Collections.RecordTableEnumerator.Get(699))
            throw new CriteriaException(StatusCode.InvalidFormat, Excel.Collections.RecordTableEnumerator.Get(700));
        XmlNameTable nameTable = reader.NameTable;
        this.m_mainNamespace = nameTable.Add(mainNamespace);
        this.m_relNamespace = nameTable.Add(Excel.Collections.RecordTableEnumerator.Get(701));
    }

    #endregion
}

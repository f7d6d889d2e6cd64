using System.Collections;
using System;
using System.Xml;
using Spire.License;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

	internal partial class SheetXmlWriter3
	{
		#region Private Fields
        private EvaluationContext context;
        
        private WorkbookContext workbookContext;
        
        private WorkbookModel model;
        
        private StyleTableBuilder styleTable;
        
        private Hashtable columnNameCache;

        private bool enabled = false;
        
        private ArrayList pendingItems;

        private StyleWrapper options;

        internal ElementWriter elementWriter;

        private int cellEntryCount;

        private string currentKey = "";
		#endregion

		#region Init
        internal SheetXmlWriter3 ( WorkbookModel A_0, StyleTableBuilder A_1, StyleWrapper A_2 )
		{
            this.model = A_0;
            this.context = A_0.SharedObj;
            this.workbookContext = A_0.XmlRawData;
            this.styleTable = A_1;

            if ( this.workbookContext.GetAttributes().GetCount((short)0) > 0 )
            {
                this.columnNameCache = new Hashtable(this.workbookContext.GetAttributes().GetCount((short)0));
            }
            else
            {
                this.columnNameCache = new Hashtable();
            }

            this.options = A_2;
            this.enabled = A_2.Enabled();
   
            this.pendingItems = new ArrayList();
        }
		#endregion

		// Out: the worksheet part's WriteDocument of this rendering (over WorkbookModel, which no file holds;
		// nothing builds SheetXmlWriter3 over it). It repeats the built worksheet writer SheetXmlWriter9.WriteDocument, and its name
		// clashed with SheetXmlWriter3.cs's WriteDocument, the one SpreadsheetWriter calls on its SheetExporter writer.
#if SHEETXMLWRITER3_WORKSHEET_DOCUMENT
        internal void WriteDocument ( XmlTextWriter A_0 )
		{
			A_0.WriteStartDocument(true);

			A_0.WriteStartElement(StrValue.s("658"));
			
			//create namespace
			this.WriteCustomAttributes(A_0);

            this.WriteSheetProperties(A_0);
            this.WriteCell(A_0);
            this.WriteProperties(A_0);
            this.WriteSheetFormatPr(A_0);
            this.WriteColumns(A_0);
            this.WriteSheetData2(A_0);
            this.WriteStyleProperties(A_0);
            this.WriteStyleElements(A_0);

            if ( this.workbookContext.GetStyleRecordCount() > 0 )
            {
                this.WriteStyleRecords(A_0, this.workbookContext.GetStyleRecords());
            }

            this.WriteRawContent(A_0);
            this.WriteItems(A_0);
            this.WriteBlocks(A_0);
            this.WriteSheetData(A_0);
            this.WriteRecordsInBatches(A_0);
            this.WriteCustomEntries(A_0);
            this.WriteStyle(A_0);
            this.WriteCellFormats(A_0);
            this.WriteItemRecords(A_0);

            if ( this.model.Relation.Id != null )
            {
                A_0.WriteStartElement(StrValue.s("659"));
                A_0.WriteAttributeString(StrValue.s("660"), (string)null, this.model.Relation.Id);
                A_0.WriteEndElement();
            }

            if ( this.model.SecondaryRef.Target != null )
            {
                A_0.WriteStartElement(StrValue.s("661"));
                A_0.WriteAttributeString(StrValue.s("662"), (string)null, this.model.SecondaryRef.Target);
                A_0.WriteEndElement();
            }

            if ( this.model.PrimaryRef.Target != null )
            {
                A_0.WriteStartElement(StrValue.s("663"));
                A_0.WriteAttributeString(StrValue.s("664"), (string)null, this.model.PrimaryRef.Target);
                A_0.WriteEndElement();
            }

            if ( this.model.ExtraPath != null )
            {
                A_0.WriteStartElement(StrValue.s("665"));
                A_0.WriteAttributeString(StrValue.s("666"), (string)null, this.model.ExtraPath);
                A_0.WriteEndElement();
            }

            this.WriteGroups(A_0);
            this.WriteRanges(A_0);
            this.WriteRawStyleEntries(A_0);
            this.WriteStrings(A_0);
            this.WriteNestedContext(A_0, this);

            A_0.WriteEndElement();
            
			A_0.WriteEndDocument();

			//write
			A_0.Flush();
		}
#endif

		#region Private methods
        private void WriteCustomAttributes ( XmlTextWriter A_0 )
		{
			if ( !ValueConverter4.UseAlternateNamespace )
			{
                A_0.WriteAttributeString(StrValue.s("667"), ValueConverter4.DefaultNamespace);
			}
			else
			{
                A_0.WriteAttributeString(StrValue.s("668"), ValueConverter4.AlternateNamespace);
			}

            A_0.WriteAttributeString(StrValue.s("669"), StrValue.s("670"), (string)null, StrValue.s("671"));

            if ( this.workbookContext.CustomData == null || this.workbookContext.CustomData.Attributes.Count <= 0 )
            {
                return;
            }

            foreach ( AttributePair pair in this.workbookContext.CustomData.Attributes )
            {
                A_0.WriteAttributeString(pair.Key, pair.Value);
            }
		}

        private void WriteCellFormats ( XmlTextWriter A_0 )
        {
            RowCollection3 rows = this.workbookContext.RowFormats;
            if ( rows == null || rows.Count == 0 )
            {
                return;
            }

            bool hasItems = false;
            for ( int i = 0; i < rows.Count; i++ )
            {
                ItemCollection row = rows.GetItem(i);
                if ( row.Data != null && row.Data.Count != 0 )
                {
                    hasItems = true;
                    break;
                }
            }

            if ( !hasItems )
            {
                return;
            }

            A_0.WriteStartElement(StrValue.s("672"));
            for ( int j = 0; j < rows.Count; j++ )
            {
                ItemCollection item = rows.GetItem(j);
                if ( item.Data == null || item.Data.Count == 0 )
                {
                    continue;
                }

                A_0.WriteStartElement(StrValue.s("673"));
                A_0.WriteAttributeString(StrValue.s("674"), ValueConverter4.Encode(item.Data, 0, item.Data.Count));
                if ( !item.HasFlag(StyleFlags.Fill) )
                {
                    A_0.WriteAttributeString(StrValue.s("675"), StrValue.s("676"));
                }
                if ( !item.HasFlag(StyleFlags.Border) )
                {
                    A_0.WriteAttributeString(StrValue.s("677"), StrValue.s("678"));
                }
                if ( !item.HasFlag(StyleFlags.Hidden) )
                {
                    A_0.WriteAttributeString(StrValue.s("679"), StrValue.s("680"));
                }
                if ( !item.HasFlag(StyleFlags.Font) )
                {
                    A_0.WriteAttributeString(StrValue.s("681"), StrValue.s("682"));
                }
                if ( !item.HasFlag(StyleFlags.NumberFormat) )
                {
                    A_0.WriteAttributeString(StrValue.s("683"), StrValue.s("684"));
                }
                if ( !item.HasFlag(StyleFlags.Protection) )
                {
                    A_0.WriteAttributeString(StrValue.s("685"), StrValue.s("686"));
                }
                if ( !item.HasFlag(StyleFlags.Alignment) )
                {
                    A_0.WriteAttributeString(StrValue.s("687"), StrValue.s("688"));
                }
                if ( !item.HasFlag(StyleFlags.Locked) )
                {
                    A_0.WriteAttributeString(StrValue.s("689"), StrValue.s("690"));
                }
                A_0.WriteEndElement();
            }
            A_0.WriteEndElement();
        }

        private void WriteNestedContext ( XmlTextWriter A_0, SheetXmlWriter3 A_1 )
        {
            SheetWriter2 writer = new SheetWriter2(this.model);
            writer.Write(A_0, A_1);
        }

        private void WriteRawContent ( XmlTextWriter A_0 )
        {
            if ( this.workbookContext.CustomData != null && this.workbookContext.CustomData.RawXml != null )
            {
                A_0.WriteRaw(this.workbookContext.CustomData.RawXml);
            }
        }

        private void WriteItemRecords ( XmlTextWriter A_0 )
        {
            int count = this.model.ItemRecords.Count;
            if ( count == 0 )
            {
                return;
            }

            A_0.WriteStartElement(StrValue.s("691"));
            for ( int i = 0; i < count; i++ )
            {
                ItemRecord record = (ItemRecord)this.model.ItemRecords[i];
                A_0.WriteStartElement(StrValue.s("692"));
                A_0.WriteAttributeString(StrValue.s("693"), record.Name);
                A_0.WriteAttributeString(StrValue.s("694"), (string)null, record.Target);
                A_0.WriteEndElement();
            }
            A_0.WriteEndElement();
        }

        private void WriteStrings ( XmlTextWriter A_0 )
        {
            if ( this.model.Strings.Count == 0 )
            {
                return;
            }

            A_0.WriteStartElement(StrValue.s("695"));
            foreach ( string text in this.model.Strings.Values )
            {
                A_0.WriteStartElement(StrValue.s("696"));
                A_0.WriteAttributeString(StrValue.s("697"), (string)null, text);
                A_0.WriteEndElement();
            }
            A_0.WriteEndElement();
        }

        private void WriteGroups ( XmlTextWriter A_0 )
        {
            ArrayList entries = this.model.Entries;
            int count = entries.Count;
            if ( count == 0 )
            {
                return;
            }

            A_0.WriteStartElement(StrValue.s("698"));
            for ( int i = 0; i < count; i++ )
            {
                RecordInfo2 entry = (RecordInfo2)entries[i];
                this.WriteEntry(A_0, entry);
            }
            A_0.WriteEndElement();
        }

        private void WriteEntry ( XmlTextWriter A_0, RecordInfo2 A_1 )
        {
            A_0.WriteStartElement(StrValue.s("699"));
            if ( A_1.Descriptor.GetName() != null )
            {
                A_0.WriteAttributeString(StrValue.s("700"), A_1.Descriptor.GetName());
            }
            if ( A_1.Descriptor.IsFlagged() )
            {
                A_0.WriteAttributeString(StrValue.s("701"), StrValue.s("702"));
            }
            if ( A_1.Descriptor.HasValue() )
            {
                A_0.WriteAttributeString(StrValue.s("703"), A_1.Descriptor.GetValue());
                if ( A_1.Descriptor.IsShared() )
                {
                    A_0.WriteAttributeString(StrValue.s("704"), StrValue.s("705"));
                }
            }
            if ( A_1.Title != null )
            {
                A_0.WriteAttributeString(StrValue.s("706"), A_1.Title);
            }
            if ( A_1.Author != null )
            {
                A_0.WriteAttributeString(StrValue.s("707"), (string)null, A_1.Author);
            }
            A_0.WriteEndElement();
        }

        private void WriteRanges ( XmlTextWriter A_0 )
        {
            if ( this.workbookContext.CustomData == null )
            {
                return;
            }
            if ( this.workbookContext.CustomData.Labels.Count == 0 )
            {
                return;
            }

            A_0.WriteStartElement(StrValue.s("708"));
            ArrayList labels = this.workbookContext.CustomData.Labels;
            for ( int i = 0; i < labels.Count; i++ )
            {
                CellEntry2 entry = (CellEntry2)labels[i];
                A_0.WriteStartElement(StrValue.s("709"));
                A_0.WriteAttributeString(StrValue.s("710"), entry.Label);
                A_0.WriteAttributeString(StrValue.s("711"), (string)null, entry.Reference);
                A_0.WriteAttributeString(StrValue.s("712"), entry.Value);
                A_0.WriteEndElement();
            }
            A_0.WriteEndElement();
        }
		#endregion
	}

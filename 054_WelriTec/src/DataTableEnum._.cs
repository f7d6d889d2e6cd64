using System.Data;
using WelriTec.Reporting;

partial class DataViewRowsEnumerator : IRowsEnumerator
{
   DataView  dataView;//data view to enumerate
   DataTable dataTable;//data table to enumerate
   DataRow extraRow;//additional row to enumerate
   //number of current row (which is being enumerated now)
   //this value is incremented when NextRow() method is called and returned by
   //the CurrentRowIndex property

   int currentIndex = -1;
   //names of the columns of the table/view
   string[] columnNames;

   public DataViewRowsEnumerator(DataView dataview)
   {
       dataView = dataview;
       dataTable = dataview.Table;
       InitColumnNames(dataTable);
   }

   #region IRowsEnumerator Members

   int IRowsEnumerator.CurrentRowIndex
   {
       get { 
           return currentIndex; 
       }
   }
   
   int IRowsEnumerator.RowsCount
   {
       get {
            if (dataView == null)   
                 return 1;
            else   
                return dataView.Count;
       }
   }

   string IRowsEnumerator.TableName
   {
       get { if( dataView == null) return "";
         else return dataView.Table.TableName; }
   }

   bool IRowsEnumerator.IsEnd
   {
       get { return currentIndex >= ᜂ(); }
   }

   bool IRowsEnumerator.IsLast
   {
       get { return currentIndex >= ᜂ() - 1 ; }
   }
   #endregion

   protected DataRow GetCurrentRow()
   {

       if (currentIndex < ᜂ())
       {
           if (dataView != null)
           {
               return dataView[currentIndex].Row;
           }
           return extraRow;
       }

       return null;
   }

   #region IRowsEnumerator Members


   public void Reset()
   {
       currentIndex = -1;
   }

   public bool NextRow()
   {
       if (currentIndex < ᜂ()) //advance while the current row is not past the end
       {
           currentIndex++;
       }

      return !ᜄ();//enumeration is over when there is no more current row
   }

   #endregion

   //retrieves cell's value of the current row (for key name)
   public object GetCellValue(string name)
   {
       DataRow row = GetCurrentRow();

       if (row == null) return null;

       return row[name];
   }

   #region IRowsEnumerator Members

   string[] IRowsEnumerator.ColumnNames
   {
       get { return columnNames; }
   }

   #endregion

   void InitColumnNames(DataTable table)
   {
       columnNames = new string[table.Columns.Count];

       for (int i = 0; i < columnNames.Length; i++)
       {
           columnNames[i] = dataTable.Columns[i].ColumnName;
       }
   }
}

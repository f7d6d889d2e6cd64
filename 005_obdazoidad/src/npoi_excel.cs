/*
 * Moves spreadsheet data between Excel files and DataTables using NPOI. The two readers open an
 * .xls or .xlsx file read-only and return the parsed workbook. The matching converter then
 * flattens that workbook's first sheet into a DataTable of trimmed strings, with columns named A,
 * B, C and so on. DataTableToExcel goes the other way and writes a typed DataTable to a new .xlsx
 * sheet. Each of the first four methods replaces the calling thread's culture with a customized
 * es-AR culture, and that setting stays in force on the thread after the method returns.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Collections;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using System.Globalization;

namespace obdazoidad
{
class npoi_excel
    {
    /// <summary>
    /// In this class the helper is used only by the .xlsx converter, to show the message of a
    /// failed conversion.
    /// </summary>
    private funciones_publicas funciones_publicas = new funciones_publicas();

    public HSSFWorkbook lee_xls_npoi( string par_ruta_archivo)
        {

         // Builds an es-AR culture whose short date pattern includes the time and whose long time
         // pattern is empty, then installs it on the current thread.
         CultureInfo customCulture = new CultureInfo ("es-ar");
         customCulture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy HH:mm:ss";
         customCulture.DateTimeFormat.LongTimePattern = "";

         System.Threading.Thread.CurrentThread.CurrentCulture  = customCulture;

         // The separators are changed on the instance just installed, so culture-sensitive number
         // formatting and parsing on this thread use a point for decimals, as in 1234.5, instead
         // of the es-AR comma.
         System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
         System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";

         HSSFWorkbook hssfworkbook;
            
                 // FileMode.Open throws if the file does not exist, and nothing here catches it,
                 // so the exception reaches the caller; the using block closes the file once NPOI
                 // has parsed it.
                 using (FileStream file = new FileStream( par_ruta_archivo , FileMode.Open, FileAccess.Read))
                    {
                     hssfworkbook = new HSSFWorkbook(file);
                    }
            return hssfworkbook;
       }

       public XSSFWorkbook lee_xlsx_npoi(string par_ruta_archivo)
        {
		 
		  // Same culture setup as lee_xls_npoi; opening or parsing errors are not caught here
		  // either.
		  CultureInfo customCulture = new CultureInfo ("es-ar");
         customCulture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy HH:mm:ss";
         customCulture.DateTimeFormat.LongTimePattern = "";
         System.Threading.Thread.CurrentThread.CurrentCulture  = customCulture;

		  System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
         System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
           XSSFWorkbook xssfworkbook;
           using (FileStream file = new FileStream(par_ruta_archivo, FileMode.Open, FileAccess.Read))
                {
                xssfworkbook = new XSSFWorkbook(file);
                }
  
            return xssfworkbook;
        }
    
  /// <summary>
  /// Reads from row 0 onward, so a header row on the sheet becomes the first DataRow, and stops at
  /// the first missing row or the first row with no cell in column A.
  /// </summary>
  public DataTable Convert_npoi_xls_to_DataTable( HSSFWorkbook hssfworkbook)
        {
         
		 CultureInfo customCulture = new CultureInfo ("es-ar");
         customCulture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy HH:mm:ss";
         customCulture.DateTimeFormat.LongTimePattern = "";
         System.Threading.Thread.CurrentThread.CurrentCulture  = customCulture;


         System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
         System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";

         // Only sheet index 0 is read; any other sheets are ignored.
         ISheet sheet = hssfworkbook.GetSheetAt(0);
         IEnumerator rows = sheet.GetRowEnumerator();

         IRow headerRow = sheet.GetRow(0);

         // LastCellNum is one past the last cell index, so a header with cells in A..C gives 3 and
         // columns A, B, C; a missing row 0 gives no initial columns, and the per-row widening
         // below supplies them.
         int cellCount = headerRow == null ? 0 : headerRow.LastCellNum;

         DataTable dt  = new DataTable();

            for (int j = 0; j < cellCount; j++)
            {
                // Names are letters counted up from 'A' by j: j = 0 gives A, j = 3 gives D.
                dt.Columns.Add(Convert.ToChar(((int)'A') + j).ToString());
         }

            // LastRowNum is the index of the last row, so the bound is inclusive.
            for (int i = 0; i <= sheet.LastRowNum; i++)
            {
                IRow row = sheet.GetRow(i);

                // A missing column-A cell ends the whole read, not just that row, so data below
                // such a gap is never loaded.
                if (row == null || row.GetCell(0) == null) break;

                // Each row writes up to its own LastCellNum, so columns are added when a row is
                // wider than row 0.
                for (int j = dt.Columns.Count; j < row.LastCellNum; j++)
                    dt.Columns.Add(Convert.ToChar(((int)'A') + j).ToString());

                DataRow dataRow = dt.NewRow();

                // Cells past this row's LastCellNum are not assigned; for example, a row of width
                // 2 in a 5-column table leaves C..E at their default values.
                for (int j = 0; j < row.LastCellNum; j++)
                {
                    ICell cell = row.GetCell(j);

                    if (cell == null)
                        dataRow[j] = null;
                    else
                        dataRow[j] = cell.ToString ().Trim ();

                }

                dt.Rows.Add(dataRow);
            }

            return dt;
        }

      /// <summary>
      /// Does the same flattening as the .xls converter, with two differences: a missing row
      /// anywhere before the end makes the method return null instead of a table, and any exception
      /// is reported through mensaje_error and also turned into a null result.
      /// </summary>
      public System.Data.DataTable Convert_npoi_xlsx_to_DataTable(NPOI.XSSF.UserModel.XSSFWorkbook xssfworkbook)
        {
  
	  	 try {
		 		
				       CultureInfo customCulture = new CultureInfo ("es-ar");
                     customCulture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy HH:mm:ss";
                     customCulture.DateTimeFormat.LongTimePattern = "";
                     System.Threading.Thread.CurrentThread.CurrentCulture  = customCulture;

                  
                       
                       System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                       System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
                                     
                       ISheet sheet = xssfworkbook.GetSheetAt(0);
                       IEnumerator rows = sheet.GetRowEnumerator();
                     
                       IRow headerRow = sheet.GetRow(0);
                     
                       // A sheet with no row 0 throws here, and the catch below turns that into a
                       // null return.
                       int cellCount = headerRow.LastCellNum;
                     
                       System.Data.DataTable dt = new System.Data.DataTable();
                     
                          for (int j = 0; j < cellCount; j++)
                          {
                              dt.Columns.Add(Convert.ToChar(((int)'A') + j).ToString());
                          }
                       
                           for (int i = 0; i <= sheet.LastRowNum; i++)
                           {
                     
                               IRow row = sheet.GetRow(i);
                     
                               // This discards everything read so far, whereas the .xls version
                               // only stops at the gap.
                               if (row == null) {
                                 return null;
                               }
                     
                              if (row.GetCell(0) == null) break;

                              for (int j = dt.Columns.Count; j < row.LastCellNum; j++)
                                  dt.Columns.Add(Convert.ToChar(((int)'A') + j).ToString());
                     
                               System.Data.DataRow dataRow = dt.NewRow();
                     
                               for (int j = 0; j < row.LastCellNum; j++)
                               {
                                  ICell cell = row.GetCell(j);
                     
                                  if (cell == null)
                                      dataRow[j] = null;
                                  else
                                      dataRow[j] = cell.ToString().Trim();
                     
                              }
                     
                              dt.Rows.Add(dataRow);
                          }
                     
                           return dt;
                    }
     
          catch (Exception ex) {
           // The caller gets null for every failure path, so it has to test the result before
           // using it.
           this.funciones_publicas.mensaje_error ( ex.Message , "");
           return null;  
          }

        }

     /// <summary>
     /// Returns the number of sheet rows written, header included, or -1 on any exception. Example:
     /// 10 data rows with titles fill rows 0..10 and return 11; without titles they fill rows 0..9
     /// and return 10.
     /// </summary>
     public int DataTableToExcel(String par_ruta_y_nombre_archivo_excel, DataTable par_DataTable, String par_sheetName, bool par_crea_titulos_campos )
        {
         FileStream fs = null;
         try {
         
		int i = 0;
         ISheet libro_NPOI = null;
         // FileMode.Create replaces any existing file of that name; if the stream was opened, the
         // catch closes it.
         fs = new FileStream(par_ruta_y_nombre_archivo_excel, FileMode.Create, FileAccess.Write);
         XSSFWorkbook workbook2007 = new XSSFWorkbook();

           if ( workbook2007 != null )
             {  libro_NPOI = workbook2007.CreateSheet ( par_sheetName );}
            else { return(-1);}
                       
           
        // One set of styles is shared by all cells: headerStyle1 is justified for text, dates,
        // booleans and non-numeric headers; HSSFCell_number is right-aligned with grouping and two
        // decimals for Decimal, Double and Single columns; headerStyle3 is right-aligned with no
        // number format for Int32 and Int64 columns.
        ICellStyle headerStyle1 =   workbook2007.CreateCellStyle();
        ICellStyle HSSFCell_number = workbook2007.CreateCellStyle();
        ICellStyle headerStyle3 = workbook2007.CreateCellStyle();
        
        // alinea el contenido en cada celda
        headerStyle1.Alignment = HorizontalAlignment.Justify;
        headerStyle1.VerticalAlignment = VerticalAlignment.Justify;
        HSSFCell_number.Alignment = HorizontalAlignment.Right;
        HSSFCell_number.VerticalAlignment = VerticalAlignment.Justify;
        // Shows 1234.5 as 1,234.50 and -1234.5 as -1,234.50; the _) pads the right edge by the
        // width of a parenthesis in both sections.
        HSSFCell_number.DataFormat = workbook2007.CreateDataFormat().GetFormat("#,##0.00_);-#,##0.00_)");

        headerStyle3.Alignment = HorizontalAlignment.Right;
        headerStyle3.VerticalAlignment = VerticalAlignment.Justify;

        if(par_crea_titulos_campos)
           { 
           IRow headerRow = libro_NPOI.CreateRow(0);

        for (int j = 0; j < par_DataTable.Columns.Count; j++)
            {
                  headerRow.CreateCell(j).SetCellValue(par_DataTable.Columns[j].ColumnName.Trim());
                      // Type.GetType with these names yields the same Type objects as typeof(int)
                      // and the like, so each header cell gets the alignment its data column will
                      // use.
                      if(par_DataTable.Columns[j].DataType == System.Type.GetType("System.Int32")  ||  par_DataTable.Columns[j].DataType == System.Type.GetType("System.Int64") ) { 
                         headerRow.Cells[j].CellStyle = headerStyle3;
                         }
                         else
                       if(par_DataTable.Columns[j].DataType == System.Type.GetType("System.Decimal") || par_DataTable.Columns[j].DataType == System.Type.GetType("System.Double")
                         || par_DataTable.Columns[j].DataType == System.Type.GetType("System.Single") ) {  
                           headerRow.Cells[j].CellStyle = HSSFCell_number; 
                         }
                         else { headerRow.Cells[j].CellStyle = headerStyle1;}

                }

          // i is the next sheet row to create; it starts after the header when one was written,
          // and its final value is the method's result.
          i = 1;
           }
           else {i = 0;}

        for ( int ii = 0; ii < par_DataTable.Rows.Count; ii++)
        {
            IRow row1 = libro_NPOI.CreateRow(i);
            for (int j = 0; j < par_DataTable.Columns.Count; j++)
            {
                  // The type checks below are independent of each other, so a column whose type
                  // matches none of them, such as Guid or Int16, gets no cell at all.
                  if (par_DataTable.Rows[ii][j] is DBNull) continue;
                  if( par_DataTable.Columns[j].DataType == System.Type.GetType("System.Int32") )
                    {
                        // A DBNull value in any column is skipped above and leaves the cell empty.
                        row1.CreateCell(j).SetCellValue(Convert.ToInt32 ( par_DataTable.Rows[ii][j] ) );
                         row1.Cells[j].CellStyle = headerStyle3;
                    }
                    if( par_DataTable.Columns[j].DataType == System.Type.GetType("System.Int64") )
                    {
                        row1.CreateCell(j).SetCellValue( Convert.ToInt64 ( par_DataTable.Rows[ii][j] ) );
                          row1.Cells[j].CellStyle = headerStyle3;
                    }

                 if( par_DataTable.Columns[j].DataType == System.Type.GetType("System.Decimal") ||  par_DataTable.Columns[j].DataType == System.Type.GetType("System.Double") ||  par_DataTable.Columns[j].DataType == System.Type.GetType("System.Single") )
                    {
                        // NPOI numeric cells hold doubles, so Decimal and Single values are
                        // widened to double, and a decimal with more precision than a double can
                        // carry is rounded here.
                        row1.CreateCell(j).SetCellValue ( Convert.ToDouble  (par_DataTable.Rows[ii][j] ) );
                        row1.Cells[j].CellStyle = HSSFCell_number;
                    }

                 if( par_DataTable.Columns[j].DataType == System.Type.GetType("System.DateTime") )
                    {
                        row1.CreateCell(j).SetCellValue ( Convert.ToDateTime ( par_DataTable.Rows[ii][j] ) );
                        row1.Cells[j].CellStyle = headerStyle1;
                    }

                  if( par_DataTable.Columns[j].DataType == System.Type.GetType("System.Boolean") )
                    {
                        row1.CreateCell(j).SetCellValue ( Convert.ToBoolean ( par_DataTable.Rows[ii][j] ) );
                        row1.Cells[j].CellStyle = headerStyle1;
                    }

                   if( par_DataTable.Columns[j].DataType == System.Type.GetType("System.String") )
                    {
                        // Strings are trimmed on write, just as the converters trim cell text on
                        // read.
                        row1.CreateCell(j).SetCellValue ( par_DataTable.Rows[ii][j].ToString ().Trim() );
                        row1.Cells[j].CellStyle = headerStyle1;
                    }

                  }
            i=i+1;
            }

        // AutoSizeColumn measures the cells already present, so it has to run after the data loop.
        for (int  k = 0; k < par_DataTable.Columns.Count; k++)
            {
                
                libro_NPOI.AutoSizeColumn(k);
            }

            
                // The workbook is serialized into fs before the stream and workbook are closed,
                // and i is returned only after that write succeeds.
                workbook2007.Write( fs);
                fs.Close ();
                workbook2007.Close();
                return(i);
                }
        catch (Exception e)
         {
          // On failure the message goes to the console, not to mensaje_error, and the file already
          // created by FileMode.Create stays on disk.
          if (fs != null) fs.Close();
          System.Console.WriteLine("Exception: " + e.Message );
          return(-1);
         }

        
       }
      
    }
}

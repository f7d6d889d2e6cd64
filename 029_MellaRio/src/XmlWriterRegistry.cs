using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds the <see cref="IXlsWriter"/> instance registered for each <see cref="XmlSaveType"/>.
/// </summary>
internal sealed class XmlWriterRegistry
{
	#region Fields

	    private static Dictionary<int, IXlsWriter> mappings;

	#endregion
	#region Constructors

	    /// <summary>
	    /// Registers the default writers.
	    /// </summary>
	    static XmlWriterRegistry()
	    {
	        mappings = new Dictionary<int, IXlsWriter>();
            // the SpreadsheetML 2003 writer (an IXlsWriter) is held by no folder; XlsWorkbook.WriteXml/WriteXmlFile/WriteXmlStream, its only users, have no callers
#if MELLARIO_UNSETTLED_XMLSPREADSHEET_WRITER
            Register(XmlSaveType.MSExcel, typeof(BorderLineNames));
#endif
        }

        private XmlWriterRegistry()
        {
        }

	#endregion

	#region Methods

	    /// <summary>
	    /// Associates a specific save format type to a particular <see cref="IXlsWriter"/> type.
	    /// </summary>
	    /// <param name="format">The save format type.</param>
	    /// <param name="translatorType">The writer type.</param>
	    public static void Register(XmlSaveType format, Type translatorType)
	    {
	        if (translatorType == null)
	        {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
	        }

	        IXlsWriter translator = (IXlsWriter)Activator.CreateInstance(translatorType);
	        mappings.Add((int)format, translator);
	    }
	
		/// <summary>
		/// Returns the writer registered for the specified format.
		/// </summary>
		public static IXlsWriter Lookup(XmlSaveType format)
		{
			{
				return mappings[(int)format];
			}
		}
	
	#endregion
}

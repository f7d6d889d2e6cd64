internal partial class SheetXmlWriter2
	{
		/// <summary>
		/// Archive that receives the written part; it is handed to PartWriterFactory.jio together
		/// with the part name built in WriteDocument.
		/// </summary>
		private ArchiveWriter package;
		private BookModel book;
		/// <summary>
		/// Sheet taken from the book through twy() in the constructor; ReadSheetState reads from it
		/// and calls apiu(false, false), and Export calls apiu(false) once writing ends.
		/// </summary>
		private SheetModel cellContext;
		/// <summary>
		/// maxBound, height, cellChar and hasSelection are filled by ReadSheetState at the start of
		/// WriteDocument, so they hold that moment's values for the whole write.
		/// </summary>
		private double maxBound;
		private double height;
		private CellChar cellChar;
		private bool hasSelection;
		/// <summary>
		/// Six-slot jagged array; each inner array stays null until it is assigned.
		/// </summary>
		private double[][] cellValues;
		private System.Collections.Hashtable attributeValues;
		private int idCounter;
		/// <summary>
		/// Null until WriteDocument creates it, so anything that writes through it has to run
		/// inside WriteDocument.
		/// </summary>
		private System.Xml.XmlTextWriter writer;
		private string outputName;
		private ElementBase itemCollection;
		/// <summary>
		/// These strings are computed once in the constructor from CellsColor.b with key 9 and kept
		/// for reuse during writing.
		/// </summary>
		private string cachedString01;
		private string cachedString02;
		private string cachedString03;
		private string cachedString04;
		private string BinaryOperatorKey;
		private string CellKeyB;
		private string CellKeyD;
		private string CellKeyE;
		private string CellKeyC;
		private string cachedString10;
		private string CalculationKey;
		private string RowKeyB;
		private string ReturnKey;
		private string ErrorKey;
		private string RowKeyE;
		private string RowKeyD;
		private string FirstItemKey;
		private string NameKey;
		private string ValueKeyA;
		private string ValueKeyD;
		private string ValueKeyE;
		private string ValueKeyF;
		private string ValueKeyG;
		private string ValueKeyH;
		private string ItemKeyPrefix;
		private string cachedString26;
		private string ListKey;
		private string EndKey;
		private string BorderDefault;
		private string FillDefault;
		private string VersionDefault;

		/// <summary>
		/// The sheet is read from the book before StyleFactory.ayrb is called on it, so cellContext
		/// has to be assigned first.
		/// </summary>
		public SheetXmlWriter2(ArchiveWriter cdoc, BookModel m_SlideSize, string zipPath)
		{
			int num = 9;
			cachedString01 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			cachedString02 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			cachedString03 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			cachedString04 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			BinaryOperatorKey = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			CellKeyB = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			CellKeyD = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			CellKeyE = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			CellKeyC = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			cachedString10 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			CalculationKey = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			RowKeyB = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ReturnKey = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ErrorKey = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			RowKeyE = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			RowKeyD = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			FirstItemKey = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			NameKey = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ValueKeyA = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ValueKeyD = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ValueKeyE = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ValueKeyF = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ValueKeyG = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ValueKeyH = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ItemKeyPrefix = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			cachedString26 = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			ListKey = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			EndKey = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num);
			cellValues = new double[6][];
			package = cdoc;
			book = m_SlideSize;
			cellContext = m_SlideSize.twy();
			itemCollection = StyleFactory.ayrb(cellContext);
			attributeValues = new System.Collections.Hashtable();
			outputName = zipPath;
		}

		/// <summary>
		/// The whole part is written and flushed before the sheet's apiu(false) is called.
		/// </summary>
		public void Export()
		{
			WriteDocument();
			cellContext.apiu(false);
		}

		/// <summary>
		/// The reads come before apiu(false, false), so the stored values reflect the sheet's state
		/// from before that call.
		/// </summary>
		private void ReadSheetState()
		{
			maxBound = book.fov();
			height = book.fpb();
			cellChar = cellContext.apjv();
			hasSelection = cellContext.aplo();
			cellContext.apiu(false, false);
		}

		/// <summary>
		/// Sheet state is read first, then the part writer is opened, then the root element is
		/// written with its attributes, sheet content and root section, in that order.
		/// </summary>
		private void WriteDocument()
		{
			int num = 15;
			ReadSheetState();
			// The part name places outputName between two strings that CellsColor.b produces with
			// key 15.
			writer = PartWriterFactory.jio(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num) + outputName + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num), package);
			writer.WriteStartDocument();
			writer.WriteStartElement(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
			// Attributes attach to the element that is still open, so they have to be written
			// before WriteSheet adds any child content.
			WriteBlankAttributes();
			WriteSheet();
			WriteRootSection();
			writer.WriteEndElement();
			// WriteEndDocument closes any elements that are still open after the root's end tag.
			writer.WriteEndDocument();
			// Flush pushes buffered output to the underlying stream, but the writer is not closed
			// here.
			writer.Flush();
		}
	}

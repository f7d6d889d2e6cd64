using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;


	internal class LineBorderCollection:XlsBordersCollection
	{
		internal LineBorderCollection( ExcelObjectFactory book, object worksheet, MellaRio.Core.Interfaces.IInternalAddtionalFormat baseFormat):
			base( (IApplicationContext) book, worksheet, baseFormat ) 
		{
		}

		public MellaRio.CellBorder this[BordersLineType lineType]
		{
			get
			{
				return new MellaRio.CellBorder( base[lineType] );
			}
		}

	}

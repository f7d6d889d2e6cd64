using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;


	internal class LineBorderCollection:XlsBordersCollection
	{
		internal LineBorderCollection( ExcelObjectFactory book, object worksheet, MellaRio.Core.Interfaces.IInternalAddtionalFormat baseFormat):
			base( book, worksheet, baseFormat ) 
		{
		}

#if MELLARIO_UNSETTLED_CELLBORDER
		// the public border wrapper MellaRio.CellBorder is held by no folder; nothing calls this indexer
		public MellaRio.CellBorder this[BordersLineType lineType]
		{
			get
			{
				return new MellaRio.CellBorder( base[lineType] );
			}
		}
#endif

	}

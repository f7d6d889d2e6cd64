// Event argument types the export library's delegates name (Spire.DataExport.Delegates and the
// Access writer); no folder holds them and nothing in the build raises these events, so they
// carry no members.
namespace Spire.DataExport.EventArgs
{
	public class AggregateParamsEventArgs : System.EventArgs { }
	public class CellParamsEventArgs : System.EventArgs { }
	public class DataParamsEventArgs : System.EventArgs { }
	public class ExportRowEventArgs : System.EventArgs { }
	public class HeaderFooterParamsEventArgs : System.EventArgs { }
	public class RTFDataStyleEventArgs : System.EventArgs { }
	public class RTFTitleStyleEventArgs : System.EventArgs { }
	public class StopExportEventArgs : System.EventArgs { }
	public class TextEventArgs : System.EventArgs { }
	public class TitleParamsEventArgs : System.EventArgs { }
	public class XLSDataRowEventArgs : System.EventArgs { }
	public class XLSExportRowEventArgs : System.EventArgs { }
	public class XLSTextEventArgs : System.EventArgs { }
}

namespace Spire.DataExport.Access
{
	public class TableCreatedEventArgs : System.EventArgs { }
	public class TableColumnCreatingEventArgs : System.EventArgs { }
}

internal class StatusChangedEventArgs : System.EventArgs { }

// Types the public delegates of Spire.DataExport.Delegates name; nothing in the build creates them.
namespace Spire.DataExport.XLS
{
	public class CustomItem { }
	public class WorkSheet { }
}

namespace Spire.DataExport.RTF
{
	public class RTFStyle { }
}

/*
 * Sets up a file name editor's open dialog so a file that does not exist yet can be named, with
 * the default extension and the filter list both taken from FormatsExport.allFilters.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Spire.DataExport.Common;

internal class ExportFileNameEditor : FileNameEditor
{
	protected override void InitializeDialog(OpenFileDialog openFileDialog)
	{
		base.InitializeDialog(openFileDialog);
		openFileDialog.CheckFileExists = false;
		openFileDialog.DefaultExt = FormatsExport.allFilters("", 5);
		openFileDialog.Filter = FormatsExport.allFilters("", 5);
	}
}

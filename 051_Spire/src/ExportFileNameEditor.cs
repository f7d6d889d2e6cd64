/// <summary>
/// Sets up the design-time file dialog to accept a path that does not exist yet, defaulting to .htm
/// and offering web page and Word filters.
/// </summary>
internal class ExportFileNameEditor : System.Windows.Forms.Design.FileNameEditor
{
	protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
	{
		base.InitializeDialog(openFileDialog);
		openFileDialog.CheckFileExists = false;
		openFileDialog.DefaultExt = ".htm";
		openFileDialog.Filter = "Web pages (*.htm;*.html)|*.htm*;*.html|Word Documents|*.doc";
	}
}

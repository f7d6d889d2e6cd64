namespace WelriTec.Reporting
{
	/// <summary>
	/// Handles the merge of an image field.
	/// </summary>
	public delegate void MergeImageFieldEventHandler(object sender, MergeImageFieldEventArgs e);
}

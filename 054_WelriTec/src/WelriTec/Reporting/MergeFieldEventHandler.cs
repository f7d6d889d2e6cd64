namespace WelriTec.Reporting
{
	/// <summary>
	/// Handles the merge of a field.
	/// </summary>
	public delegate void MergeFieldEventHandler(object sender, MergeFieldEventArgs e);
}

namespace WelriTec.Reporting
{
	/// <summary>
	/// Handles the start or end of a merge group.
	/// </summary>
	public delegate void MergeGroupEventHandler(object sender, MergeGroupEventArgs e);
}

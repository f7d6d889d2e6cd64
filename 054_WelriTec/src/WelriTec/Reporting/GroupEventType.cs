namespace WelriTec.Reporting
{
	/// <summary>
	/// Kind of the group event raised during a merge.
	/// </summary>
	public enum GroupEventType
	{
		/// <summary>
		/// A group starts.
		/// </summary>
		GroupStart = 0,

		/// <summary>
		/// A group ends.
		/// </summary>
		GroupEnd = 1,

		/// <summary>
		/// A table starts.
		/// </summary>
		TableStart = 2,

		/// <summary>
		/// A table ends.
		/// </summary>
		TableEnd = 3,
	}
}

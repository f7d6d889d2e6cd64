using System;
using WelriTec.Collections;

internal class MatchSpan : IComparable
{
	#region fields
	private int page;
	private bool orientation = true;
	private int refersToLayout;
	#endregion

	#region properties
	/// <summary>
	/// Gets or sets the page.
	/// </summary>
	public int Page
	{
		get
		{
			return this.page;
		}
		set
		{
			this.page = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="MatchSpan"/> is orientation.
	/// </summary>
	/// <value><c>true</c> if orientation; otherwise, <c>false</c>.</value>
	public bool Orientation
	{
		get
		{
			return this.orientation;
		}
		set
		{
			this.orientation = value;
		}
	}

	/// <summary>
	/// Gets or sets the refers to layout.
	/// </summary>
	/// <value>The refers to layout.</value>
	public int RefersToLayout
	{
		get
		{
			return this.refersToLayout;
		}
		set
		{
			this.refersToLayout = value;
		}
	}
	#endregion

	#region IComparable Members

	public int CompareTo(object obj)
	{
		int messageKey = 12;
		if (!(obj is MatchSpan))
		{
			throw new ArgumentException(ColumnCollection.b("", messageKey));
		}
		MatchSpan other = obj as MatchSpan;
		if (this.Page == other.Page)
		{
			return -1;
		}
		return this.Page.CompareTo(other.Page);
	}
	#endregion
}

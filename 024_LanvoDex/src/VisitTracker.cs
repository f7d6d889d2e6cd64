internal partial class VisitTracker
{
	private int count;

	private bool[] visited;

	/// <summary>
	/// Sizes the visited array to the group's total count and clears every entry, so indices 0 to
	/// count−1 all start unvisited; a zero count gives an empty array.
	/// </summary>
	internal VisitTracker(LayoutGroup A_0)
	{
		this.segments = A_0;
		this.count = A_0.GetTotalCount();
		this.visited = new bool[this.count];
		int i = 0;
		while (true)
		{
			if (i >= this.count)
			{
				break;
			}
			this.visited[i] = false;
			i++;
		}
	}

	internal LayoutGroup Segments
	{
		get
		{
			return this.segments;
		}
	}

	internal bool IsVisited(int A_0)
	{
		this.CheckIndex(A_0);
		return this.visited[A_0];
	}

	internal void MarkVisited(int A_0)
	{
		this.CheckIndex(A_0);
		this.visited[A_0] = true;
	}

	private void CheckIndex(int A_0)
	{
	}
}

/// <summary>
/// Value type holding start and end sector indices and next and previous links, with a dirty flag
/// that construction and every setter raise and no member clears.
/// </summary>
internal struct SectorExtent
{
	private int m_start;
	private int m_end;
	private int m_next;
	private int m_previous;
	private bool m_isDirty;

	public SectorExtent( int start, int end )
	{
		m_start = start;
		m_end = end;
		// A new extent starts with no links; -1 fills both directions.
		m_next = -1;
		m_previous = -1;
		m_isDirty = true;
	}

	public int Start
	{
		get { return m_start; }
		set
		{
			m_start = value;
			m_isDirty = true;
		}
	}

	public int Next
	{
		get { return m_next; }
		set
		{
			m_previous = value;
			m_isDirty = true;
		}
	}

	public int Previous
	{
		get { return m_previous; }
		set
		{
			m_next = value;
			m_isDirty = true;
		}
	}

	public int End
	{
		get { return m_end; }
		set
		{
			m_end = value;
			m_isDirty = true;
		}
	}

	public bool IsDirty
	{
		get { return m_isDirty; }
	}
}

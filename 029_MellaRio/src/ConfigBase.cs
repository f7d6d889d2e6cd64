internal partial class ConfigBase
{
	#region Fields
	protected BuiltinFormat Context;
	private bool m_locked;
	private string m_label;
	private bool m_selected;
	private bool m_expanded;
	private bool m_hidden;
	private bool m_fixed;
	internal string CaptionText;
	internal string TooltipText;
	internal bool IsDirty;
	/// <summary>
	/// Starts true, so a new instance reports IsActive as true until it is set otherwise; CopyFrom
	/// also carries it over.
	/// </summary>
	internal bool activeFlag = true;
	#endregion

	#region Ctor
	internal ConfigBase()
	{
	}
	#endregion

	#region Properties
	public BuiltinFormat Host
	{
		get{ return Context; }
	}

	public bool IsActive
	{
		get{ return activeFlag; }
		set{ activeFlag = value; }
	}

	public bool IsLocked
	{
		get{ return m_locked; }
		set{ m_locked = value; }
	}

	public string Label
	{
		get{ return m_label; }
		set
		{
			// Null and the empty string are both stored as null, so Label never returns an empty
			// string.
			if ( value != null && value != "" )
				m_label = value;
			else
				m_label = null;
		}
	}

	public bool IsSelected
	{
		get{ return m_selected; }
		set{ m_selected = value; }
	}

	public bool IsExpanded
	{
		get{ return m_expanded; }
		set{ m_expanded = value; }
	}

	public bool IsHidden
	{
		get{ return m_hidden; }
		set{ m_hidden = value; }
	}

	public bool IsFixed
	{
		get{ return m_fixed; }
		set{ m_fixed = value; }
	}

	public string Caption
	{
		get{ return CaptionText; }
		set{ CaptionText = value; }
	}

	public string Tooltip
	{
		get{ return TooltipText; }
		set{ TooltipText = value; }
	}
	#endregion

	#region Methods
	internal void SetHost( BuiltinFormat host )
	{
		Context = host;
	}

	/// <summary>
	/// Copies only the dirty flag, label, lock, active flag, tooltip and caption. Selection,
	/// expansion, hidden and fixed state and the host stay as they were. A null source leaves this
	/// instance unchanged.
	/// </summary>
	internal void CopyFrom( ConfigBase source )
	{
		if ( source == null )
			return;
		IsDirty = source.IsDirty;
		m_label = source.m_label;
		m_locked = source.m_locked;
		activeFlag = source.activeFlag;
		TooltipText = source.TooltipText;
		CaptionText = source.CaptionText;
	}
	#endregion
}

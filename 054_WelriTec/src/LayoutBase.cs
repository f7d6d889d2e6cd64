// Base class of the layouters (the LayoutBase rendering of the layout engine), written from its implementers and callers.
using System.Drawing;

internal abstract partial class LayoutBase
{
	private object m_owner;

	private object m_context;

	protected LayoutBase()
	{
	}

	protected LayoutBase(object owner, object context)
	{
		m_owner = owner;
		m_context = context;
	}

	/// <summary>
	/// The item this layouter lays out (a paragraph, text range, cell, picture, ...).
	/// </summary>
	public object GetOwner()
	{
		return m_owner;
	}

	/// <summary>
	/// Lays the owner out in the given area and returns the laid-out node.
	/// </summary>
	public abstract LayoutElement Layout(RectangleF bounds);

	/// <summary>
	/// Steps run after the layout pass; the base pass adds none of its own.
	/// </summary>
	protected virtual void BalanceColumns()
	{
	}

	protected virtual void PrepareLayoutState()
	{
	}

	protected virtual void UpdateWrapState()
	{
	}

	protected virtual void ApplyPendingLayout()
	{
	}

	/// <summary>
	/// Releases what the layout pass holds; the base holds nothing more than its owner and context.
	/// </summary>
	protected virtual void ReleaseResources()
	{
	}
}

/*
 * Turns a draw command's items into style nodes sized to a column, then lays those nodes out in
 * that column. Build must run before ToStyleList, which snapshots the nodes array that Build
 * fills. Build stores the command and router, takes the target column from the router, creates one
 * node per item and then places the nodes in order.
 */
using System;
using LanvoDex.General.Paper.Collections;
using LanvoDex.General.Paper;
internal class StyleTreeBuilder
{
	ColumnBase column;
	StyleNode[] nodes;
	IRouter router;
	IDrawCommand command;
	public void Build(IDrawCommand command, IRouter router)
	{
		Build(command, router, false);
	}
	public void Build(IDrawCommand command, IRouter router, bool flag)
	{
		this.command = command;
		this.router = router;
		this.column = router.Target();
		CreateNodes(this.command, this.column);
		Layout(this.column, flag);
	}
	public PageObject ToStyleList()
	{
		PageObject result = new PageObject();
		StyleNode[] array = this.nodes;
		for (int i = 0; i < array.Length; i++)
		{
			StyleNode item = array[i];
			result.Add(item.Snapshot());
		}
		return result;
	}
	void Layout(ColumnBase column)
	{
		Layout(column, false);
	}
	/// <summary>
	/// Space is added only between nodes, so the first node gets no space before it and the last
	/// gets none after it; with three nodes, the column receives two before-gaps and two
	/// after-gaps.
	/// </summary>
	void Layout(ColumnBase column, bool flag)
	{
		int num = 0;
		while (num < this.nodes.Length)
		{
			IDocumentState state = this.nodes[num];
			StyleItem item = state.Document();
			double spaceBefore = item.Format().SpaceBefore().Resolve(item);
			double spaceAfter = item.Format().SpaceAfter().Resolve(item);
			if (num != 0)
			{
				column.AddSpaceBefore(spaceBefore);
			}
			state.Select(column, flag);
			if (num != this.nodes.Length - 1)
			{
				column.AddSpaceAfter(spaceAfter);
			}
			num++;
		}
	}
	void CreateNodes(IDrawCommand command, ColumnBase column)
	{
		System.Collections.ArrayList items = command.Items();
		// Each item is cast to StyleItem, so an element of any other type throws, and each node is
		// scaled to the column width before Layout uses it.
		this.nodes = new StyleNode[items.Count];
		int i = 0;
		while (i < items.Count)
		{
			StyleItem item = (StyleItem)items[i];
			StyleNode node = new StyleNode(item, this.router);
			node.Scale(column.Width());
			this.nodes[i] = node;
			i++;
		}
	}
}

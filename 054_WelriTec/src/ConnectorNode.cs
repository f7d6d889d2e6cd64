/// <summary>
/// Stores one point in a linked structure of connector nodes and works out how the borders meeting
/// at that point join. Parent and Previous form a chain that InsertAt and InsertBefore grow, while
/// Next and Sibling are only read to decide whether EndBorder and NextStartBorder exist. Each
/// border property returns BorderDescriptor.Empty when its link is missing. ResolveConnections
/// compares those borders pairwise to set connectedBorders and connectionType. The Is*,
/// CountConnections and side properties only read those two fields, so they reflect the most recent
/// ResolveConnections call.
/// </summary>
internal class ConnectorNode
{
	private System.Drawing.PointF location = System.Drawing.PointF.Empty;
	private BorderDescriptor startBorder;
	private BorderDescriptor endBorder;
	private ConnectorNode parent;
	private ConnectorNode previous;
	private ConnectorNode next;
	private ConnectorNode sibling;
	/// <summary>
	/// Written only by ResolveConnections and read by the classification and side properties below.
	/// </summary>
	private WelriTec.Fields.Shape.Ps.BorderConnectionType connectionType;
	private WelriTec.Fields.Shape.Ps.ConnectedBorders connectedBorders;
	internal void ResolveConnections()
	{
		// Reset first so flags from an earlier call cannot survive when the links or borders have
		// changed since.
		connectedBorders = WelriTec.Fields.Shape.Ps.ConnectedBorders.None;
		bool flag = false;
		bool mirrored = false;
		// Each joining pair sets two adjacent sides, and mirrored takes the flag of the last pair
		// that joined. For example, if the first pair joins with flag true and the fourth joins
		// with flag false, the result is Regular, not mirrored.
		if (StartBorder.CanJoin(EndBorder, out flag))
		{
			connectedBorders |= WelriTec.Fields.Shape.Ps.ConnectedBorders.Left;
			connectedBorders |= WelriTec.Fields.Shape.Ps.ConnectedBorders.Top;
			mirrored = flag;
		}
		if (EndBorder.CanJoin(PreviousEndBorder, out flag))
		{
			connectedBorders |= WelriTec.Fields.Shape.Ps.ConnectedBorders.Top;
			connectedBorders |= WelriTec.Fields.Shape.Ps.ConnectedBorders.Right;
			mirrored = flag;
		}
		if (PreviousEndBorder.CanJoin(NextStartBorder, out flag))
		{
			connectedBorders |= WelriTec.Fields.Shape.Ps.ConnectedBorders.Right;
			connectedBorders |= WelriTec.Fields.Shape.Ps.ConnectedBorders.Bottom;
			mirrored = flag;
		}
		if (NextStartBorder.CanJoin(StartBorder, out flag))
		{
			connectedBorders |= WelriTec.Fields.Shape.Ps.ConnectedBorders.Bottom;
			connectedBorders |= WelriTec.Fields.Shape.Ps.ConnectedBorders.Left;
			mirrored = flag;
		}
		// Continuation is tested only when no pair joined; the horizontal case is checked first,
		// so it wins when both continuations hold.
		if (connectedBorders == WelriTec.Fields.Shape.Ps.ConnectedBorders.None)
		{
			if (StartBorder.IsSameAs(PreviousEndBorder))
			{
				connectionType = WelriTec.Fields.Shape.Ps.BorderConnectionType.HorizontalContinue;
				return;
			}
			if (EndBorder.IsSameAs(NextStartBorder))
			{
				connectionType = WelriTec.Fields.Shape.Ps.BorderConnectionType.VerticalContinue;
				return;
			}
			connectionType = WelriTec.Fields.Shape.Ps.BorderConnectionType.None;
			return;
		}
		connectionType = (mirrored ? WelriTec.Fields.Shape.Ps.BorderConnectionType.LineStyleMirror : WelriTec.Fields.Shape.Ps.BorderConnectionType.Regular);
	}
	internal System.Drawing.PointF Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
		}
	}
	internal bool IsRoot
	{
		get
		{
			return parent == null;
		}
	}
	internal bool HasNoPrevious
	{
		get
		{
			return previous == null;
		}
	}
	internal bool HasNoNext
	{
		get
		{
			return next == null;
		}
	}
	internal bool HasNoSibling
	{
		get
		{
			return sibling == null;
		}
	}
	/// <summary>
	/// On a root node this is Empty even when startBorder has been assigned, which makes every
	/// CanJoin test involving it see an empty border.
	/// </summary>
	internal BorderDescriptor StartBorder
	{
		get
		{
			if (IsRoot)
			{
				return BorderDescriptor.Empty;
			}
			return startBorder;
		}
		set
		{
			startBorder = value;
		}
	}
	/// <summary>
	/// Despite the name, this is the previous node's StartBorder, so it is also Empty when that
	/// node is a root.
	/// </summary>
	internal BorderDescriptor PreviousEndBorder
	{
		get
		{
			if (HasNoPrevious)
			{
				return BorderDescriptor.Empty;
			}
			return previous.StartBorder;
		}
	}
	internal BorderDescriptor EndBorder
	{
		get
		{
			if (HasNoNext)
			{
				return BorderDescriptor.Empty;
			}
			return endBorder;
		}
		set
		{
			endBorder = value;
		}
	}
	/// <summary>
	/// Reads the sibling's EndBorder, which is itself Empty when the sibling has no Next.
	/// </summary>
	internal BorderDescriptor NextStartBorder
	{
		get
		{
			if (HasNoSibling)
			{
				return BorderDescriptor.Empty;
			}
			return sibling.EndBorder;
		}
	}
	internal ConnectorNode Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}
	internal ConnectorNode Previous
	{
		get
		{
			return previous;
		}
		set
		{
			previous = value;
		}
	}
	internal ConnectorNode Next
	{
		get
		{
			return next;
		}
		set
		{
			next = value;
		}
	}
	internal ConnectorNode Sibling
	{
		get
		{
			return sibling;
		}
		set
		{
			sibling = value;
		}
	}
	internal bool IsMirrored
	{
		get
		{
			return connectionType == WelriTec.Fields.Shape.Ps.BorderConnectionType.LineStyleMirror;
		}
	}
	internal bool IsHorizontal
	{
		get
		{
			return connectionType == WelriTec.Fields.Shape.Ps.BorderConnectionType.HorizontalContinue;
		}
	}
	internal bool IsVertical
	{
		get
		{
			return connectionType == WelriTec.Fields.Shape.Ps.BorderConnectionType.VerticalContinue;
		}
	}
	/// <summary>
	/// True for Regular and LineStyleMirror, which means it is true exactly when ResolveConnections
	/// found at least one joining pair.
	/// </summary>
	internal bool IsStraight
	{
		get
		{
			if (connectionType != WelriTec.Fields.Shape.Ps.BorderConnectionType.Regular)
			{
				return connectionType == WelriTec.Fields.Shape.Ps.BorderConnectionType.LineStyleMirror;
			}
			return true;
		}
	}
	/// <summary>
	/// Returns zero for continuation or unconnected nodes. Because pairs share sides, the count is
	/// not twice the number of joins: if only the first pair joins, Left and Top give 2, and all
	/// four pairs joining give 4.
	/// </summary>
	internal int CountConnections
	{
		get
		{
			int num = 0;
			if (IsStraight)
			{
				num = 0;
				if (HasLeftConnection)
				{
					num++;
				}
				if (HasRightConnection)
				{
					num++;
				}
				if (HasTopConnection)
				{
					num++;
				}
				if (HasBottomConnection)
				{
					num++;
				}
			}
			return num;
		}
	}
	internal bool HasLeftConnection
	{
		get
		{
			return !((connectedBorders & WelriTec.Fields.Shape.Ps.ConnectedBorders.Left) == 0);
		}
	}
	internal bool HasRightConnection
	{
		get
		{
			return !((connectedBorders & WelriTec.Fields.Shape.Ps.ConnectedBorders.Right) == 0);
		}
	}
	internal bool HasTopConnection
	{
		get
		{
			return !((connectedBorders & WelriTec.Fields.Shape.Ps.ConnectedBorders.Top) == 0);
		}
	}
	internal bool HasBottomConnection
	{
		get
		{
			return !((connectedBorders & WelriTec.Fields.Shape.Ps.ConnectedBorders.Bottom) == 0);
		}
	}
	internal void Offset(float dx, float dy)
	{
		location = new System.Drawing.PointF(location.X + dx, location.Y + dy);
	}
	/// <summary>
	/// Inserts a new node between this node and its Previous, at height Location.Y, when x lies
	/// strictly between the two X values. Returns null otherwise.
	/// </summary>
	internal ConnectorNode InsertAt(float x)
	{
		bool flag;
		ConnectorNode current = Previous;
		// With this.X = 10 and Previous.X = 30, x = 20 is accepted and x = 40 or x = 5 is
		// rejected. With no Previous, any x greater than 10 is accepted.
		if (Location.X < x)
		{
			if (!HasNoPrevious)
			{
				flag = x < current.Location.X;
			}
			else
			{
				flag = true;
			}
		}
		else
		{
			flag = false;
		}
		if (!flag)
		{
			return null;
		}
		ConnectorNode node = new ConnectorNode();
		node.Location = new System.Drawing.PointF(x, Location.Y);
		// current was captured before this overwrite, so the old Previous can still be re-linked
		// below the new node.
		Previous = node;
		node.Parent = this;
		if (current != null)
		{
			node.Previous = current;
			current.Parent = node;
		}
		return node;
	}
	/// <summary>
	/// On a non-root node this delegates to the parent's InsertAt. On a root it adds a new root to
	/// the left, only when x is below this node's X.
	/// </summary>
	internal ConnectorNode InsertBefore(float x)
	{
		bool flag = false;
		if (!IsRoot)
		{
			return Parent.InsertAt(x);
		}
		flag = x < Location.X;
		if (!flag)
		{
			return null;
		}
		ConnectorNode node = new ConnectorNode();
		node.Location = new System.Drawing.PointF(x, Location.Y);
		// The new node has no parent, so it becomes the chain's root, and this node becomes its
		// Previous.
		Parent = node;
		node.Previous = this;
		return node;
	}
	/// <summary>
	/// Follows Parent links upward and returns the last node reached, which is this node when it is
	/// already a root. The result is never null.
	/// </summary>
	internal ConnectorNode FindRoot()
	{
		ConnectorNode result = null;
		for (ConnectorNode node = this; node != null; node = node.Parent)
		{
			result = node;
		}
		return result;
	}
}

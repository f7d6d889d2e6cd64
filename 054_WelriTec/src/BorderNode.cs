/*
 * Models a point on a border grid that knows its neighbouring nodes through Parent, Left, Top and
 * Bottom links and works out how the border lines meeting there join. Nodes along a row are
 * chained through mutual Left and Parent links: InsertNodeAt and FindNode splice a new node into
 * that chain by X coordinate, and Root walks Parent links back to the head. ComputeConnections
 * reads four anchor lines: its own start and end anchors, the left neighbour's start anchor and
 * the bottom neighbour's end anchor. It stores a connection type and a set of connected sides,
 * which the Is and Has properties only read, so it must run after links and anchors are set.
 */
using System.Drawing;
using WelriTec.Fields.Shape.Ps;

internal class BorderNode
{
    /// <summary>
    /// Starts at PointF.Empty, so a node never given a Location sits at (0, 0).
    /// </summary>
    private PointF location = PointF.Empty;

    private BorderLine startAnchor;

    private BorderLine endAnchor;

    private BorderNode parent;

    private BorderNode left;

    private BorderNode top;

    private BorderNode bottom;

    private BorderConnectionType connectionType;

    private ConnectedBorders connectedBorders;

    /// <summary>
    /// Tests the anchors pairwise going round the node (start–end, end–left, left–bottom,
    /// bottom–start), and each pair for which uil returns true marks the two sides it spans,
    /// several matches uniting their sides. Only when no pair matches does it try the continuation
    /// checks, start against left first, so a node passing both checks gets HorizontalContinue.
    /// </summary>
    internal void ComputeConnections()
    {
        bool flag = false;
        bool mirror = false;
        connectedBorders = ConnectedBorders.None;
        if (StartAnchor.uil(EndAnchor, out flag))
        {
            connectedBorders |= ConnectedBorders.Left;
            connectedBorders |= ConnectedBorders.Top;
            // mirror keeps the out flag of the last matching pair only, so if start–end matches
            // with true and bottom–start then matches with false, the node ends up Regular rather
            // than LineStyleMirror.
            mirror = flag;
        }
        if (EndAnchor.uil(LeftAnchor, out flag))
        {
            connectedBorders |= ConnectedBorders.Top;
            connectedBorders |= ConnectedBorders.Right;
            mirror = flag;
        }
        if (LeftAnchor.uil(BottomAnchor, out flag))
        {
            connectedBorders |= ConnectedBorders.Right;
            connectedBorders |= ConnectedBorders.Bottom;
            mirror = flag;
        }
        if (BottomAnchor.uil(StartAnchor, out flag))
        {
            connectedBorders |= ConnectedBorders.Bottom;
            connectedBorders |= ConnectedBorders.Left;
            mirror = flag;
        }
        if (connectedBorders != ConnectedBorders.None)
        {
            connectionType = mirror ? BorderConnectionType.LineStyleMirror : BorderConnectionType.Regular;
            return;
        }
        if (StartAnchor.uif(LeftAnchor))
        {
            connectionType = BorderConnectionType.HorizontalContinue;
            return;
        }
        if (EndAnchor.uif(BottomAnchor))
        {
            connectionType = BorderConnectionType.VerticalContinue;
            return;
        }
        connectionType = BorderConnectionType.None;
    }

    internal PointF Location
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

    internal bool HasNoParent
    {
        get
        {
            return parent == null;
        }
    }

    internal bool HasNoLeft
    {
        get
        {
            return left == null;
        }
    }

    internal bool HasNoTop
    {
        get
        {
            return top == null;
        }
    }

    internal bool HasNoBottom
    {
        get
        {
            return bottom == null;
        }
    }

    internal BorderLine StartAnchor
    {
        get
        {
            // Without a parent the stored start anchor is ignored and BorderLine.uic is reported
            // instead.
            if (HasNoParent)
            {
                return BorderLine.uic;
            }
            return startAnchor;
        }
        set
        {
            startAnchor = value;
        }
    }

    internal BorderLine LeftAnchor
    {
        get
        {
            if (HasNoLeft)
            {
                return BorderLine.uic;
            }
            // Goes through the left neighbour's StartAnchor property, so this also yields
            // BorderLine.uic when that neighbour has no parent.
            return left.StartAnchor;
        }
    }

    internal BorderLine EndAnchor
    {
        get
        {
            // Without a Top link the stored end anchor is ignored and BorderLine.uic is reported
            // instead.
            if (HasNoTop)
            {
                return BorderLine.uic;
            }
            return endAnchor;
        }
        set
        {
            endAnchor = value;
        }
    }

    internal BorderLine BottomAnchor
    {
        get
        {
            if (HasNoBottom)
            {
                return BorderLine.uic;
            }
            // Uses the bottom neighbour's EndAnchor property, which itself depends on that
            // neighbour having a Top link.
            return bottom.EndAnchor;
        }
    }

    internal BorderNode Parent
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

    internal BorderNode Left
    {
        get
        {
            return left;
        }
        set
        {
            left = value;
        }
    }

    internal BorderNode Top
    {
        get
        {
            return top;
        }
        set
        {
            top = value;
        }
    }

    internal BorderNode Bottom
    {
        get
        {
            return bottom;
        }
        set
        {
            bottom = value;
        }
    }

    internal bool IsLineStyleMirror
    {
        get
        {
            return connectionType == BorderConnectionType.LineStyleMirror;
        }
    }

    internal bool IsHorizontalContinue
    {
        get
        {
            return connectionType == BorderConnectionType.HorizontalContinue;
        }
    }

    internal bool IsVerticalContinue
    {
        get
        {
            return connectionType == BorderConnectionType.VerticalContinue;
        }
    }

    internal bool IsRegular
    {
        get
        {
            // LineStyleMirror counts as regular, so both outcomes of a matched anchor pair pass
            // this test.
            return connectionType == BorderConnectionType.Regular || connectionType == BorderConnectionType.LineStyleMirror;
        }
    }

    internal int CountConnectedSides
    {
        get
        {
            // Continuation and None types report zero sides, while a regular type is only set
            // after some pair matched, so a regular node reports at least two sides.
            if (!IsRegular)
            {
                return 0;
            }
            int num = 0;
            if (HasLeftSide)
            {
                num++;
            }
            if (HasRightSide)
            {
                num++;
            }
            if (HasTopSide)
            {
                num++;
            }
            if (HasBottomSide)
            {
                num++;
            }
            return num;
        }
    }

    internal bool HasLeftSide
    {
        get
        {
            return (connectedBorders & ConnectedBorders.Left) != 0;
        }
    }

    internal bool HasRightSide
    {
        get
        {
            return (connectedBorders & ConnectedBorders.Right) != 0;
        }
    }

    internal bool HasTopSide
    {
        get
        {
            return (connectedBorders & ConnectedBorders.Top) != 0;
        }
    }

    internal bool HasBottomSide
    {
        get
        {
            return (connectedBorders & ConnectedBorders.Bottom) != 0;
        }
    }

    /// <summary>
    /// Shifts only this node's location, by A_0 horizontally and A_1 vertically; linked nodes keep
    /// their positions.
    /// </summary>
    internal void Translate(float A_0, float A_1)
    {
        location = new PointF(location.X + A_0, location.Y + A_1);
    }

    /// <summary>
    /// Splices a new node at X = A_0 and this node's Y between this node and its Left neighbour,
    /// only when A_0 lies strictly between their X values, or just above this X when there is no
    /// Left neighbour. With this at X 10 and Left at X 30, A_0 = 20 yields a new node whose Parent
    /// is this and whose Left is the old neighbour, while A_0 of 10 or 30 returns null and changes
    /// nothing.
    /// </summary>
    internal BorderNode InsertNodeAt(float A_0)
    {
        BorderNode oldLeft = Left;
        bool insert;
        if (!(Location.X < A_0))
        {
            insert = false;
        }
        else if (HasNoLeft)
        {
            insert = true;
        }
        else
        {
            insert = A_0 < oldLeft.Location.X;
        }
        if (!insert)
        {
            return null;
        }
        BorderNode node = new BorderNode();
        node.Location = new PointF(A_0, Location.Y);
        Left = node;
        node.Parent = this;
        if (oldLeft != null)
        {
            node.Left = oldLeft;
            // Relinking the old neighbour's Parent keeps the links mutual, so Root from the old
            // neighbour now passes through the new node.
            oldLeft.Parent = node;
        }
        return node;
    }

    /// <summary>
    /// A linked node hands the request to its Parent's InsertNodeAt, which tries only the gap
    /// between that parent and the parent's Left, with no further walking. A head node can instead
    /// prepend: when A_0 is below its X, a new node becomes its Parent with this node as its Left;
    /// otherwise null is returned.
    /// </summary>
    internal BorderNode FindNode(float A_0)
    {
        if (!HasNoParent)
        {
            return Parent.InsertNodeAt(A_0);
        }
        if (A_0 < Location.X)
        {
            BorderNode node = new BorderNode();
            node.Location = new PointF(A_0, Location.Y);
            Parent = node;
            node.Left = this;
            return node;
        }
        return null;
    }

    /// <summary>
    /// Follows Parent links until one is null and returns the last node reached, which is this node
    /// itself when it has no parent.
    /// </summary>
    internal BorderNode Root()
    {
        BorderNode result;
        BorderNode node = this;
        do
        {
            result = node;
            node = node.Parent;
        }
        while (node != null);
        return result;
    }

    public BorderNode() { }
}

/*
 * Models one node of a grid of cells linked to their neighbours through Left, Right, Up and Down,
 * with a draw position. Each node stores only its own left and top border; its right and bottom
 * borders are read from the right neighbour's left and the lower neighbour's top, so each shared
 * edge has a single stored value. Any edge with no neighbour reports aaf.kjv instead.
 * CalculateConnection must run after links and borders are set, because the Connects*, Is* and
 * ConnectionCount properties only read the flags and type it stores.
 */
using System.Drawing;
using WelriTec.Fields.Shape.Ps;

internal partial class CellPath
{
    private PointF position = PointF.Empty;
    private aaf leftBorder;
    private aaf topBorder;
    CellPath left;
    CellPath right;
    CellPath up;
    CellPath down;

    BorderConnectionType connectionType;
    ConnectedBorders connectedBorders;

    public CellPath()
    {
    }

    internal void CalculateConnection()
    {
        bool isBordersSame = false;
        bool lastBordersSame = false;
        connectedBorders = ConnectedBorders.None;

        // The four adjacent border pairs are tested clockwise, and each passing pair sets both of
        // its flags. lastBordersSame keeps the out value of the last pair that passed, so later
        // pairs overwrite earlier ones. For example, if only Left-Top and Right-Bottom pass, all
        // four flags are set and the type follows Right-Bottom's out value.
        if (LeftBorder.ᜀ(TopBorder, out isBordersSame))
        {
            connectedBorders |= ConnectedBorders.Left;
            connectedBorders |= ConnectedBorders.Top;
            lastBordersSame = isBordersSame;
        }

        if (TopBorder.ᜀ(RightBorder, out isBordersSame))
        {
            connectedBorders |= ConnectedBorders.Top;
            connectedBorders |= ConnectedBorders.Right;
            lastBordersSame = isBordersSame;
        }

        if (RightBorder.ᜀ(BottomBorder, out isBordersSame))
        {
            connectedBorders |= ConnectedBorders.Right;
            connectedBorders |= ConnectedBorders.Bottom;
            lastBordersSame = isBordersSame;
        }

        if (BottomBorder.ᜀ(LeftBorder, out isBordersSame))
        {
            connectedBorders |= ConnectedBorders.Bottom;
            connectedBorders |= ConnectedBorders.Left;
            lastBordersSame = isBordersSame;
        }

        if (connectedBorders != ConnectedBorders.None)
        {
            connectionType = lastBordersSame
                ? BorderConnectionType.LineStyleMirror
                : BorderConnectionType.Regular;
            return;
        }

        // This is reached only when no adjacent pair joined, and then opposite borders are tried.
        // Left-Right is checked first, so HorizontalContinue wins when both the horizontal and the
        // vertical test would pass.
        if (LeftBorder.ᜂ(RightBorder))
            connectionType = BorderConnectionType.HorizontalContinue;
        else if (TopBorder.ᜂ(BottomBorder))
            connectionType = BorderConnectionType.VerticalContinue;
        else
            connectionType = BorderConnectionType.None;
    }

    #region Drawposition
    internal PointF Position
    {
        get { return position; }
        set { position = value; }
    }

    internal bool IsLeftmost
    {
        get { return left == null; }
    }

    internal bool IsRightmost
    {
        get { return right == null; }
    }

    internal bool IsTopmost
    {
        get { return up == null; }
    }

    internal bool IsBottommost
    {
        get { return down == null; }
    }

    /// <summary>
    /// Leftmost nodes ignore the stored value and report aaf.kjv, so a value set on an edge node is
    /// kept but never read.
    /// </summary>
    internal aaf LeftBorder
    {
        get
        {
            if (IsLeftmost)
                return aaf.kjv;

            return leftBorder;
        }
        set
        {
            leftBorder = value;
        }
    }

    internal aaf RightBorder
    {
        get
        {
            if (IsRightmost)
                return aaf.kjv;

            // There is no stored right border: the right neighbour's LeftBorder getter supplies
            // it.
            return right.LeftBorder;
        }
    }

    internal aaf TopBorder
    {
        get
        {
            if (IsTopmost)
                return aaf.kjv;

            return topBorder;
        }
        set
        {
            topBorder = value;
        }
    }

    internal aaf BottomBorder
    {
        get
        {
            if (IsBottommost)
                return aaf.kjv;

            return down.TopBorder;
        }
    }

    internal CellPath Left
    {
        get { return left; }
        set { left = value; }
    }

    internal CellPath Right
    {
        get { return right; }
        set { right = value; }
    }

    internal CellPath Up
    {
        get { return up; }
        set { up = value; }
    }

    internal CellPath Down
    {
        get { return down; }
        set { down = value; }
    }

    internal bool ConnectsLeft
    {
        get { return (connectedBorders & ConnectedBorders.Left) != 0; }
    }

    internal bool ConnectsRight
    {
        get { return (connectedBorders & ConnectedBorders.Right) != 0; }
    }

    internal bool ConnectsTop
    {
        get { return (connectedBorders & ConnectedBorders.Top) != 0; }
    }

    internal bool ConnectsBottom
    {
        get { return (connectedBorders & ConnectedBorders.Bottom) != 0; }
    }
    #endregion

    internal bool IsLineStyleMirror
    {
        get { return connectionType == BorderConnectionType.LineStyleMirror; }
    }

    internal bool IsHorizontalContinue
    {
        get { return connectionType == BorderConnectionType.HorizontalContinue; }
    }

    internal bool IsVerticalContinue
    {
        get { return connectionType == BorderConnectionType.VerticalContinue; }
    }

    /// <summary>
    /// Both Regular and LineStyleMirror come only from the adjacent-pair branch of
    /// CalculateConnection, so a joined node always has at least two flags set.
    /// </summary>
    internal bool IsJoined
    {
        get
        {
            return (connectionType == BorderConnectionType.Regular ||
                connectionType == BorderConnectionType.LineStyleMirror);
        }
    }

    internal int ConnectionCount
    {
        get
        {
            // Continue and None types return 0 even though their flags are all clear anyway. When
            // joined, each flag counts once, so Left-Top alone gives 2.
            if (!IsJoined)
                return 0;

            int count = 0;
            if (ConnectsLeft)
                ++count;
            if (ConnectsRight)
                ++count;
            if (ConnectsTop)
                ++count;
            if (ConnectsBottom)
                ++count;
            return count;
        }
    }

    internal void Offset(float floatplus, float floatlift)
    {
        position = new PointF(
            position.X + floatplus,
            position.Y + floatlift);
    }

    /// <summary>
    /// Adds a node at column x only if this row's leftmost node lies strictly to the right of x;
    /// otherwise null is returned. For example, at X=10 an x of 4 links a new node at (4, Y), while
    /// an x of 10 gives null. The new node gets no Up, Down or borders.
    /// </summary>
    internal CellPath InsertLeft(float x)
    {
        if (IsLeftmost)
        {
            if (x >= Position.X)
                return null;

            CellPath newPath = new CellPath();
            newPath.Position = new PointF(x, Position.Y);
            this.Left = newPath;
            newPath.Right = this;

            return newPath;
        }
        else
        {
            // When this node is not leftmost, the request goes to the left neighbour's ᜁ, and
            // whatever it returns is returned here.
            return Left.ᜁ(x);
        }
    }

    /// <summary>
    /// Follows Left links until a node with no left neighbour is found, and returns this node
    /// itself if it is already leftmost.
    /// </summary>
    internal CellPath GetLeftmost() {
         CellPath leftmost = this;
         do
         {
             if (leftmost.Left == null)
                 return leftmost;

             leftmost = leftmost.Left;
         } while (true);
    }
}

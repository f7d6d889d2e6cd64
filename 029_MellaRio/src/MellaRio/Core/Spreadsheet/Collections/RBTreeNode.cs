/*
 * Defines a red-black tree node that stores an object key and value, links to its left child,
 * right child and parent, a color, and a nil flag. The two constructors set the links, key, value
 * and color together, with red as the default color, and leave the nil flag false.
 */
using System;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class RBTreeNode
    {
        #region Properties

        public RBTreeNode Left
        {
            get { return _Left; }
            set { _Left = value; }
        }

        public RBTreeNode Right
        {
            get { return _Right; }
            set { _Right = value; }
        }

        public RBTreeNode Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public NodeColor Color
        {
            get { return _Color; }
            set { _Color = value; }
        }

        /// <summary>
        /// The flag is stored as assigned and neither constructor sets it, so a new node starts
        /// with it false.
        /// </summary>
        public bool IsNil
        {
            get { return _IsNil; }
            set { _IsNil = value; }
        }

        public object Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// Both color checks read Color on each call, so changing Color updates them at once.
        /// </summary>
        public bool IsRed
        {
            get { return (Color == NodeColor.Red); }
        }

        public bool IsBlack
        {
            get { return (Color == NodeColor.Black); }
        }

        #endregion

        #region Internal Widgets

        private Int32 _Row;
        private RBTreeNode _Left;
        private RBTreeNode _Right;
        private RBTreeNode _Parent;
        private NodeColor _Color;
        private bool _IsNil;
        private String _Action;
        private Object _Key; 
        private Int64 _CbFcValue;
        private Int64 _CbRgColxiValue;
        private float _OldRowHeight;
        private Object _Value;

        #endregion

        #region CTors

        /// <summary>
        /// Supplies red as the color when none is given.
        /// </summary>
        public RBTreeNode(RBTreeNode left, RBTreeNode parent, RBTreeNode right, Object key, Object value)
            : this(left, parent, right, key, value, NodeColor.Red )
        {
        }

        /// <summary>
        /// Children and parent are stored as passed, and a null link stays null.
        /// </summary>
        public RBTreeNode(RBTreeNode left, RBTreeNode parent, RBTreeNode right, Object key, Object value, NodeColor color)
        {
            this.Left = left;
            this.Parent = parent;
            this.Right = right;
            this.Key = key;
            this.Value = value;
            this.Color = color;
        }

        #endregion
    }
}

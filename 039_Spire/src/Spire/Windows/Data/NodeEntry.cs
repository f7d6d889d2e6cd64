using System;

namespace Spire.Windows.Data
{
    /// <summary>
    /// Tree node with a parent link and a depth level; derived entries set IsGroups or IsRecords to
    /// mark their kind.
    /// </summary>
    internal class NodeEntry : IDisposable
    {
        private int _level;

        #region protected members

        private NodeEntry _parent;

        private bool _isGroup;

        private bool _isRecord;

        #endregion

        #region ctor.

        public NodeEntry(NodeEntry parent, int level)
        {
            Parent = parent;
            Level = level;
        }

        #endregion ctor.

        #region public methods

        /// <summary>
        /// Dispose only clears the parent link; derived classes release more by overriding
        /// DisposeCore. Calling it twice is harmless because the second call finds Parent already
        /// null.
        /// </summary>
        public void Dispose()
        {
            DisposeCore(true);
        }

        #endregion public methods

        #region protected methods

        /// <summary>
        /// When overridden in a derived class, frees the resources managed by a derived class.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> releases the reference to the parent.</param>
        protected virtual void DisposeCore(bool disposing)
        {
            // When disposing is false, nothing is released.
            if (disposing)
            {
                if (Parent != null)
                {
                    Parent = null;
                }
            }
        }

        #endregion protected methods

        #region public properties

        /// <summary>
        /// Gets or sets the Level
        /// </summary>
        /// <value>The Level.</value>
        public int Level
        {
            get { return _level; }

            set
            {
                _level = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public NodeEntry Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Only derived classes may set the kind flags; both stay false on a plain NodeEntry.
        /// </summary>
        public bool IsGroups
        {
            get{ return _isGroup;}
            protected set { _isGroup = value; }
        }

        public bool IsRecords
        {
            get { return _isRecord; }
            protected set { _isRecord = value; }
        }

        #endregion
    }
}

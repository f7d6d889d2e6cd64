    /// <summary>
    /// Records a one-way change flag: MarkDirty sets IsDirty, which this class never clears.
    /// </summary>
    internal class DirtyTracker
    {
        public void MarkDirty()
        {
            this.IsDirty = true;
        }

        internal bool IsDirty;
    }

internal partial class ScopeItem : ColorValueBase, IScope{
        public ColorValue GetParent()
        {
            return this.parent;
        }

        public void SetParent(ColorValue A_0)
        {
            this.parent = A_0;
        }

        /// <summary>
        /// Resolves by delegating to the parent with a null resolve state, or returns Argb.Empty
        /// when no parent is set.
        /// </summary>
        protected override Argb Resolve(ColorContext A_0)
        {
            if (GetParent() != null)
            {
                return GetParent().Resolve(A_0, (ResolveState)null);
            }
            return Argb.Empty;
        }
            
        public override ColorValue Snapshot()
        {
            ScopeItem tmVar = new ScopeItem();
            if (GetParent() != null)
            {
                // The copy holds a snapshot of the parent rather than the parent itself.
                tmVar.SetParent(GetParent().Snapshot());
            }
            // Copies the base-class state onto the new item.
            base.CopyTo(tmVar);
            return tmVar;
        }

        /// <summary>
        /// Replaces the parent instead of copying a color, so passing null makes Resolve return
        /// Argb.Empty.
        /// </summary>
        public override void Assign(ColorValue A_0)
        {
            SetParent(A_0);
        }
}

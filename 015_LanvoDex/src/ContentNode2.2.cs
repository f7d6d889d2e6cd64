    /// <summary>
    /// A tree of nodes that scan a shared byte array. Resolve walks forward from a start index. At
    /// each position, the first open child whose opening name matches resolves its own span. The
    /// scan ends when one of this node's closing names matches or the source runs out. A node that
    /// implements IDualProperty also counts loop steps, and it refuses to close until it reaches a
    /// minimum popped from its parent's stack. Children report back through their owner, which
    /// SetChildNodes sets to this node.
    /// </summary>
    abstract class ContentNode2 : INodeProcessor 
    { 
        
        public ContentNode2(ContentNode2 parent, byte[] source) 
        { 
            this.source = source; 
            this.childNodes = new ContentNode2[0]; 
            this.isOpen = true; 
            this.isDirty = false; 
            this.isMarked = false; 
            this.isResolved = false; 
            this.parent = parent; 
        } 

        
        public ContentNode2 Parent() 
        { 
            return this.parent; 
        } 

        
        public byte[][] AltNameBytes() 
        { 
            return this.altNameBytes; 
        } 

        
        public byte[][] NameBytes() 
        { 
            return this.nameBytes; 
        } 

        
        public ContentNode2[] ChildNodes() 
        { 
            return this.childNodes; 
        } 

        
        public void SetChildNodes(ContentNode2[] value) 
        { 
            // Old children have their owner cleared before the array is swapped, so a removed
            // child no longer reports to this node.
            this.DetachChildren(); 
            this.childNodes = value; 
            this.AttachChildren(); 
        } 

        
        public bool IsOpen() 
        { 
            return this.isOpen; 
        } 

        
        public void SetOpen(bool value) 
        { 
            this.isOpen = value; 
        } 

        
        protected bool IsDirty() 
        { 
            return this.isDirty; 
        } 

        
        protected void SetDirty(bool value) 
        { 
            this.isDirty = value; 
        } 

        
        public bool IsResolved() 
        { 
            return this.isResolved; 
        } 

        
        public void SetResolved(bool value) 
        { 
            this.isResolved = value; 
        } 

        
        protected bool IsMarked() 
        { 
            return this.isMarked; 
        } 

        
        protected void SetMarked(bool value) 
        { 
            this.isMarked = value; 
        } 

        
        public INodeProcessor Owner() 
        { 
            return this.owner; 
        } 

        
        public void SetOwner(INodeProcessor value) 
        { 
            this.owner = value; 
        } 

        
        public NodeHandler Handler() 
        { 
            return this.handler; 
        } 

        
        public void SetHandler(NodeHandler value) 
        { 
            this.handler = value; 
        } 

        
        public virtual void Resolve(int start, out int end) 
        { 
            // Initialize resets the step count and minimum before ApplyStackValues may set a new
            // minimum; swapping these calls would discard the popped value.
            this.Initialize(); 
            this.ApplyStackValues(); 
            this.startIndex = start; 
            int position = start; 
            end = -1; 
            // A resolved node whose closing name already sits at start ends at once, without
            // scanning.
            bool matched = this.IsResolved() && this.FindNameBytes(start, out end) != null; 
            while (!matched) 
            { 
                // Each pass of the scan counts as one step toward the minimum checked in
                // FindNameBytes.
                this.IncrementCounter(position); 
                ContentNode2 child = null; 
                ContentNode2[] children = this.ChildNodes(); 
                for (int i = 0; i < children.Length; i++) 
                { 
                    ContentNode2 candidate = children[i]; 
                    byte[] name; 
                    int childStart; 
                    // Only the first open child whose opening name matches here is resolved, and
                    // its span starts just after that opening name.
                    if (candidate.IsOpen() && candidate.TryFindName(position, out name, out childStart)) 
                    { 
                        child = candidate; 
                        int childEnd; 
                        child.Resolve(childStart, out childEnd); 
                        position = childEnd; 
                        break; 
                    } 
                } 
                // A marked child ends on the first byte of its closing name, so the position stays
                // there and this node's own names are tested against those same bytes; otherwise
                // the scan moves one byte on.
                if (child == null || !child.IsMarked()) 
                { 
                    position++; 
                } 
                if (this.FindNameBytes(position, out end) != null) 
                { 
                    break; 
                } 
                // Reaching the last byte ends the scan even with no closing name found.
                if (position >= this.source.Length - 1) 
                { 
                    break; 
                } 
            } 
            // An unclosed node ends where the scan stopped, so callers get a usable end index
            // rather than -1.
            if (end == -1 && position >= this.source.Length - 1) 
            { 
                end = position; 
            } 
            this.ResolveOwner(); 
            this.Initialize(); 
        } 

        
        public virtual void Initialize() 
        { 
            this.SetDirty(false); 
            IDualProperty dualProperty = this as IDualProperty; 
            if (dualProperty != null) 
            { 
                dualProperty.SecondValue(0); 
                // With int.MinValue as the minimum, the step check in FindNameBytes never blocks
                // until a stack value replaces it.
                dualProperty.FirstValue(int.MinValue); 
            } 
        } 

        
        protected virtual bool TryFindName(int start, out byte[] name, out int end) 
        { 
            name = null; 
            end = -1; 
            byte[][] array = this.AltNameBytes(); 
            for (int i = 0; i < array.Length; i++) 
            { 
                byte[] candidate = array[i]; 
                // The first alternate name that matches wins, and end points one past it: a 2-byte
                // name at 5 gives end 7.
                if (ByteMatcher.Matches(this.source, start, candidate)) 
                { 
                    end = start + candidate.Length; 
                    name = candidate; 
                    return true; 
                } 
            } 
            return false; 
        } 

        
        protected virtual byte[] FindNameBytes(int start, out int end) 
        { 
            byte[][] names = this.NameBytes(); 
            for (int i = 0; i < names.Length; i++) 
            { 
                byte[] name = names[i]; 
                // A dirty node reports an empty match at start straight away, without comparing
                // bytes, as long as it has at least one name.
                if (this.IsDirty()) 
                { 
                    end = start; 
                    return new byte[0]; 
                } 
                if (!ByteMatcher.Matches(this.source, start, name)) 
                { 
                    continue; 
                } 
                IDualProperty dualProperty = this as IDualProperty; 
                // The closing name is ignored while fewer steps than the minimum have been
                // counted.
                if (dualProperty != null && dualProperty.SecondValue() < dualProperty.FirstValue()) 
                { 
                    continue; 
                } 
                // A marked node's end is the first byte of the closing name. Otherwise end is the
                // name's last byte: a 3-byte name at 10 gives 12, and the caller's step past it
                // reaches 13.
                if (this.IsMarked()) 
                { 
                    end = start; 
                } 
                else 
                { 
                    end = start + name.Length - 1; 
                } 
                return name; 
            } 
            end = -1; 
            return null; 
        } 

        
        protected virtual void ApplyStackValues() 
        { 
            IDualProperty dualProperty = this as IDualProperty; 
            if (dualProperty != null) 
            { 
                IStackHolder stackHolder = this.Parent() as IStackHolder; 
                if (stackHolder != null && stackHolder.Stack().Count > 0) 
                { 
                    // The top of the parent's stack is popped even when it is not a double; such a
                    // value is dropped and the minimum stays unchanged. A double is truncated, so
                    // 3.9 gives 3.
                    object value = stackHolder.Stack().Pop(); 
                    if (value is double) 
                    { 
                        dualProperty.FirstValue((int)(double)value); 
                    } 
                } 
            } 
            if (this.Handler() != null) 
            { 
                this.Handler().Handle(this); 
            } 
        } 

        
        protected virtual void ResolveOwner() 
        { 
            if (this.Owner() != null) 
            { 
                // Passes this node to its owner's Process, which is how a parent learns that a
                // child has finished.
                this.Owner().Process(this); 
            } 
        } 

        
        protected virtual void IncrementCounter(int position) 
        { 
            IDualProperty dualProperty = this as IDualProperty; 
            if (dualProperty != null) 
            { 
                dualProperty.SecondValue(dualProperty.SecondValue() + 1); 
            } 
        } 

        
        private void AttachChildren() 
        { 
            ContentNode2[] array = this.childNodes; 
            for (int i = 0; i < array.Length; i++) 
            { 
                ContentNode2 child = array[i]; 
                // Makes this node the owner, so a child's ResolveOwner calls this node's Process.
                child.SetOwner(this); 
            } 
        } 

        
        private void DetachChildren() 
        { 
            if (this.childNodes != null && this.childNodes.Length > 0) 
            { 
                ContentNode2[] array = this.childNodes; 
                for (int i = 0; i < array.Length; i++) 
                { 
                    ContentNode2 child = array[i]; 
                    child.SetOwner(null); 
                } 
            } 
        } 

        
        /// <summary>
        /// Children call this through ResolveOwner; the base version ignores them.
        /// </summary>
        public virtual void Process(object node) 
        { 
        } 

        
        private ContentNode2[] childNodes; 

        
        protected byte[][] nameBytes; 

        
        protected byte[][] altNameBytes; 

        
        protected int startIndex; 

        
        protected byte[] source; 

        
        private bool isOpen; 

        
        private bool isMarked; 

        
        private ContentNode2 parent; 

        
        private bool isResolved; 

        
        private bool isDirty; 

        
        private INodeProcessor owner; 

        
        private NodeHandler handler; 
    } 

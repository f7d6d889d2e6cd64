    internal partial class PaperProxy : PaperBase, IPaperSource, IPaperEventSink, IPaperLayout, IPaperMetrics
    {
        [System.Runtime.CompilerServices.SpecialName]
        public override string Title()
        {
            return paperBase.Title();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string Subtitle()
        {
            return paperBase.Subtitle();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
        {
            return paperBase.Style();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string Label()
        {
            return paperBase.Label();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override PaperOptions Options()
        {
            return paperBase.Options();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override CharacterMap Layout()
        {
            return paperBase.Layout();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PaperHandle Handle()
        {
            return handle;
        }

        PaperHandle IPaperSource.GetHandle()
        {
            return this.Handle();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PaperSession Session()
        {
            return session;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual PaperElement Section()
        {
            return EnsureSection();
        }

        PaperElement IPaperSource.GetSection()
        {
            return this.Section();
        }

        /// <summary>
        /// Only nodes the handle contains reach the base lookup; any other node yields null.
        /// </summary>
        public override ResolvedNode Resolve(NodeReference node)
        {
            if (Handle().Contains(node))
            {
                return base.Resolve(node);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Swaps the wrapped object that the title, style, options and layout overrides forward to.
        /// </summary>
        protected void Attach(PaperBase paper)
        {
            paperBase = paper;
            isAttached = true;
        }

        public void Reset(object sender)
        {
            try
            {
                // Every session change sits between Lock and Unlock, and the finally releases the
                // lock even when the change throws.
                session.Lock();
                session.Clear();
            }
            finally
            {
                session.Unlock();
            }
        }

        /// <summary>
        /// Refresh adds a node's described name to the session, and Apply removes that same name.
        /// </summary>
        public void Refresh(object sender, PaperEventArgs e)
        {
            try
            {
                session.Lock();
                session.Add(Describe(e.Node));
            }
            finally
            {
                session.Unlock();
            }
        }

        public void Apply(object sender, PaperEventArgs e)
        {
            try
            {
                session.Lock();
                session.Remove(Describe(e.Node));
            }
            finally
            {
                session.Unlock();
            }
        }

        /// <summary>
        /// Interface notifications take the removal path.
        /// </summary>
        void IPaperEventSink.Notify(object sender, PaperEventArgs e)
        {
            this.Apply(sender, e);
        }

        /// <summary>
        /// Element nodes are mapped through the layout by character code, glyph entries give their
        /// own name, and any other node gives the undefined glyph's name.
        /// </summary>
        internal string Describe(NodeReference node)
        {
            ElementNode elementNode;
            if (NodeReference.NotEquals(elementNode = node as ElementNode, null))
            {
                GlyphEntry glyphEntry;
                // Casting the code to char keeps only its low 16 bits for the lookup.
                if (NodeReference.NotEquals(glyphEntry = Layout().Lookup((char)elementNode.Code()) as GlyphEntry, null))
                {
                    return glyphEntry.Name();
                }
            }
            else
            {
                GlyphEntry glyphEntry;
                if (NodeReference.NotEquals(glyphEntry = node as GlyphEntry, null))
                {
                    return glyphEntry.Name();
                }
                else
                {
                    return GlyphEntry.Undefined.Name();
                }
            }

            // Reached only when an element's code has no glyph entry, so callers can receive null.
            return null;
        }
    }

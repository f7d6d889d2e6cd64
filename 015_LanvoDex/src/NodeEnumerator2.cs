        internal sealed class NodeEnumerator2 : System.Collections.Generic.IEnumerator<DomNode>
        {
            internal DomNode current;
            internal DomNode source;
            internal bool isFirst;
            internal NodeEnumerator2(DomNode node)
            {
                this.source = node;
                this.current = node.gmn();
                this.isFirst = true;
            }

            /// <summary>
            /// Advances the enumerator to the next element of the collection.
            /// </summary>
            /// <returns>
            /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
            /// </returns>
            internal bool Advance()
            {
                if (this.isFirst)
                {
                    this.current = this.source.gmn();
                    this.isFirst = false;
                }
                else if (this.current != null)
                {
                    this.current = this.current.ᜥ();
                }
                return this.current != null;
            }

            bool System.Collections.IEnumerator.MoveNext()
            {
                return this.Advance();
            }

            /// <summary>
            /// Sets the enumerator to its initial position, which is before the first element in the collection.
            /// </summary>
            void System.Collections.IEnumerator.Reset()
            {
                this.isFirst = true;
                this.current = this.source.gmn();
            }

            /// <summary>
            /// Gets the current element in the collection.
            /// </summary>
            /// <exception cref="T:System.InvalidOperationException">
            /// The enumerator is positioned before the first element of the collection or after the last element.
            /// </exception>
            DomNode System.Collections.Generic.IEnumerator<DomNode>.Current
            {
                get
                {
                    if (this.isFirst || this.current == null)
                    {
                        throw new System.InvalidOperationException();
                    }
                    return this.current;
                }
            }

            /// <summary>
            /// Gets the current element in the collection.
            /// </summary>
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return ((System.Collections.Generic.IEnumerator<DomNode>)this).Current;
                }
            }

            public void Dispose()
            {
                this.source = null;
                this.current = null;
            }
        }

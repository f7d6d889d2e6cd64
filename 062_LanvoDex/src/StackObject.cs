/*
 * Sets up a parser node with start tokens "{", "}" and a space, and no end tokens. It has three
 * child parsers: one sprẆ over the payload data and two sprή. GetSecond resets the shared state: a
 * current ObjectRecord and a Stack. Process then writes each child's result into that current
 * record before the base class handles it.
 */
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
using System;
using System.Collections;
using System.Text;


internal class StackObject : sprὖ, IStackProperty
    {
        public StackObject(BinaryPayload A_0, sprὖ A_1) : base(A_0, A_1)
        {
            endTokens = new byte[0][];
            startTokens = new byte[][]
            {
                Encoding.ASCII.GetBytes("{"),
                Encoding.ASCII.GetBytes("}"),
                Encoding.ASCII.GetBytes(" ")
            };
            // The sprẆ child must stay at index 0, because GetSecond finds it by that position.
            ArrayList arrayList = new ArrayList(new sprṜ[]
            {
                new sprẆ(this, A_0.Data()),
                new sprή(A_0, this)
            });
            arrayList.Add(new sprή(A_0, this));
            this.ᜀ((sprṜ[])arrayList.ToArray(typeof(sprṜ)));
        }
        /// <summary>
        /// This returns the current record, not the Stack; the Stack comes from Stack2 and from the
        /// IStackProperty member.
        /// </summary>
        public ObjectRecord Stack()
        {
            return this.current;
        }

        public void SetCurrent(ObjectRecord A_0)
        {
            this.current = A_0;
        }

        private ObjectRecord current;
        public System.Collections.Stack Stack2()
        {
            return this.stack;
        }

        System.Collections.Stack IStackProperty.Stack()
        {
            return this.Stack2();
        }

        public void SetStack(System.Collections.Stack A_0)
        {
            this.stack = A_0;
        }

        private System.Collections.Stack stack;

        /// <inheritdoc />
        public override void GetSecond()
        {
            // Fresh state is made before base.GetSecond runs, so records from an earlier pass
            // don't carry over.
            this.current = new ObjectRecord();
            this.stack = new System.Collections.Stack();
            ((sprẆ)this.Children()[0]).ᜀ(true);
            base.GetSecond();
        }

        /// <inheritdoc />
        protected override bool TryMatchToken(int A_0, out byte[] A_1, out int A_2)
        {
            // This always matches, at the same position and with an empty token.
            A_2 = A_0;
            A_1 = new byte[0];
            return true;
        }

        /// <inheritdoc />
        protected override void SetFirst(int A_0)
        {
            base.SetFirst(A_0);
        }

        /// <inheritdoc />
        public override void Process(Object A_0)
        {
            sprẆ a;
            sprή _string;
            if ((a = A_0 as sprẆ) != null )
            {
                // Text from the sprẆ child goes into the current record.
                this.current.ᜀ(a.Text());
            }
            else if ((_string = A_0 as sprή) != null )
            {
                // A sprή result is stored as the value and marked as a String.
                this.current.ᜀ((object)_string.ᜀ());
                this.current.ᜀ(ObjectTypeEnum.String);
            }
            // Every object reaches the base class, whether or not it matched above.
            base.Process(A_0);
        }
}

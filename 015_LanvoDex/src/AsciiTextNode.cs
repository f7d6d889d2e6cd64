/*
 * Collects a run of source bytes as ASCII text. Each AppendByte call adds one character to a
 * buffer and bumps the base counter, and Finish turns the buffer into the stored text and then
 * notifies the owner. Reset must run before any byte is appended, because it is what creates the
 * buffer.
 */
using System.Text;
using LanvoDex.Actions;


    class AsciiTextNode : ContentBase, INodeProcessor 
    { 
        
        public AsciiTextNode(DecodeState state, ContentBase parent) : base(state, parent) 
        { 
            this.altNameBytes = new byte[][] 
            { 
                Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2)) 
            }; 
            this.nameBytes = new byte[][] 
            { 
                Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2)), 
                Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2)), 
                Encoding.ASCII.GetBytes(PdfNamedAction.b("", 2)) 
            }; 
            // An empty child list means no nested nodes are recognized inside this text.
            this.SetChildNodes(new ContentNode2[0]); 
        } 

        
        public string Text() 
        { 
            return this.text; 
        } 

        
        public void SetText(string value) 
        { 
            this.text = value; 
        } 

        
        public override void Reset() 
        { 
            this.text = null; 
            this.buffer = new StringBuilder(); 
            base.Initialize(); 
        } 

        
        protected override void AppendByte(int index) 
        { 
            // Encoding.ASCII maps each byte above 127 to '?', so non-ASCII input is not kept
            // verbatim.
            this.buffer.Append(Encoding.ASCII.GetString(new byte[] 
            { 
                this.source[index] 
            })); 
            base.IncrementCounter(index); 
        } 

        
        public override void Accept(object node) 
        { 
            base.Process(node); 
        } 

        
        protected override void Finish() 
        { 
            this.text = this.buffer.ToString(); 
            base.ResolveOwner(); 
        } 

        
        private string text; 

        
        private StringBuilder buffer; 
    } 

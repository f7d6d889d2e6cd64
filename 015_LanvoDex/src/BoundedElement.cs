/*
 * Holds a rectangle and an initially empty, untyped list of items, and hands itself to a document
 * visitor through Accept.
 */
using System.Collections; 
using System.Drawing; 


    class BoundedElement : ElementBase2 
    { 
        
        internal BoundedElement(RectangleF bounds) 
        { 
            this.SetBounds(bounds); 
        } 

        
        /// <summary>
        /// Returns the live list, so callers add items to it directly; the element never replaces
        /// it.
        /// </summary>
        public ArrayList Items() 
        { 
            return this.items; 
        } 

        
        public RectangleF Bounds() 
        { 
            return this.bounds; 
        } 

        
        public void SetBounds(RectangleF value) 
        { 
            this.bounds = value; 
        } 

        
        public void Accept(IDocumentVisitor visitor) 
        { 
            visitor.Visit(this); 
        } 

        
        private RectangleF bounds; 

        
        private ArrayList items = new ArrayList(); 
    } 

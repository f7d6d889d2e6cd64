using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;


    /// <summary>
    /// Represents a collection of TextLineSpan items.
    /// Items that intersect a newly added item are merged with it.
    /// </summary>
    internal class ItemCollection2
    {
         #region Variables
        ArrayList items;
         #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ItemCollection2 class.
        /// </summary>
        public ItemCollection2()
        {
             
            items = new ArrayList();
        }
        #endregion

        #region Properties
         
        #region Public

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        internal int Count
        {
            get
            {
          
                return items.Count;
            }
        }
       
        #endregion

        
        #endregion

        #region Methods

        #region Public
        /// <summary>
        /// Adds a TextLineSpan to the end of the collection, merged with the items it intersects.
        /// The intersecting items are removed.
        /// </summary>
        /// <param name="rect">The TextLineSpan to be added to the end of the collection.</param>
        /// <exception cref="ArgumentNullException">
        /// If the TextLineSpan is null.</exception>
        public void Add(TextLineSpan rect)
        {
             
            if (rect == null)
                throw new ArgumentNullException("rect");

            TextLineSpan[] rectanglesMergeWith = GetIntersect(rect);
            TextLineSpan mergedRectangles = Union(rectanglesMergeWith, rect);
           
            items.Add(mergedRectangles);
         
            Remove(rectanglesMergeWith);
             
        }

        /// <summary>
        /// Gets a height from the items intersecting a span built from the given width.
        /// Returns the given width if no item intersects.
        /// </summary>
        /// <param name="inflateWidth">Value of inflated width.</param>
        /// <returns>Resulted height.</returns>
        public float Interpolate(float inflateWidth)
        {
            TextLineSpan first = null;
            TextLineSpan second = null;
            float height;
            TextLineSpan[] rectanglesMergeWith;
            
            TextLineSpan inflatedRectangle = new TextLineSpan(inflateWidth, 1);

            rectanglesMergeWith = GetIntersect(inflatedRectangle);

            if (null == rectanglesMergeWith || 0 == rectanglesMergeWith.Length)
            {
                height = inflateWidth;
            }
            else if ( 1 == rectanglesMergeWith.Length)
            {
                height = rectanglesMergeWith[0].anas();
            }
            else
            {
                first = rectanglesMergeWith[0];
                second = rectanglesMergeWith[1];

                if (first.anas() < second.anas())
                {
                    height = first.anas();
                }
                else
                {
                    height = second.anas();
                }
            }

            return height;
        }

        /// <summary>
        /// Gets a height from the items intersecting a span built from the given width.
        /// Returns zero if no item intersects.
        /// </summary>
        /// <param name="inflateWidth">Value of inflated width.</param>
        /// <returns>Resulted height.</returns>
        internal float Extrapolate(float inflateWidth)
        {
            TextLineSpan first = null;
            TextLineSpan second = null;
            float height;
            TextLineSpan[] rectanglesMergeWith;
            TextLineSpan inflatedRectangle = new TextLineSpan(inflateWidth, 1);

            rectanglesMergeWith = GetIntersect(inflatedRectangle);

            if (0 == rectanglesMergeWith.Length)
            {
                height = 0;
            }
            else if (1 == rectanglesMergeWith.Length)
            {
                height = rectanglesMergeWith[0].anas();
            }
            else
            {
                first = rectanglesMergeWith[0];
                second = rectanglesMergeWith[1];

                if (first.anas() < second.anas())
                {
                    height = first.anas();
                }
                else
                {
                    height = second.anas();
                }
            }

            return height;
        }

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public void Clear()
        {
           
            items.Clear();
           
        }
        #endregion

        #region Private

        private TextLineSpan[] GetIntersect(TextLineSpan rect)
        {
            int index=0;
            int size=0;
            ArrayList list=null;
            TextLineSpan item = null;

            if (rect == null)
                throw new ArgumentNullException("rect");

            list = new ArrayList();
            size = items.Count;
            while (index < size)
            {
                item = (TextLineSpan)items[index];
                if (rect.anat(item))
                {
                    list.Add(item);
                }
                index++;
            }

            return (TextLineSpan[])(list.ToArray(
                   typeof(TextLineSpan)));
                
            
        }

        private void Remove(TextLineSpan rect)
        {
            if (rect == null)
                throw new ArgumentNullException("rect");
         
            items.Remove(rect);
          
        }

        private void Remove(TextLineSpan[] rects)
        {
            var index = 0;
            var size = 0;
            TextLineSpan item;

            if (rects == null)
                throw new ArgumentNullException("rects");
          
            index = 0;
            size = rects.Length;
           
            while (index < size)
            {
                item = rects[index];
                items.Remove(item);
                index++;
            }
         
        }

        private TextLineSpan Union(TextLineSpan[] original, TextLineSpan rect)
        {
            int index=0, size=0;
            TextLineSpan item = default(TextLineSpan);

            if (original == null)
                throw new ArgumentNullException("original");

            if (rect == null)
                throw new ArgumentNullException("rect");
            
            index = 0;
            size = original.Length;
            while (index < size)
            {
                item = original[index];
                if (rect.anat(item))
                {
                    rect = TextLineSpan.anat(rect, item);
                }
                index++;
            }

            return rect;
        }
        #endregion
        #endregion
    }

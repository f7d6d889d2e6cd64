using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Actions;

namespace FenteRa
{
    /// <summary>
    /// Represents a stack of elements kept in groups.
    /// </summary>
    internal class LayoutStack : LayoutBlock
    {
        #region Constructors and Destructor

        /// <summary>
        /// Creates an empty stack.
        /// </summary>
        internal LayoutStack() 
            : base() 
        {
            currentY = UnsetY;
        }

        /// <summary>
        /// Creates a stack from the given element groups.
        /// </summary>
        internal LayoutStack(ArrayList elementGroups) 
            : base() 
        {
            this.currentY = UnsetY;
            groups.AddRange(elementGroups);
        }

        /// <summary>
        /// Creates a stack holding the given element, or the elements of the given stack.
        /// </summary>
        internal LayoutStack(Element2 element) 
            : base() 
        {
            currentY = UnsetY;
            LayoutStack stack = element as LayoutStack;
            if (stack != null) 
            {
                for (int i = 0; i < stack.Count(); i++)
                    AddElement(stack[i]);
            }
            else
                AddElement(element);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the row at the specified index.
        /// </summary>
        internal LayoutRow GetRow(int index)
        {
            return new LayoutRow(0, index, this.groups);
        }

        #region Overridden Virtual

        /// <summary>
        /// Adds an element to the stack. A container is aligned first.
        /// </summary>
        internal override bool AddElement(Element2 element)
        {
            Container container = element as Container;
            if (container != null)
                PlaceContainer(container);
            return base.AddElement(element);
        }

        /// <summary>
        /// Aligns a container to the current vertical position of the stack.
        /// </summary>
        private void PlaceContainer(Container newContainer)
        {
            PointF oldPoint, firstPoint;
            if (currentY == UnsetY)
            {
                firstPoint = newContainer.Location();
                currentY = firstPoint.Y;
            }
            else
            {
                oldPoint = newContainer.Location();
                if (oldPoint.Y != currentY)
                    newContainer.SetLocation(new PointF(oldPoint.X, currentY));
            }
        }

        /// <summary>
        /// Applies an offset on each element of stack.
        /// </summary>
        internal void Offset(PointF delta)
        {
            for (int index = 0; index < Count(); index++)
            {
                PointF point = this[index].GetOrigin();
                this[index].SetOrigin(new PointF(point.X + delta.X, point.Y + delta.Y));
            }
        }
        #endregion

        #region worker methods
        /// <summary>
        /// Gets the average of the element values and the gaps between them.
        /// </summary>
        internal override float GetAverageValue()
        {
            float width = 0;
            if (Count() <= 0)
                return 0;               
            
            width = this[Count()-1].GetAverageValue();
            for(int i=0; i<Count()-1;++i)
            {
                width += (float)MeasureHelper.GetGap(this[i], this[i+1]);
                width += this[i].GetAverageValue();
            }
            return width/(2*Count()-1);
        }

        #endregion
        #endregion

        #region Properties

        #region Complex Properties

        /// <summary>
        /// Gets bounds.
        /// </summary>
        internal new RectangleF GetFirstBounds()
        {
            return base.GetFirstBounds();
        }

        /// <summary>
        /// Gets the <see cref="Element2"/> at the specified index.
        /// </summary>
        internal Element2 this[int index]
        {
            get
            {
                if (GroupCount() == 1)
                {
                    if (index < 0)
                        throw new InvalidOperationException(PdfNamedAction.GetString("", 18));
                    if (index < groups.GetGroup(0).Count)
                        return (Element2)groups.GetGroup(0)[index];
                    else
                        throw new InvalidOperationException
                            (PdfNamedAction.GetString("", 18));
                }
                if (GroupCount() <= 1)
                    throw new InvalidOperationException(PdfNamedAction.GetString("", 18));
                for (int k = 0; k < groups.Count(); k++)
                {
                    if (index < 0)
                        throw new InvalidOperationException(PdfNamedAction.GetString("", 18));
                    if (index < groups.GetGroup(k).Count)
                        return (Element2)groups.GetGroup(k)[index];
                    index -= groups.GetGroup(k).Count;
                }
                throw new InvalidOperationException(PdfNamedAction.GetString("", 18));
            }
        }
        #endregion    

        /// <summary>
        /// Gets the summed width of all rows.
        /// </summary>
        internal override float GetMaxValue()
        {
            float height = 0;
            foreach (LayoutRow u in this)
                height += u.GetBounds().Width();
            return height;
        }

        /// <summary>
        /// Gets the number of elements.
        /// </summary>
        internal int GroupCount()
        {
            return GetElementCount();
        }

        /// <summary>
        /// Gets startpoint of first element.
        /// </summary>
        internal override PointF GetOrigin()
        {
            return this[0].GetOrigin();
        }

        /// <summary>
        /// Sets startpoint.
        /// </summary>
        internal override void SetOrigin(PointF value)
        {
            base.SetOrigin(value);
        }

        /// <summary>
        /// Gets the number of elements in all groups of the stack.
        /// </summary>
        internal int Count()
        {
            if (groups.Count() == 1)
                return groups.GetGroup(0).Count;
            int pathsCount = 0;
            for (int i = 0; i < groups.Count(); ++i)
                pathsCount += groups.GetGroup(i).Count;
            return pathsCount;
        }

        #endregion

        #region Fields
        private float currentY;
        private static float UnsetY = -1f;
        #endregion
    }
}

/*
 * Exposes an existing IBorders object through a public wrapper: every property, the indexer and
 * enumeration forward directly to the owner passed to the constructor, so reads and writes act on
 * the owner's state and the wrapper keeps none of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;

using MellaRio.Core;

namespace MellaRio.Collections
{
    public class BordersCollection : IBorders, IEnumerable
    {
        /// <summary>
        /// The owner is stored without a null check, so a null owner fails only at the first member
        /// access.
        /// </summary>
        internal BordersCollection(IBorders owner)
        {
            this.borders = owner;
        }

        public IEnumerator GetEnumerator()
        {
            return this.borders.GetEnumerator();
        }

        public ExcelColors KnownColor
        {
            get
            {
                return this.borders.KnownColor;
            }
            set
            {
                this.borders.KnownColor = value;
            }
        }

        public Color Color
        {
            get
            {
                return this.borders.Color;
            }
            set
            {
                this.borders.Color = value;
            }
        }

        /// <summary>
        /// Returns whatever border the owner yields for the line type; nothing is looked up or
        /// cached here.
        /// </summary>
        public IBorder this[BordersLineType Index]
        {
            get
            {
                return this.borders[Index];
            }
        }

        public LineStyleType LineStyle
        {
            get
            {
                return this.borders.LineStyle;
            }
            set
            {
                this.borders.LineStyle = value;
            }
        }

        public LineStyleType Value
        {
            get
            {
                return this.borders.Value;
            }
            set
            {
                this.borders.Value = value;
            }
        }

        public int Count
        {
            get
            {
                return this.borders.Count;
            }
        }

        public object Parent
        {
            get
            {
                return this.borders.Parent;
            }
        }

        /// <summary>
        /// The only state, assigned once in the constructor and never replaced afterwards.
        /// </summary>
        private IBorders borders;
    }
}

/*
 * Keeps a table that records a number for each ElementKey, together with a replaceable ElementMap
 * and a bounds rectangle, and presents the collection as a layout element with fixed layout
 * values. Register fills the Hashtable returned by Registry, and GetEnumerator walks that same
 * table, so enumeration yields one DictionaryEntry per registered key in Hashtable order rather
 * than insertion order. The collection's own enumerator members throw, so iteration has to go
 * through GetEnumerator, as foreach does.
 */
#region

using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

#endregion

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Element
{
    internal class ElementCollection:LayoutElement,IEnumerable,IEnumerator
    {
        /// <summary>
        /// Maps each registered ElementKey to its number; created once in the constructor and used
        /// by Register, Registry and enumeration alike.
        /// </summary>
        private Hashtable registry;
        private ElementMap map;
        /// <summary>
        /// Starts as RectangleF.Empty, so Location, Bounds and Center are all at (0,0) with zero
        /// size until SetLocation moves it.
        /// </summary>
        private RectangleF bounds;

        #region 构造函数

        internal ElementCollection()
        {
            this.registry = new Hashtable();
            map = new ElementMap();
            bounds = RectangleF.Empty;
        }

        #endregion
    #region 位置

        internal override PointF Location
        {
            get
            {
                return this.bounds.Location;
            }
        }

        /// <param name="location"></param>
        internal override void SetLocation(PointF location)
        {
            // Changes only the origin; the width and height of the bounds stay as they were.
            this.bounds.Location = location;
        }

        #endregion

        #region 边界

        /// <returns></returns>
        internal override RectangleF Bounds
        {
            get
            {
                return this.bounds;
            }
        }
        #endregion

        #region 属性

        /// <summary>
        /// Title and the other layout properties in this class return fixed values: empty text,
        /// zero padding, margin and offset, undefined style, scale 1, and never hidden or
        /// collapsed.
        /// </summary>
        internal override string Title
        {
            get
            {
                return "";
            }
        }

        internal override float Padding
        {
            get
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// 中心点
        /// </summary>
        internal override PointF Center
        {
            get
            {
                RectangleF size = this.Bounds;
                // Midpoint of the bounds: for bounds at (10, 20) with size 100 x 40 the centre is
                // (60, 40).
                return new PointF(size.Width / 2 + this.Bounds.X, this.Bounds.Height / 2 + this.Bounds.Y);
            }
        }

        internal override float Margin
        {
            get
            {
                return 0.0f;
            }
        }

        internal override FontStyle Style
        {
            get
            {
                return FontStyle.Undefined;
            }
        }

        internal override string Label
        {
            get
            {
                return "";
            }
        }

        internal override float Scale
        {
            get
            {
                return 1.0f;
            }
        }

        #endregion

        #region IEnumerable

        /// <returns></returns>
        public override IEnumerator GetEnumerator()
        {
            // Hands out a new enumerator over the registry on each call, with items as
            // DictionaryEntry pairs of key and number; registering while such an enumeration is
            // running makes the Hashtable enumerator throw InvalidOperationException.
            return this.Registry().GetEnumerator();
        }

        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Using the collection itself as an enumerator throws InvalidOperationException, as do
        /// Reset and Current; only the enumerator returned by GetEnumerator can advance.
        /// </summary>
        public override bool MoveNext()
        {
            throw new System.InvalidOperationException();
        }

        /// <returns></returns>
        bool IEnumerator.MoveNext()
        {
            return this.MoveNext();
        }

        public override void Reset()
        {
            throw new System.InvalidOperationException();
        }

        void IEnumerator.Reset()
        {
            this.Reset();
        }

        #endregion

        #region 内部方法

        /// <param name="context"></param>
        internal override void Render(RenderContext context)
        {

        }

        /// <summary>
        /// 注册元素及其编号
        /// </summary>
        /// <param name="key"></param>
        /// <param name="number"></param>
        internal void Register(ElementKey key, int number)
        {
            // Hashtable.Add throws ArgumentException when the key is already registered and
            // ArgumentNullException for a null key, so each key holds exactly one number.
            this.Registry().Add(key, number);
        }

        internal ElementMap Map
        {
            get
            {
                return this.map;
            }
        }

        /// <param name="elementMap"></param>
        internal void SetMap(ElementMap elementMap)
        {
            // Replaces the map created in the constructor; Map returns whichever map was set last.
            this.map = elementMap;
        }

        internal override bool IsHidden
        {
            get
            {
                return false;
            }
        }

        public override object Current
        {
            get
            {
                throw new System.InvalidOperationException();
            }
        }

        internal override float Offset
        {
            get
            {
                return 0.0f;
            }
        }

        internal override bool IsCollapsed
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 注册的元素及其编号
        /// </summary>
        internal Hashtable Registry()
        {
            return this.registry;
        }

        #endregion
    }
}

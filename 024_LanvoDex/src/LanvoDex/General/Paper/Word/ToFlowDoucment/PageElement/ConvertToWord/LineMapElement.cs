/*
 * Maps line objects to integer indexes in a Hashtable, and exposes that table as a page element
 * whose only real geometry is one rectangle. The location and bounds overrides read and write that
 * rectangle, and the center is derived from it. Most other overrides return fixed neutral values
 * or do nothing. Iteration runs through the Hashtable's own enumerator, so callers must use
 * GetEnumerator rather than MoveNext or Reset on this object.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.ConvertToWord
{
    internal class LineMapElement : sprῙ, System.Collections.IEnumerable, System.Collections.IEnumerator
    {
        /// <summary>
        /// Keys are the lines passed to AddLine and values are their indexes, so enumerating this
        /// element yields DictionaryEntry pairs in no fixed order.
        /// </summary>
        private System.Collections.Hashtable mrLines;
        private sprᷜ column;
        private RectangleF bounds;

        internal LineMapElement()
        {
            mrLines = new System.Collections.Hashtable();
            column = new sprᷜ();
            bounds = RectangleF.Empty;
        }

        internal override PointF ᜂ()
        {
            return bounds.Location;
        }

        internal override void ᜀ(PointF location)
        {
            bounds.Location = location;
        }

        internal override RectangleF ᜆ()
        {
            return bounds;
        }

        internal override string ᜋ()
        {
            return "";
        }

        internal override float ᜅ()
        {
            return 0F;
        }

        internal override PointF ᜑ()
        {
            // Midpoint of the bounds: bounds at (10, 20) with size 100 by 40 give (60, 40).
            var rect = ᜆ();
            return new PointF(rect.Width / 2.0F + ᜆ().X, ᜆ().Height / 2 + ᜆ().Y);
        }

        internal override float ᜍ()
        {
            return 0F;
        }

        internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        internal override string ᜏ()
        {
            return "";
        }

        internal override float ᜐ()
        {
            return 1.0F;
        }

        #region IEnumerable 成员

        public override System.Collections.IEnumerator GetEnumerator()
        {
            return GetLines().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region IEnumerator 成员

        /// <summary>
        /// Stepping this object directly is refused; the enumerator from GetEnumerator must be used
        /// instead.
        /// </summary>
        public override bool MoveNext()
        {
            throw new InvalidOperationException("");
        }

        bool System.Collections.IEnumerator.MoveNext()
        {
            return this.MoveNext();
        }

        public override void Reset()
        {
            throw new InvalidOperationException("");
        }

        void System.Collections.IEnumerator.Reset()
        {
            this.Reset();
        }

        #endregion

        internal override void ᜀ(sprᱬ target)
        {
        }

        internal void AddLine(spr᪽ line, int index)
        {
            // Hashtable.Add throws ArgumentException when the same line is added twice, so each
            // line can be mapped only once.
            this.GetLines().Add(line, index);
        }

        internal sprᷜ GetColumn()
        {
            return column;
        }

        internal void SetColumn(sprᷜ value)
        {
            this.column = value;
        }

        internal override bool ᜎ()
        {
            return false;
        }

        public override object ᜄ()
        {
            throw new InvalidOperationException("");
        }

        internal override float ᜉ()
        {
            return 0F;
        }

        internal override bool ᜊ()
        {
            return false;
        }

        internal System.Collections.Hashtable GetLines()
        {
            return mrLines;
        }
    }
}

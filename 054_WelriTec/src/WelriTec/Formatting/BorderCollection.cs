/*
 * Gives a view over the borders held by a BorderTable. The table keeps a lookup from BorderType to
 * a slot index plus one slot per index, and GetBorder turns a type into its Border2, creating and
 * caching it in that slot on first request. Positional access, the side-specific getters,
 * enumeration, ClearAll and HasVisibleBorder all go through GetBorder. The getters for the whole
 * collection read only the border at position 0. The matching setters write to every type in the
 * table except DiagonalDown and DiagonalUp.
 */
using System.Collections;
using System.Drawing;
using System.Reflection;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using System;
using System.Collections.Generic;

namespace WelriTec.Formatting
{
    [System.Reflection.DefaultMember("Item")]
    internal class BorderCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Holds both the type-to-index lookup and the per-index slots; every lookup and update in
        /// this class goes through it.
        /// </summary>
        private readonly BorderTable table;

        internal BorderCollection(BorderTable table)
        {
            this.table = table;
        }

        /// <summary>
        /// Creates borders lazily: if type maps to index 2 and slot 2 is null, a new Border2(table,
        /// 2) is stored there, so later calls for that type return the same instance.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public Border2 GetBorder(WelriTec.Fields.Shape.BorderType type)
        {
            object value = this.table.__n5feceb66ffc86f38d952786c()[type];
            // A type that has no entry in the table's lookup throws instead of returning null.
            if (value == null)
                throw new InvalidOperationException("");

            int index = (int)value;
            Border2 border = (Border2)this.table.__n5feceb66ffc86f38d952786c(index);
            if (border != null)
                return border;

            border = new Border2(this.table, index);
            this.table.__n5feceb66ffc86f38d952786c(index, border);
            return border;
        }

        /// <summary>
        /// Turns a position into a key of the lookup, then resolves that key through GetBorder, so
        /// positional access also caches the borders it creates.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public Border2 GetBorderAt(int index)
        {
            WelriTec.Fields.Shape.BorderType type = (WelriTec.Fields.Shape.BorderType)this.table.__n5feceb66ffc86f38d952786c().GetKey(index);
            return this.GetBorder(type);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Border2 GetLeft() => this.GetBorder(WelriTec.Fields.Shape.BorderType.Left);

        [System.Runtime.CompilerServices.SpecialName]
        public Border2 GetRight() => this.GetBorder(WelriTec.Fields.Shape.BorderType.Right);

        [System.Runtime.CompilerServices.SpecialName]
        public Border2 GetTop() => this.GetBorder(WelriTec.Fields.Shape.BorderType.Top);

        [System.Runtime.CompilerServices.SpecialName]
        public Border2 GetBottom() => this.GetBorder(WelriTec.Fields.Shape.BorderType.Bottom);

        [System.Runtime.CompilerServices.SpecialName]
        public Border2 GetHorizontal() => this.GetBorder(WelriTec.Fields.Shape.BorderType.Horizontal);

        [System.Runtime.CompilerServices.SpecialName]
        public Border2 GetVertical() => this.GetBorder(WelriTec.Fields.Shape.BorderType.Vertical);

        /// <summary>
        /// Counts entries in the lookup, not slots that already hold a border, so borders that have
        /// not been created yet are still counted.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int GetCount() => this.table.__n5feceb66ffc86f38d952786c().Count;

        /// <summary>
        /// Reads acve from the border at position 0 only, so the value reflects a single border
        /// even when others differ.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public double GetWidth() => this.GetBorderAt(0).acve();

        /// <summary>
        /// Walks the key list and calls acvf on every border except the two diagonals, creating any
        /// border that does not exist yet.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetWidth(double value)
        {
            foreach (object key in this.table.__n5feceb66ffc86f38d952786c().GetKeyList())
            {
                WelriTec.Fields.Shape.BorderType type = (WelriTec.Fields.Shape.BorderType)key;
                if (IsNotDiagonal(type))
                    this.GetBorder(type).acvf(value);
            }
        }

        /// <summary>
        /// Like GetWidth, this reads only the border at position 0.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public WelriTec.Documents.BorderStyle GetStyle() => this.GetBorderAt(0).acvc();

        [System.Runtime.CompilerServices.SpecialName]
        public void SetStyle(WelriTec.Documents.BorderStyle value)
        {
            foreach (object key in this.table.__n5feceb66ffc86f38d952786c().GetKeyList())
            {
                WelriTec.Fields.Shape.BorderType type = (WelriTec.Fields.Shape.BorderType)key;
                if (IsNotDiagonal(type))
                    this.GetBorder(type).acvd(value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Color GetColor() => this.ReadColor();

        /// <summary>
        /// Delegates to ApplyColor, which does the actual loop over the borders.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetColor(Color value)
        {
            this.ApplyColor(value);
        }

        /// <summary>
        /// Reads acvn from the border at position 0 only.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal Color ReadColor() => this.GetBorderAt(0).acvn();

        [System.Runtime.CompilerServices.SpecialName]
        internal void ApplyColor(Color value)
        {
            foreach (object key in this.table.__n5feceb66ffc86f38d952786c().GetKeyList())
            {
                WelriTec.Fields.Shape.BorderType type = (WelriTec.Fields.Shape.BorderType)key;
                if (IsNotDiagonal(type))
                    this.GetBorder(type).acvd(value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool GetVisible() => this.GetBorderAt(0).acvr();

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetVisible(bool value)
        {
            foreach (object key in this.table.__n5feceb66ffc86f38d952786c().GetKeyList())
            {
                WelriTec.Fields.Shape.BorderType type = (WelriTec.Fields.Shape.BorderType)key;
                if (IsNotDiagonal(type))
                    this.GetBorder(type).acvd(value);
            }
        }

        /// <summary>
        /// Checks the lookup only, so it can return true for a border that has not been created
        /// yet.
        /// </summary>
        internal bool ContainsBorder(WelriTec.Fields.Shape.BorderType type)
        {
            return this.table.__n5feceb66ffc86f38d952786c().Contains(type);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double GetSpacing() => this.GetBorderAt(0).acvo();

        /// <summary>
        /// Calls acvp on each non-diagonal border; DiagonalDown and DiagonalUp keep their own
        /// values.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetSpacing(double value)
        {
            foreach (object key in this.table.__n5feceb66ffc86f38d952786c().GetKeyList())
            {
                WelriTec.Fields.Shape.BorderType type = (WelriTec.Fields.Shape.BorderType)key;
                if (IsNotDiagonal(type))
                    this.GetBorder(type).acvp(value);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShadow() => this.GetBorderAt(0).acvq();

        /// <summary>
        /// Calls acvj on each non-diagonal border in key order.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetShadow(bool value)
        {
            foreach (object key in this.table.__n5feceb66ffc86f38d952786c().GetKeyList())
            {
                WelriTec.Fields.Shape.BorderType type = (WelriTec.Fields.Shape.BorderType)key;
                if (IsNotDiagonal(type))
                    this.GetBorder(type).acvj(value);
            }
        }

        /// <summary>
        /// Goes through the enumerator, so every border in the lookup is created before acvb is
        /// called on it, including the diagonals.
        /// </summary>
        public void ClearAll()
        {
            foreach (Border2 border in this)
            {
                border.acvb();
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return new BorderEnumerator(this);
        }

        /// <summary>
        /// Stops at the first border whose acvi is true; an empty table yields false.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasVisibleBorder()
        {
            foreach (Border2 border in this)
            {
                if (border.acvi())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Used by every setter to leave DiagonalDown and DiagonalUp untouched.
        /// </summary>
        private static bool IsNotDiagonal(WelriTec.Fields.Shape.BorderType type)
        {
            return type != WelriTec.Fields.Shape.BorderType.DiagonalDown && type != WelriTec.Fields.Shape.BorderType.DiagonalUp;
        }

        private class BorderEnumerator : IEnumerator
        {
            private readonly BorderCollection collection;
            /// <summary>
            /// Starts at -1, so the first MoveNext moves to position 0.
            /// </summary>
            private int index;

            internal BorderEnumerator(BorderCollection collection)
            {
                this.collection = collection;
                this.index = -1;
            }

            /// <summary>
            /// Reads the count again on every call; with 4 entries, positions 0 to 3 are visited,
            /// and the call made at index 3 returns false.
            /// </summary>
            public bool MoveNext()
            {
                if (this.index >= this.collection.GetCount() - 1)
                    return false;
                ++this.index;
                return true;
            }

            /// <summary>
            /// Sets the index back to -1 so the next MoveNext starts again at position 0.
            /// </summary>
            public void Reset()
            {
                this.index = -1;
            }

            object IEnumerator.Current
            {
                get
                {
                    // Resolves the position on each read instead of keeping a border, so it
                    // returns whatever border is cached at that moment.
                    return this.collection.GetBorderAt(this.index);
                }
            }
        }

    }
}

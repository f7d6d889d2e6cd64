/*
 * Acts as a layout element with no text, style, weight or margin of its own that keeps a registry
 * mapping element keys to integers, along with a bounding rectangle and a set of layout metrics.
 * Enumerating it walks the registry Hashtable, so items come out as DictionaryEntry pairs in hash
 * order, not insertion order. The IEnumerator members on the object itself always throw, so
 * callers must iterate through GetEnumerator. Entries are added only through Register, and only
 * the location of the bounds can be changed here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.Graphics;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
    internal partial class ElementCollection : LayoutElement, IEnumerable, IEnumerator
    {
        /// <summary>
        /// Creates the registry, fresh metrics and an empty rectangle, so a new instance sits at
        /// (0,0) with zero size and no entries.
        /// </summary>
        internal ElementCollection()
        {
            elementRegistry = new Hashtable();
            metrics = new LayoutMetrics();
            bounds = RectangleF.Empty;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Drawing.PointF Location()
        {
            return bounds.Location;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override void SetLocation(System.Drawing.PointF A_0)
        {
            // Moves only the origin; width and height keep their values, which after construction
            // means zero.
            bounds.Location = A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Drawing.RectangleF Bounds()
        {
            return bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override string Caption()
        {
            return "";
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override float Weight()
        {
            return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Drawing.PointF Center()
        {
            // Midpoint of the bounds: for X=10, Y=20, width 40 and height 30 this gives (30, 35).
            var r = Bounds();
            return new System.Drawing.PointF(r.Width / 2 + Bounds().X, Bounds().Height / 2 + Bounds().Y);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override float Margin()
        {
            return 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override PageElement.FontStyle Style()
        {
            return PageElement.FontStyle.Undefined;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override string Text()
        {
            return "";
        }


        [System.Runtime.CompilerServices.SpecialName]
        internal override float Scale()
        {
            return 1f;
        }
        public override IEnumerator GetEnumerator()
        {
            // Hands out the Hashtable's own enumerator, so each item is a DictionaryEntry whose
            // key is the ElementKey and whose value is the registered int.
            return ElementRegistry().GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The collection is not its own cursor: MoveNext, Reset and Current all throw
        /// InvalidOperationException with a message built by PdfNamedAction.b, so only the
        /// enumerator from GetEnumerator can iterate.
        /// </summary>
        public override bool MoveNext()
        {
            int p4 = 18;
            throw new InvalidOperationException(PdfNamedAction.b("", p4));
        }

        bool System.Collections.IEnumerator.MoveNext()
        {
            return this.MoveNext();
        }

        public override void Reset()
        {
            int p4 = 0;
            throw new InvalidOperationException(PdfNamedAction.b("", p4));
        }

        void System.Collections.IEnumerator.Reset()
        {
            this.Reset();
        }

        internal override void Paint(RenderContext A_0)
        {
        }
        internal void Register(ElementKey A_0, int A_1)
        {
            // Hashtable.Add throws ArgumentException for a key that is already registered and
            // ArgumentNullException for a null key, so each ElementKey can be registered only
            // once.
            ElementRegistry().Add(A_0, A_1);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal LayoutMetrics Metrics()
        {
            return metrics;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetMetrics(LayoutMetrics A_0)
        {
            metrics = A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsFixed()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override Object Current()
        {
            int p8 = 14;
            throw new InvalidOperationException(PdfNamedAction.b("", p8));
        }


        [System.Runtime.CompilerServices.SpecialName]
        internal override float Leading()
        {
            return 0f;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override bool HasContent()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Hashtable ElementRegistry()
        {
            return elementRegistry;
        }
    }
}

/*
 * Builds path geometry from a visit over shapes, polylines and points. Handle(AcceptingElement)
 * starts a new geometry and pushes that element's transform onto a stack. BeginPolyline composes
 * the node's own transform with the stack top and the base transform. Each visited point is mapped
 * through the result and collected. Handle(VisitableNode) adds the collected points to the
 * geometry, and EndShape pops the stack. A shape must be entered before a polyline begins, because
 * BeginPolyline peeks the stack.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Collections;



    internal partial class PathBuilder5 : Handler
    {
        /// <summary>
        /// Entries are TransformMatrix2 values or null, one per open shape.
        /// </summary>
        private readonly Stack transformStack = new Stack();
        private readonly TransformMatrix2 baseTransform;
        private TransformMatrix2 currentTransform;
        private ArrayList points;
        public PathBuilder5(TransformMatrix2 transform)
        {
            baseTransform = transform;
        }
        public PathGeometry2 CurrentGeometry
        {
            get
            {
                if (alpg == null)
                {
                    // This empty geometry is returned without being stored, so before any shape
                    // each call gives a new instance.
                    return new PathGeometry2();
                }
                return alpg;
            }
        }
        public override void Handle(AcceptingElement element)
        {
            alpg = new PathGeometry2();
            PushTransform(element.srw());
        }

        public override void EndShape(AcceptingElement element)
        {
            PopTransform();
        }

        public override void BeginPolyline(VisitableNode node)
        {
            points = new ArrayList();
            // Peek throws InvalidOperationException when no shape is open.
            TransformMatrix2 parentTransform = (TransformMatrix2)transformStack.Peek();
            TransformMatrix2 nodeTransform;
            if (node.srw() != null)
            {
                // Cloning keeps the Multiply calls below from altering the node's own matrix.
                nodeTransform = node.srw().Clone();
            }
            else
            {
                nodeTransform = new TransformMatrix2();
            }
            currentTransform = nodeTransform;
            currentTransform.Multiply(parentTransform);
            currentTransform.Multiply(baseTransform);
        }

        public override void Handle(VisitableNode node)
        {
            // Uses all points collected since the last BeginPolyline; a polyline with no points
            // adds an empty point array.
            alpg.hvi(PathBuilder4.FromPoints((PointF[])points.ToArray(typeof(PointF)), true));
        }

        public override void Handle(ColorTriplet point)
        {
            ColorTriplet transformed = currentTransform.TransformPoint(point);
            points.Add(new PointF(transformed.X, transformed.Y));
        }

        private void PushTransform(TransformMatrix2 transform)
        {
            TransformMatrix2 combined = null;
            // The parent is cloned before multiplying so the stacked entry stays unchanged. The
            // first shape's transform, or a null transform, is pushed as it is.
            if (transform != null && transformStack.Count > 0)
            {
                TransformMatrix2 parentTransform = (TransformMatrix2)transformStack.Peek();
                if (parentTransform != null)
                {
                    combined = parentTransform.Clone();
                    combined.Multiply(transform);
                }
            }
            object pushed;
            if (combined != null)
            {
                pushed = combined;
            }
            else
            {
                pushed = transform;
            }
            transformStack.Push(pushed);
        }

        private void PopTransform()
        {
            // Matches the push in Handle(AcceptingElement); unbalanced calls leave a stale or
            // empty stack.
            transformStack.Pop();
        }
    }

/*
 * Tracks nested graphics states on a stack, with a default state built from the WPFGraphics
 * instance standing in when nothing is pushed. Push adds a state and resets its transform. Release
 * unwinds the stack down to a given state and restores each popped state's transform from the top
 * downward.
 */
#region NameSpaces

using System;
using System.Collections.Generic;

#endregion

namespace Spire.DorveLioer.Wpf.Graphics
{
    internal class GraphicsStateStack
    {
        #region constructor

        public GraphicsStateStack(WPFGraphics graphics)
        {
            defaultGraphics = new GraphicsState(graphics);
        }

        #endregion

        #region private fields

        private GraphicsState defaultGraphics;
        private Stack<GraphicsState> graphicsStateStack = new Stack<GraphicsState>();

        #endregion

        #region public methods

        /// <summary>
        /// Counts pushed states only; the default state is not included, so an empty stack reports
        /// 0.
        /// </summary>
        public int Depth
        {
            get
            {
                return graphicsStateStack.Count;
            }
        }

        public void Push(GraphicsState newCurrGraphicsState)
        {
            graphicsStateStack.Push(newCurrGraphicsState);
            newCurrGraphicsState.ResetTransform();
        }

        /// <summary>
        /// Pops every state above the target plus the target itself and returns how many were
        /// popped; for a stack A, B, C with C on top, Release(A) restores C, then B, then A and
        /// returns 3. Throws ArgumentException if the state is not on the stack or is already
        /// marked released.
        /// </summary>
        public int Release(GraphicsState graphicsState)
        {
            if (!graphicsStateStack.Contains(graphicsState))
            {
                throw new ArgumentException(WpfFontFamily.TransformAndIntern("", 8), WpfFontFamily.TransformAndIntern("", 8));
            }
            if (graphicsState.IsReleased)
            {
                throw new ArgumentException(WpfFontFamily.TransformAndIntern("", 8), WpfFontFamily.TransformAndIntern("", 8));
            }
            int ret = 1;
            GraphicsState gs = graphicsStateStack.Pop();
            gs.RestoreTransform();
            while (!ReferenceEquals(gs, graphicsState))
            {
                ret++;
                graphicsState.IsReleased = true;
                gs = graphicsStateStack.Pop();
                gs.RestoreTransform();
            }
            graphicsState.IsReleased = true;
            return ret;
        }

        #endregion

        #region public properties

        public GraphicsState Current
        {
            get
            {
                if (graphicsStateStack.Count == 0)
                {
                    return defaultGraphics;
                }
                return graphicsStateStack.Peek();
            }
        }

        #endregion
    }
}

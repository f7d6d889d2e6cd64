/*
 * Holds two mutable references, a TransformMatrix parent context given at construction and an
 * AlignmentSequence view state, through plain getter and setter methods.
 */
using WelriTec.Collections;
using WelriTec.Fields;
#pragma warning disable 1591
internal class ContextHolder
{
    private TransformMatrix parentContext;
    /// <summary>
    /// Stays null until SetViewState is called, because the constructor sets only the parent
    /// context.
    /// </summary>
    private AlignmentSequence viewState;
    internal ContextHolder(TransformMatrix parentContext)
    {
        this.parentContext = parentContext;
    }

    internal TransformMatrix GetParentContext()
    {
        return this.parentContext;
    }

    internal void SetParentContext(TransformMatrix parentContext)
    {
        this.parentContext = parentContext;
    }

    internal AlignmentSequence GetViewState()
    {
        return this.viewState;
    }

    internal void SetViewState(AlignmentSequence viewState)
    {
        this.viewState = viewState;
    }
}

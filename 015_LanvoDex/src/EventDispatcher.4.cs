/*
 * Dispatches one event context over a fixed list of nodes. The constructor gathers the start node
 * and each node reached by repeatedly calling ᜠ until null, keeping only those that pass ᜁ.
 * ShouldInvokeListeners then runs a capture pass over that list reversed and a bubble pass in
 * collected order, as the direction allows. Any listener that leaves propagation stopped ends
 * dispatch with false.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Events;

internal class EventDispatcher
{

    #region Constructor

    /// <summary>
    /// Both arguments are required. The target list is built here only once, so later changes along
    /// the chain are not seen by the passes.
    /// </summary>
    public EventDispatcher( DomNode node, EventContext args, EventExecutionDirection executionDirection )
    {
        if( node == null )
            throw new ArgumentNullException();

        if( args == null )
            throw new ArgumentNullException();

        targetNodes = new List<DomNode>();

        this.targetNode = node;
        this.eventContext = args;
        this.executionDirection = executionDirection;

        // This runs last because AddTarget reads eventContext and CollectTargets reads targetNode,
        // and both are assigned above.
        CollectTargets();
    }

    #endregion

    #region Public Methods

    public void StopPropagation()
    {
        propagationStopped = true;
    }

    public void StopImmediatePropagation()
    {
        immediatePropagationStopped = true;
    }

    #region ShouldInvokeListeners

    /// <summary>
    /// With Both, a stop during capture returns false before the bubble pass runs. A direction
    /// other than the three checked invokes nothing and returns true.
    /// </summary>
    public bool ShouldInvokeListeners()
    {
        if( executionDirection == EventExecutionDirection.Both || executionDirection == EventExecutionDirection.CaptureOnly )
        {
            if( !InvokePhase( EventExecutionDirection.CaptureOnly ) )
                return false;
        }

        if( executionDirection == EventExecutionDirection.Both || executionDirection == EventExecutionDirection.BubbleOnly )
            return InvokePhase( EventExecutionDirection.BubbleOnly );

        return true;
    }

    #endregion

    #region InvokePhase

    private bool InvokePhase( EventExecutionDirection direction )
    {
        List<DomNode> handlers;

        // targetNodes starts at the target, so bubbling uses it as it is. Capture walks a reversed
        // copy, which leaves the stored order intact for the bubble pass that follows. For
        // example, with T, P and R collected in that order, capture visits R, P, T and bubble
        // visits T, P, R.
        if( direction != EventExecutionDirection.CaptureOnly )
            handlers = targetNodes;
        else
        {
            handlers = new List<DomNode>( targetNodes );
            handlers.Reverse();
        }

        foreach( DomNode hdl in handlers )
        {
            ICollection<EventListener> listeners = hdl.ᜀ( eventContext, direction );

            // A node with no listeners for this direction is skipped and is never passed to the
            // context.
            if( listeners.Count > 0 )
            {
                eventContext.ᜁ( (spr័)hdl );

                foreach( EventListener currentListener in listeners )
                {
                    if( InvokeListener( currentListener ) == false )
                        return false;
                }
            }
        }

        return true;
    }

    #endregion

    /// <summary>
    /// The flag is read after the listener runs and is never reset. A listener calling
    /// StopPropagation therefore also skips the remaining listeners on its own node and every later
    /// pass.
    /// </summary>
    public bool InvokeListener( EventListener listener )
    {
        listener.ᜀ( eventContext );

        return !propagationStopped;
    }

    #region CollectTargets

    private void CollectTargets()
    {
        // The start node gets the same ᜁ check as every later node in the chain, so it can be left
        // out of the list.
        AddTarget( targetNode );

        DomNode parent = targetNode.ᜠ();

        while( parent != null )
        {
            AddTarget( parent );
            parent = parent.ᜠ();
        }
    }

    private void AddTarget( DomNode node )
    {
        if( node.ᜁ( eventContext ) )
            targetNodes.Add( node );
    }

    #endregion

    #endregion

    #region Public Properties

    public bool IsPropagationStopped
    {
        get
        {
            return propagationStopped;
        }
    }

    public bool IsImmediatePropagationStopped
    {
        get
        {
            return immediatePropagationStopped;
        }
    }

    #endregion

    #region Private Fields

    private readonly List<DomNode> targetNodes;

    private readonly DomNode targetNode = null;
    private readonly EventContext eventContext = null;

    private readonly EventExecutionDirection executionDirection = EventExecutionDirection.Both;

    private bool propagationStopped = false;
    private bool immediatePropagationStopped = false;

    #endregion

}

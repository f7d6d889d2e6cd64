using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// Walks the nodes starting at a root node and returns those that pass the filter.
/// </summary>
internal class NodeCursor2 : ICursor
{
   private DomNode root;
   private int showFlags;
   private INodeFilter filter;
   private bool flagged;
   private DomNode current;
   private bool closed;

   public NodeCursor2(DomNode root, int showFlags, INodeFilter filter, bool flagged)
   {
      int messageKey = 7;
      if (root == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", messageKey));
      }

      this.root = root;
      this.showFlags = showFlags;
      this.filter = filter;
      this.flagged = flagged;
   }

   /// <summary>
   /// Gets the root node.
   /// </summary>
   public DomNode Node
   {
      get
      {
         return root;
      }
   }

   /// <summary>
   /// Gets the root node.
   /// </summary>
   /// <value>The root node.</value>
   DomNode ICursor.ᜀ()
   {
      return this.Node;
   }

   /// <summary>
   /// Gets the flags of the node types to show.
   /// </summary>
   public int Index
   {
      get
      {
         return showFlags;
      }
   }

   /// <summary>
   /// Gets the node filter.
   /// </summary>
   public INodeFilter Owner
   {
      get
      {
         return filter;
      }
   }

   /// <summary>
   /// Gets the node filter.
   /// </summary>
   /// <value>The node filter.</value>
   INodeFilter ICursor.ᜂ()
   {
      return this.Owner;
   }

   /// <summary>
   /// Gets the flag given at construction.
   /// </summary>
   public bool IsFlagged
   {
      get
      {
         return flagged;
      }
   }

   /// <summary>
   /// Gets the flag given at construction.
   /// </summary>
   bool ICursor.ᜃ()
   {
      return this.IsFlagged;
   }

   /// <summary>
   /// Moves the cursor to the next node that passes the filter.
   /// </summary>
   /// <returns>Moved on node or null if the end is reached</returns>
   public DomNode Next()
   {
      CheckDisposed();

      DomNode node = current != null ? current.ᜥ() : root;
      while (node != null)
      {
         if (NodeFilterFlags.Accepts(node, showFlags))
         {
            if (filter == null)
            {
               current = node;
               return node;
            }

            short result = filter.ᜀ(node);
            if (result == 1)
            {
               current = node;
               return node;
            }
         }

         node = node.ᜥ();
      }

      return node;
   }

   /// <summary>
   /// Gets the next node.
   /// </summary>
   /// <value>The next node.</value>
   DomNode ICursor.ᜄ()
   {
      return this.Next();
   }

   /// <summary>
   /// Moves the cursor to the previous node that passes the filter.
   /// </summary>
   /// <returns>Moved on node or null if the end is reached</returns>
   public DomNode Previous()
   {
      CheckDisposed();

      DomNode node = current != null ? current.ᜟ() : root;
      while (node != null)
      {
         if (NodeFilterFlags.Accepts(node, showFlags))
         {
            if (filter == null)
            {
               current = node;
               return node;
            }

            short result = filter.ᜀ(node);
            if (result == 1)
            {
               current = node;
               return node;
            }
         }

         node = node.ᜟ();
      }

      return node;
   }

   /// <summary>
   /// Gets the previous node.
   /// </summary>
   /// <value>The previous node.</value>
   DomNode ICursor.ᜅ()
   {
      return this.Previous();
   }

   /// <summary>
   /// Closes this instance.
   /// </summary>
   public void Close()
   {
      closed = true;
      current = null;
   }

   /// <summary>
   /// Checks the disposed state.
   /// </summary>
   private void CheckDisposed()
   {
      if (closed)
      {
         ExceptionThrower.ᜀ(ExceptionCode.ObjectDisposed);
      }
   }

   /// <summary>
   /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged
   /// resources.
   /// </summary>
   /// <remarks>
   /// <para>
   /// This method has no effect when called multiple times.
   /// </para>
   /// </remarks>
   void System.IDisposable.Dispose()
   {
      Close();
   }
}

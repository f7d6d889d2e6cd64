using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Net;

   internal class RedBlackTree : System.Collections.IEnumerable
   {

	   // Header sentinel of this tree. Its parent is the root, its left
	   // is the leftmost node and its right is the rightmost node.
	   private IRecordReader header;

	   // Number of items in the tree
	   private int count;

	   // Compares the keys
	   private IComparer comparer = Comparer<object>.Default;


	   public IRecordReader Header
	   {
		   get
		   {
			   return header;
		   }
	   }

	   // Retrieves the number of items in the tree
	   public int Count
	   {
		   get
		   {
			   return count;
		   }
	   }

	   public RedBlackTree()
	   {
		   Initialize();
	   }

	   public RedBlackTree(IComparer A_0)
	   {
		   if (A_0 == null)
		   {
			   throw new ArgumentNullException("Clipboard data error!");
		   }

		   Initialize();
		   comparer = A_0;
	   }

	   // Resets the tree, removing all items
	   protected void Initialize()
	   {
		   // Create the header sentinel and set it to point to itself
		   header = new IRecordReader(null, null, null, null, null, NodeColor.Black);
		   header.hjn(true);
		   header.hjp(header);
		   header.hjn(header);
		   header.hjr(header);
		   count = 0;
	   }

	   // Clears the tree of all items
	   public void Clear()
	   {
		   // free all allocated nodes
		   ClearNodes(header.hjq());

		   header.hjp(header);
		   header.hjn(header);
		   header.hjr(header);
		   count = 0;
	   }

	   // Adds a new item to the tree
	   public void Add(object A_0, object A_1)
	   {
		   // Find 'spot' for our item, via binary search of the tree.
		   // Note that we keep bool isLeftNode which answers the
		   // question: is the current node the left node of its parent?
		   IRecordReader curNode = header.hjq();     // begin our search at tree root
		   IRecordReader y = header;
		   bool isLeftNode = true;  // determines whether child node is a left or right child
		   while (!curNode.hjr())
		   {
			   y = curNode;
			   isLeftNode = (comparer.Compare(A_0, curNode.hjt()) < 0);
			   curNode = (isLeftNode ? curNode.hjn() : curNode.hjo());
		   }

		   InsertNode(isLeftNode, y, A_0, A_1);
	   }

	   // Tests for the presence of a key in the tree.
	   public bool Contains(object A_0)
	   {
		   IRecordReader X = FindLowerBound(A_0);
		   if (X != header)
		   {
		   return comparer.Compare(X.hjt(), A_0) == 0;
		   }
		   return false;
	   }

	   // Removes a particular item from the tree.
	   public void Remove(object A_0)
	   {
		   IRecordReader X = FindLowerBound(A_0);
		   IRecordReader x;
		   IRecordReader xParent;
		   IRecordReader w;

		   if (X.hjr() || comparer.Compare(X.hjt(), A_0) != 0)
		   {
			   return;
		   }

		   // y: the node to splice out. y has at most one non-sentinel child.
		   // x: the child of y that takes its place.
		   IRecordReader y = X;
		   if (y.hjn().hjr())
		   {
			   x = y.hjo();
		   }
		   else if (y.hjo().hjr())
		   {
			   x = y.hjn();
		   }
		   else
		   {
			   y = Successor(X);
			   x = y.hjo();
		   }

		   if (y != X)
		   {
			   // Replace X by its successor y
			   X.hjn().hjr(y);
			   y.hjn(X.hjn());
			   if (y != X.hjo())
			   {
				   xParent = y.hjq();
				   if (!x.hjr())
				   {
					   x.hjr(xParent);
				   }
				   xParent.hjn(x);
				   y.hjp(X.hjo());
				   X.hjo().hjr(y);
			   }
			   else
			   {
				   xParent = y;
			   }

			   if (header.hjq() == X)
			   {
				   header.hjr(y);
			   }
			   else if (X.hjq().hjn() == X)
			   {
				   X.hjq().hjn(y);
			   }
			   else
			   {
				   X.hjq().hjp(y);
			   }

			   y.hjr(X.hjq());
			   NodeColor nc_tmp = X.hjs();
			   X.hjn(y.hjs());
			   y.hjn(nc_tmp);
		   }
		   else
		   {
			   xParent = X.hjq();
			   if (!x.hjr())
			   {
				   x.hjr(xParent);
			   }

			   if (header.hjq() == X)
			   {
				   header.hjr(x);
			   }
			   else if (xParent.hjn() == X)
			   {
				   xParent.hjn(x);
			   }
			   else
			   {
				   xParent.hjp(x);
			   }

			   // Keep the header's leftmost and rightmost pointers up to date
			   if (header.hjn() == X)
			   {
				   header.hjn(x.hjr() ? xParent : Minimum(x));
			   }

			   if (header.hjo() == X)
			   {
				   header.hjp(x.hjr() ? xParent : Maximum(x));
			   }
		   }

		   // Rebalance if a black node was removed
		   if (X.hjs() == NodeColor.Black)
		   {
			   while (x != header.hjq() && x.hjs() == NodeColor.Black)
			   {
				   if (x == xParent.hjn())
				   {
					   w = xParent.hjo();
					   if (w.hjs() == NodeColor.Red)
					   {
						   w.hjn(NodeColor.Black);
						   xParent.hjn(NodeColor.Red);
						   RotateLeft(xParent);
						   w = xParent.hjo();
					   }

					   if (w.hjr())
					   {
						   x = xParent;
						   xParent = x.hjq();
					   }
					   else if (w.hjn().hjs() == NodeColor.Black && w.hjo().hjs() == NodeColor.Black)
					   {
						   w.hjn(NodeColor.Red);
						   x = xParent;
						   xParent = x.hjq();
					   }
					   else
					   {
						   if (w.hjo().hjs() == NodeColor.Black)
						   {
							   w.hjn().hjn(NodeColor.Black);
							   w.hjn(NodeColor.Red);
							   RotateRight(w);
							   w = xParent.hjo();
						   }

						   w.hjn(xParent.hjs());
						   xParent.hjn(NodeColor.Black);
						   w.hjo().hjn(NodeColor.Black);
						   RotateLeft(xParent);
						   break;
					   }
				   }
				   else // (xParent.right == x)
				   {
					   w = xParent.hjn();
					   if (w.hjs() == NodeColor.Red)
					   {
						   w.hjn(NodeColor.Black);
						   xParent.hjn(NodeColor.Red);
						   RotateRight(xParent);
						   w = xParent.hjn();
					   }

					   if (w.hjr())
					   {
						   x = xParent;
						   xParent = x.hjq();
					   }
					   else if (w.hjo().hjs() == NodeColor.Black && w.hjn().hjs() == NodeColor.Black)
					   {
						   w.hjn(NodeColor.Red);
						   x = xParent;
						   xParent = x.hjq();
					   }
					   else
					   {
						   if (w.hjn().hjs() == NodeColor.Black)
						   {
							   w.hjo().hjn(NodeColor.Black);
							   w.hjn(NodeColor.Red);
							   RotateLeft(w);
							   w = xParent.hjn();
						   }

						   w.hjn(xParent.hjs());
						   xParent.hjn(NodeColor.Black);
						   w.hjn().hjn(NodeColor.Black);
						   RotateRight(xParent);
						   break;
					   }
				   }
			   }
			   x.hjn(NodeColor.Black);
		   }

		   // Lastly decrement the size of the tree
		   if (count > 0)
		   {
			   --count;
		   }
	   }

	   // Gets or sets the value associated with the given key.
	   public object this[object A_0]
	   {
		   get
		   {
			   IRecordReader X = FindLowerBound(A_0);
			   if (comparer.Compare(X.hjt(), A_0) == 0)
			   {
			   return X.hju();
			   }
			   else
			   {
			   return null;
			   }
		   }
		   set
		   {
			   IRecordReader X = FindLowerBound(A_0);

			   if (X.hjr() || (comparer.Compare(X.hjt(), A_0) != 0))
			   {
						this.Add(A_0, value);
			   }
			   else
			   {
						// Only set the value.
						X.hjn(value);
			   }
		   }
	   }

	   // Returns the leftmost node of the tree.
	   private IRecordReader LeftmostNode()
	   {
		   return header.hjn();
	   }

	   public static IRecordReader Minimum(IRecordReader A_0)
	   {
		   while (!A_0.hjn().hjr())
		   {
			   A_0 = A_0.hjn();
		   }
		   return A_0;
	   }

	   public static IRecordReader Maximum(IRecordReader A_0)
	   {
			while (!A_0.hjo().hjr())
			{
				A_0 = A_0.hjo();
			}
			return A_0;
	   }

	   public static IRecordReader Successor(IRecordReader A_0)
	   {
			if (A_0 == null)
			{
				throw new ArgumentNullException("");
			}

			if (A_0.hjr())
			{
				return A_0;
			}

			// If current node's right is not nil, take the leftmost node of the right subtree
			if (!A_0.hjo().hjr())
			{
				return Minimum(A_0.hjo());
			}

			// Otherwise we go up while we come from the right
			IRecordReader parent = A_0.hjq();
			while (!parent.hjr() && A_0 == parent.hjo())
			{
				A_0 = parent;
				parent = A_0.hjq();
			}
			return parent;
	   }

	   public static IRecordReader Predecessor(IRecordReader A_0)
	   {
			if (A_0 == null)
			{
				throw new ArgumentNullException("");
			}

			// The predecessor of the header is the rightmost node
			if (A_0.hjr())
			{
				return A_0.hjo();
			}

			// If current node's left is not nil, take the rightmost node of the left subtree
			if (!A_0.hjn().hjr())
			{
				return Maximum(A_0.hjn());
			}

			// Otherwise we go up while we come from the left
			IRecordReader parent = A_0.hjq();
			while (!parent.hjr() && A_0 == parent.hjn())
			{
				A_0 = parent;
				parent = A_0.hjq();
			}
			return parent.hjr() ? A_0 : parent;
	   }

	   // Returns the first node whose key is not less than the given key,
	   // or the header if there is none.
	   protected IRecordReader FindLowerBound(object A_0)
	   {
		   IRecordReader X = header.hjq();
		   IRecordReader val = header;
		   while (!X.hjr())
		   {
			   if (comparer.Compare(X.hjt(), A_0) >= 0)
			   {
					val = X;
					X = X.hjn();
			   }
			   else
			   {
					X = X.hjo();
			   }
		   }

		   return val;
	   }

	   // Returns the first node whose key is greater than the given key,
	   // or the header if there is none.
	   protected IRecordReader FindUpperBound(object A_0)
	   {
		   IRecordReader X = header.hjq();
		   IRecordReader val = header;
		   while (!X.hjr())
		   {
			   if (comparer.Compare(A_0, X.hjt()) >= 0)
			   {
					X = X.hjo();
			   }
			   else
			   {
					val = X;
					X = X.hjn();
			   }
		   }
		   return val;
	   }

	   // Left rotation about a node
	   protected void RotateLeft(IRecordReader A_0)
	   {
		   IRecordReader X = A_0.hjo();

		   A_0.hjp(X.hjn());
		   if (!X.hjn().hjr())
		   {
			   X.hjn().hjr(A_0);
		   }

		   X.hjr(A_0.hjq());
		   if (A_0 == header.hjq())
		   {
			   header.hjr(X);
		   }
		   else
		   {
			   if (A_0 == A_0.hjq().hjn())
			   {
				   A_0.hjq().hjn(X);
			   }
			   else
			   {
				   A_0.hjq().hjp(X);
			   }
		   }

		   X.hjn(A_0);
		   A_0.hjr(X);
	   }

	   // Right rotation about a node
	   protected void RotateRight(IRecordReader A_0)
	   {
		   IRecordReader X = A_0.hjn();

		   A_0.hjn(X.hjo());
		   if (!X.hjo().hjr())
		   {
			   X.hjo().hjr(A_0);
		   }

		   X.hjr(A_0.hjq());
		   if (A_0 == header.hjq())
		   {
			   header.hjr(X);
		   }
		   else
		   {
			   if (A_0 == A_0.hjq().hjo())
			   {
				   A_0.hjq().hjp(X);
			   }
			   else
			   {
				   A_0.hjq().hjn(X);
			   }
		   }

		   X.hjp(A_0);
		   A_0.hjr(X);
	   }

	   protected void ClearNodes(IRecordReader A_0)
	   {
		   // Recurse on the right side of the tree and
		   // continue with the left side in the loop.
		   while (!A_0.hjr())
		   {
			   // delete right tree
			   ClearNodes(A_0.hjo());

			   A_0 = A_0.hjn();
		   }
	   }

	   // insert a node into the tree with the given values and then rebalance
	   protected void InsertNode(bool A_0, IRecordReader A_1, Object A_2, Object A_3)
	   {
		   var g = new IRecordReader(header, A_1, header, A_2, A_3);
		   count++;

		   if (A_1 == header)
		   {
					// The new node is the only node of the tree
					header.hjp(g);
					header.hjn(g);
					header.hjr(g);
		   }
		   else if (A_0)
		   {
					A_1.hjn(g);
					if (A_1 == header.hjn())
					{
						header.hjn(g);
					}
		   }
		   else
		   {
					A_1.hjp(g);
					if (A_1 == header.hjo())
					{
						header.hjp(g);
					}
		   }

		   // recolor and rebalance
		   IRecordReader x = g;
		   IRecordReader uncle;
		   while (x.hjq().hjs() == NodeColor.Red)
		   {
			   if (x.hjq() == x.hjq().hjq().hjn())
			   {
				   uncle = x.hjq().hjq().hjo();
				   if (uncle.hjs() == NodeColor.Red)
				   {
					   x.hjq().hjn(NodeColor.Black);
					   uncle.hjn(NodeColor.Black);
					   x.hjq().hjq().hjn(NodeColor.Red);
					   x = x.hjq().hjq();
				   }
				   else
				   {
					   if (x == x.hjq().hjo())
					   {
						   x = x.hjq();
						   RotateLeft(x);
					   }

					   x.hjq().hjn(NodeColor.Black);
					   x.hjq().hjq().hjn(NodeColor.Red);
					   RotateRight(x.hjq().hjq());
				   }
			   }
			   else
			   {
				   uncle = x.hjq().hjq().hjn();
				   if (uncle.hjs() == NodeColor.Red)
				   {
					   x.hjq().hjn(NodeColor.Black);
					   uncle.hjn(NodeColor.Black);
					   x.hjq().hjq().hjn(NodeColor.Red);
					   x = x.hjq().hjq();
				   }
				   else
				   {
					   if (x == x.hjq().hjn())
					   {
						   x = x.hjq();
						   RotateRight(x);
					   }

					   x.hjq().hjn(NodeColor.Black);
					   x.hjq().hjq().hjn(NodeColor.Red);
					   RotateLeft(x.hjq().hjq());
				   }
			   }
		   }

		   header.hjq().hjn(NodeColor.Black);
	   }

	   public IEnumerator GetEnumerator()
	   {
		   return new RedBlackTreeEnumerator(header.hjn());
	   }

	   internal delegate void NodeVisitor(IRecordReader A_0);

	   internal void Visit(NodeVisitor A_0)
	   {
		   VisitNode(header, A_0);
	   }

	   private void VisitNode(IRecordReader A_0, NodeVisitor A_1)
	   {
		   if (A_0 == null)
		   {
				return;
		   }

		   if (A_0.hjr() && A_0.hjn().hjr() && A_0.hjo().hjr())
		   {
				return;
		   }

		   if (!A_0.hjr())
		   {
				A_1(A_0);
		   }

		   VisitNode(A_0.hjn(), A_1);
		   VisitNode(A_0.hjo(), A_1);
	   }

   }

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// A collection of paths whose exterior behavior is that of a single path; queries on a
/// point position are passed on to the shape that holds the point.
/// </summary>
internal class CompositePath : PageLayoutBase {
	// total number of points over all shapes
	internal int totalCount;
	// collection of shapes and their position
	// in this list is absolute
	internal PageLayoutBase[] children;
	internal int[] childCounts;
	internal int[] childOffsets;
	public CompositePath(IList A_0) {
		int a = A_0.Count;
		children = new PageLayoutBase[a];
		childCounts = new int[a];
		childOffsets = new int[a];
		IEnumerator b = A_0.GetEnumerator();
		int c = 0;
		while(b.MoveNext()) {
			// Offsets are running totals of earlier counts, so child counts 3 and 4 give offsets 0
			// and 3 and a total of 7.
			childOffsets[c] = totalCount;
			PageLayoutBase d = (PageLayoutBase) b.Current;
			children[c] = d;
			childCounts[c] = d.Count;
			totalCount += childCounts[c];
			c++;
		}
		// This lets the last child's range include the end position, so with counts 3 and 4 it
		// covers 3 through 7.
		if(c > 0) {
			// setting last to be end of last shape:
			childCounts[c-1]++;
		}
	}
	public virtual int Count {
		get {
			return totalCount;
		}
	}
	public virtual int GetRowCount(int A_0) {
		int a = FindChildIndex(A_0);
		if( a >= 0) {
			return children[a].GetRowCount(A_0 - childOffsets[a]);
		}
		return -1;
	}
	public virtual GraphicsPath GetSubPath(int A_0) {
		int a = FindChildIndex(A_0);
		if(a >= 0) {
			return children[a].GetSubPath(A_0 - childOffsets[a]);
		}
		// An unknown position yields an empty path rather than null.
		return new GraphicsPath();
	}
	public virtual GraphicsPath GetPath2(int A_0) {
		int a = FindChildIndex( A_0);
		if(a >= 0) {
			return children[a].GetPath2(A_0 - childOffsets[a]);
		}
		else {
			return new GraphicsPath();
		}
	}
	public virtual RectangleF GetBounds2(int A_0) {
		return GetPath2(A_0).GetBounds();
	}
	public virtual PointF GetOrigin(int A_0) {
		int a = FindChildIndex(A_0);
		if(a>=0) {
			return children[a].GetOrigin(A_0 - childOffsets[a]);
		}
		return new PointF();
	}
	public virtual Matrix GetTransform(int A_0) {
		int a = FindChildIndex(A_0);
		if(a >= 0) {
			return children[a].GetTransform(A_0 - childOffsets[a]);
		}
		return new Matrix();
	}
	public virtual GraphicsPath GetPath(int A_0) {
		int a = FindChildIndex(A_0);
		if(a >= 0) {
			return children[a].GetPath(A_0 - childOffsets[a]);
		}
		return new GraphicsPath();
	}
	public virtual void SetPoint(int A_0, PointF A_1) {
		int b = FindChildIndex(A_0);
		if(b >= 0) {
			children[b].SetPoint(A_0 - childOffsets[b], A_1);
		}
	}
	public virtual void SetTransform(int A_0, Matrix A_1) {
		int b = FindChildIndex(A_0);
		if(b >= 0) {
			children[b].SetTransform(A_0 - childOffsets[b], A_1);
		}
	}
	public virtual void SetFlag(int A_0, bool A_1) {
		int b = FindChildIndex(A_0);
		if(b >= 0) {
			children[b].SetFlag(A_0 - childOffsets[b], A_1);
		}
	}
	public virtual bool GetFlag(int A_0) {
		int a = FindChildIndex(A_0);
		if(a >= 0) {
			return children[a].GetFlag(A_0 - childOffsets[a]);
		}
		return false;
	}
	public virtual int[] GetTypes(int A_0, int A_1, int[] A_2) {
		int[] a = null;
		// if user is supplying an output array, set a to it.
		// Otherwise, create a new array for them
		if(A_2 != null) {
			a = A_2;
		}
		else {
			a = new int[A_1];
		}
		int[] b = null;
		// shape we're querying:
		int c = FindChildIndex(A_0);
		// since we're starting at zero, and adding each time round, no need to subtract 
		// from offset each time...
		int d = 0;
		if(c >= 0) {
			// get rid of earlier shapes offset:
			d = A_0 - childOffsets[c];
		}
		int e = 0;
		int f;
		if(c < 0) {
			return a;
		}
		while(A_1 != 0){
			// Clip the chunk to what remains in the current child. Any rest comes from the next
			// child, starting at its local position 0.
			if(d + A_1 > childCounts[c]) {
				f = childCounts[c] - d;
			}
			else{
				f = A_1;
			}
			PageLayoutBase g = children[c];
			// The first chunk goes straight into the output at index 0. Later chunks need a
			// scratch buffer because the child writes from index 0.
			if(e == 0) {
				g.GetTypes(d, f, a);
			}
			else {
				if(b == null || b.Length < f) {
					b = new int[f];
				}
				g.GetTypes(d, f, b);
				Array.Copy(b, 0, a, e, f);
			}
			d = 0;
			c++;
			A_1 -= f;
			e += f;
		}
		return a;
	}
	public virtual float[] GetPoints(int A_0, int A_1, float[] A_2) {
		// The args are now:
		// internal position, amount, * FLOAT * pts
		float[] a = null;
		// if user is supplying an output array, set a to it.
		// Otherwise, create a new array for them
		if(A_2 != null) {
			a = A_2;
		}
		else {
			a = new float[A_1 * 2];
		}
		float[] b = null;
		// shape we're querying:
		int c = FindChildIndex(A_0);
		// since we're starting at zero, and adding each time round, no need to subtract 
		// from offset each time...
		int d = 0;
		if(c >= 0) {
			// get rid of earlier shapes offset:
			d = A_0 - childOffsets[c];
		}
		int e = 0;
		int f;
		if(c < 0) {
			return a;
		}
		// With counts 3 and 4, reading 3 points from position 2 takes 1 point from child 0, then 2
		// points from child 1, copied at float index 2.
		while(A_1 != 0) {
			if(d + A_1 > childCounts[c]) {
				f = childCounts[c] - d;
			}
			else {
				f = A_1;
			}
			PageLayoutBase g = children[c];
			if(e == 0) {
				g.GetPoints(d, f, a);
			}
			else {
				// there are 2 pts per point, so size must increase...
				if(b == null || b.Length < f*2) {
					b = new float[f*2];
				}
				g.GetPoints(d, f, b);
				Array.Copy(b, 0, a, e, f*2);
			}
			d = 0;
			c++;
			A_1 -= f;
			// Each point is two floats, so the output index advances by twice the point count.
			e += f*2;
		}
		return a;
	}
	public virtual RectangleF Bounds {
		get {
			RectangleF a = new RectangleF();
			RectangleF b;
			for(int i = 0; i < children.Length; i++) {
				b = children[i].Bounds;
				// An empty accumulator is replaced rather than unioned, so the default rectangle
				// at the origin never stretches the result.
				if((!a.IsEmpty)) {
					a = RectangleF.Union(a, b);
				}
				else{
					a = b;
				}
			}
			return a;
		}
	}
	public virtual GraphicsPath Outline {
		get {
			GraphicsPath a = new GraphicsPath();
			GraphicsPath b;
			for(int i  = 0; i < children.Length; i++) {
				b = children[i].Outline;
				// Passing false keeps each child's figures separate instead of joining them to the
				// previous figure.
				a.AddPath(b, false);
			}
			return a;
		}
	}
	public virtual GraphicsPath GetOffsetOutline(float A_0, float A_1) {
		// Outline builds a new path on every call, so translating it leaves the children's
		// outlines unchanged.
		GraphicsPath a = Outline;
		Matrix b = new Matrix();
		b.Translate(A_0, A_1);
		a.Transform(b);
		b.Dispose();
		return a;
	}
	public virtual RectangleF MeasureBounds(
			TextCursor A_0) {
		RectangleF a = new RectangleF();
		A_0.LineNumber();
		for(int i = 0; i < children.Length; i++){
			// get the next shape
			PageLayoutBase c = children[i];
			// get it's length
			int d = c.Count + 1;
			// get its bounding box
			RectangleF e = children[i].MeasureBounds(new TextCursor());
			if(a.Height > 0 || a.Width > 0){
				// union the bounding box with the shape bounding box
				a = RectangleF.Union(a, e);
			}
			else{
				a = e;
			}
		}
		return a;
	}
	public virtual RectangleF FullBounds {
		get {
			RectangleF a = new RectangleF();
			RectangleF b;
			for(int i = 0; i < children.Length; i++) {
				b = children[i].FullBounds;
				if(!a.IsEmpty) {
					a = RectangleF.Union(a, b);
				}
				else {
					a = b;
				}
			}
			return a;
		}
	}
	public virtual CoordinateTransform Transform {
		get {
			return null;
		}
	}
	internal virtual int FindChildIndex(int A_0) {
		// Description:
		// This function finds which shape has the queried point
		// It assumes that the shapes don't overlap.

		// Input: point position
		// Output: shape index
		// -1 if not found
		if(A_0 > totalCount) {
			return -1;
		}
		// Position totalCount is the end of the last shape, so it maps to the last child. With no
		// children this returns -1.
		if(A_0 == totalCount) {
			return children.Length - 1;
		}
		int a = 0;
		while(a < childCounts.Length) {
			// Offsets rise with the index, so the first child whose local position is below its
			// count holds the point.
			if(A_0 - childOffsets[a] < childCounts[a]) {
				return a;
			}
			a++;
		}
		return -1;
	}
}

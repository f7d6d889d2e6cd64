using System.Collections;
using System;
using System.Collections.Generic;
using System.Drawing;

	/// <summary>
	/// Represents PDF array primitive object.
	/// </summary>
    internal class PdfArray : IEnabledCheck, IEnumerable, IItemCollection
    {
        public const string OpenBracket = "[";
        public const string CloseBracket = "]";

		private List<IEnabledCheck> elements;
		private bool changed;
		private LanvoDex.IO.PrimitiveStatus status;
		private bool saveAsIndirect;
		private int manuelReferenceNumber;

		/// <summary>
		/// Gets the array element at the specified index.
		/// </summary>
		/// <param name="index">Value that indicates index of array element.</param>
		/// <returns>Value that indicates the element at specified index.</returns>
		internal IEnabledCheck GetItemAt(int index)
		{
                if (index < 0 || index >= this.ItemCount())
					throw new ArgumentOutOfRangeException(LanvoDex.Widget.PdfPageCollection.axrb[12],LanvoDex.Widget.PdfPageCollection.axrb[12]);
                return this.elements[index];
		}

		/// <summary>
		/// Gets the number of items in the PdfArray.
		/// </summary>
		/// <returns>Value that indicates the number of items in the PdfArray.</returns>
		internal int ItemCount()
		{
				return this.elements.Count;
		}

        /// <summary>
        /// Gets the items of <see cref="PdfArray"/>.
        /// </summary>
        internal List<IEnabledCheck> GetItems()
        {
                return elements;
        }

		/// <summary>
		/// Status of pdf primitive.
		/// </summary>
        public LanvoDex.IO.PrimitiveStatus PrimitiveStatus
		{
			get
			{
				return this.status;
			}
			set
			{
				this.status = value;
			}
		}

		/// <summary>
		/// Gets the flag value.
		/// </summary>
        public bool IsEnabled()
		{
				return this.saveAsIndirect;
		}

		/// <summary>
		/// Sets the flag value.
		/// </summary>
		/// <param name="value">The new flag value.</param>
        public void SetFlag(bool value)
		{
				this.saveAsIndirect = value;
		}

		/// <summary>
		/// Gets the stored number.
		/// </summary>
        public int ManuelReferenceNumber
		{
			get
			{
				return this.manuelReferenceNumber;
			}
		}

		/// <summary>
		/// Sets the stored number.
		/// </summary>
		/// <param name="level">The number to store.</param>
        public void SetLevel(int level)
		{
				this.manuelReferenceNumber = level;
		}

		///<summary>
		/// Create an empty Pdf Array
		///</summary>
        internal PdfArray()
        {
			this.elements = new System.Collections.Generic.List<IEnabledCheck>();
		}

		/// <summary>
		/// Init iws array from another PdfArray
		/// </summary>
        /// <param name="array">Value that indicates the PdfArray item.</param>
        internal PdfArray(PdfArray array)
		{
            this.elements = new System.Collections.Generic.List<IEnabledCheck>(array.elements);
		}

		/// <summary>
		/// Create PdfArray from an array of integers.
		/// </summary> 
		/// <param name="intArr">Array of integers.</param>
		internal PdfArray(int[] intArr) : this()
		{
			foreach(int i in intArr)
				this.Add(new PdfNumber(i));
		}

		/// <summary>
		/// Create PdfArray from an array of floats.
		/// </summary>
		/// <param name="floatArr">Array of floats.</param>
		internal PdfArray(float[] floatArr) : this()
		{
			foreach (float f in floatArr)
			{
                this.Add(new PdfNumber(f));
			}
		}

        /// <summary>
        /// Create PdfArray from an array of doubles.
        /// </summary>
        /// <param name="doubleArr">Array of doubles.</param>
        internal PdfArray(double[] doubleArr)
            : this()
        {
            foreach (double d in doubleArr)
            {
                this.Add(new PdfNumber(d));
            }
        }

		/// <summary>
		/// Create PdfArray from the RectangleF.
		/// </summary>
		/// <param name="rect">The RectangleF.</param>
		/// <returns>The created <see cref="PdfArray"/>.</returns>
		public static PdfArray FromRectangleF(System.Drawing.RectangleF rect)
		{
			float[] floatArr = {rect.Left,rect.Top,rect.Right,rect.Bottom};

			PdfArray array = new PdfArray(floatArr);
			return array;
		}

		/// <summary>
		/// Create PdfArray from the Rectangle.
		/// </summary>
		/// <param name="rect">The Rectangle.</param>
		/// <returns>The created <see cref="PdfArray"/>.</returns>
        public static PdfArray FromRectangle(Rectangle rect)
		{
			int[] intArr = {rect.Left,rect.Top,rect.Right,rect.Bottom};

			PdfArray array = new PdfArray(intArr);
			return array;
		}

		/// <summary>
		/// Add an object to the current Pdf Array.
		/// </summary>
		/// <param name="element">Pdf element</param>
		/// <exception cref="System.ArgumentNullException">If either the element is null.</exception>
        internal void Add(IEnabledCheck element)
		{

			if(element == null)
				throw new ArgumentNullException(LanvoDex.Widget.PdfPageCollection.axrb[15]);

            this.elements.Add(element);
			this.MarkDirty();
		}

		/// <summary>
		/// Add an array of object to the current Pdf Array.
		/// </summary>
		/// <param name="elements">Pdf element array</param>
		/// <exception cref="System.ArgumentNullException">If either the element is null.</exception>
        internal void Add(params IEnabledCheck[] elements)
		{

			if (elements.Length <= 0)
				return;
			foreach(IEnabledCheck element in elements)
			{
				if(element == null)
					throw new ArgumentNullException(LanvoDex.Widget.PdfPageCollection.axrb[8]);
                this.elements.Add(element);
			}
			this.MarkDirty();
		}

		/// <summary>
		/// Determine if element exist in the Pdf Array.
		/// </summary>
		/// <param name="element">Element to search a match for.</param>
		/// <returns>True if the specified element is contained in PdfArray otherwise false.</returns>
        internal bool Contains(IEnabledCheck element)
		{
            return this.elements.Contains(element);
		}

		/// <summary>
		/// Insert an item to the current Pdf Array at given index.
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="element">Pdf element</param>
        internal void InsertAt(int index, IEnabledCheck element)
		{
            this.elements.Insert(index, element);
			this.MarkDirty();
		}

		/// <summary>
		/// Determines the index of a specific element in the Pdf Array.
		/// </summary>
		/// <param name="element">The element to locate in the PdfArray.</param>
		/// <returns>The index of element if found in the Pdf Array; otherwise, -1.</returns>
        internal int IndexOf(IEnabledCheck element)
		{
            return this.elements.IndexOf(element);
		}

		/// <summary>
		/// Removes specifided element form the Pdf Array.
		/// </summary>
		/// <param name="element">Element to be removed.</param>
		/// <exception cref="System.ArgumentNullException">If either element is null.</exception>
        internal void Remove(IEnabledCheck element)
		{
			if(element == null)
				throw new ArgumentNullException(LanvoDex.Widget.PdfPageCollection.axrb[7]);
            this.elements.Remove(element);
			this.MarkDirty();
		}

		/// <summary>
		/// Reorders the items of the PdfArray by the given indexes and removes the items not referenced.
		/// </summary>
		/// <param name="indexes">Indexes of the items to keep, in their new order.</param>
        internal void SetFromIndices(int[] indexes)
        {
            int numOfObject = indexes.Length;
            PdfReference[] objects = new PdfReference[this.ItemCount()];
            int[] recordedIndexes = new int[this.ItemCount()];

            for (int i = 0; i < this.ItemCount(); i++)
            {
                objects[i] = this.elements[i] as PdfReference;
            }

            int copyCount;
            if (numOfObject > this.ItemCount())
            {
                copyCount = this.ItemCount();
            }
            else if (LanvoDex.Widget.PdfPageCollection.axrz == 0)
            {
                copyCount = numOfObject;
            }
            else
            {
                copyCount = LanvoDex.Widget.PdfPageCollection.axrz;
            }

            for (int i = 0; i < copyCount; i++)
            {
                this.elements[i] = (IEnabledCheck)objects[indexes[i]];
                recordedIndexes[indexes[i]] = 1;
            }

            if (this.ItemCount() != numOfObject)
            {
                int limit = LanvoDex.Widget.PdfPageCollection.axsf != 1
                    ? LanvoDex.Widget.PdfPageCollection.axsb
                    : LanvoDex.Widget.PdfPageCollection.axsd;

                for (int j = 0; j < limit; j++)
                {
                    if (recordedIndexes[j] == 0)
                    {
                        if (LanvoDex.Widget.PdfPageCollection.axrz == 0)
                        {
                            this.RemoveAt(numOfObject);
                        }
                        else
                        {
                            this.RemoveAt(LanvoDex.Widget.PdfPageCollection.axrz);
                        }
                    }
                }
            }

            this.MarkDirty();
        }

        /// <summary>
        /// Removes the element at the specified index of the PdfArray.
        /// </summary>
        /// <param name="index">Index of element to remove.</param>
        internal void RemoveAt(int index)
		{
			{
                this.elements.RemoveAt(index);
				this.MarkDirty();
			}
		}

		/// <summary>
		/// Removed all items in the PdfArray.
		/// </summary>
        internal void Clear()
		{
			{
                this.elements.Clear();
				this.MarkDirty();
			}
		}

		/// <summary>
		/// Return the bounds of the rectangle.
		/// </summary>
		/// <returns>Returns the rectangle of the PdfArray.</returns>
        public RectangleF GetBounds()
        {
            if (this.ItemCount() < 4)
            {
                throw new InvalidOperationException(LanvoDex.Widget.PdfPageCollection.axrb[14]);
            }

            float left = GetNumber(0).FloatValue();
            float bottom = this.GetNumber(1).FloatValue();
            float right = this.GetNumber(2).FloatValue();
            float top = this.GetNumber(3).FloatValue();

            float x = Math.Min(left, right);
            float y = Math.Min(bottom, top);
            float width = Math.Abs(left - right);
            float height = Math.Abs(bottom - top);

            RectangleF rect = new RectangleF(x, y, width, height);
            return rect;
        }

		/// <summary>
		/// Convert the PdfArray to an integer array.
		/// </summary>
		/// <returns>The int array.</returns>
		public int[] ToIntArray()
		{
			if(this.ItemCount() < 0)
				return null;
            List<int> list = new System.Collections.Generic.List<int>();
			foreach(object element in this)
			{
				if (element is PdfNumber)
					list.Add((element as PdfNumber).IntValue());
				else
					return null;
			}
			return list.ToArray();
		}


		/// <summary>
		/// Saves the array and its elements to the specified target.
		/// </summary>
		/// <param name="objHandler">The target to write to.</param>
        public virtual void ApplyStatusToAll(IPrimitiveStatusTarget objHandler)
        {
            if (objHandler == null)
            {
                throw new ArgumentNullException(LanvoDex.Widget.PdfPageCollection.axrb[6]);
            }

			objHandler.Write(LanvoDex.Actions.PdfNamedAction.b("", 12));
			int count = this.ItemCount();
			for(int i = 0;i<count;i++)
			{
				this.GetItemAt(i).Save(objHandler);
				if (i + 1 != count)
				{
					objHandler.Write(LanvoDex.Actions.PdfNamedAction.b("", 12));
				}
			}
			objHandler.Write(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>An IEnumerator that can be used to iterate through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			return this.elements.GetEnumerator();
		}

		/// <summary>
		/// Marks the array as changed.
		/// </summary>
		public void MarkDirty()
		{
			this.changed = true;
		}

		/// <summary>
		/// Indicates whether array is changed.
		/// </summary>
		public bool IsDirty()
		{
				return changed;
		}

        /// <summary>
        /// Resets the changed state when the owner is a snapshot or this array itself.
        /// </summary>
        /// <param name="owner">The owner object.</param>
        public void AcceptChanges(object owner)
        {
			if (owner is PdfSnapshot || owner == this)
				this.changed = false;
        }

        /// <summary>
        /// Gets the PDF numer.
        /// </summary>
        /// <param name="index">The index to get.</param>
        /// <returns>The PDF number.</returns>
        private PdfNumber GetNumber(int index)
        {
            PdfNumber number = this.GetItemAt(index) as PdfNumber;
            if (number == null)
            {
                throw new InvalidOperationException(LanvoDex.Widget.PdfPageCollection.axrb[19]);
            }
            return number;
        }

	}

/*
 * Holds a fixed array of integers as an element sequence, answering index lookups with range
 * checks and converting the values to a PDF array.
 */
using System;
using System.Reflection;

[DefaultMember("Item")]
internal class IntSequence : ElementSequence
    {
        #region Fields
        private int[] _numbers;
        #endregion
        #region Constructor
        internal IntSequence(int[] numbers)
        {
            int test = 7;
            
            // A null array is rejected at once, so later members use _numbers without checks. An
            // empty array is allowed and gives Count 0.
            if (numbers == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("immc", test));
            }
            this._numbers = numbers;
        }
        #endregion
        public override int GetElement(int index)
        {
            int test = 1;
            // Any index below 0, or at or beyond the array length, falls through to the exception.
            if (index >= 0)
            {
                if (index < this._numbers.Length)
                {
                    return this._numbers[index];
                }
            }
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecodeString("immo", test), LanvoDex.Actions.PdfNamedAction.DecodeString("immo", test));
        }
        
        public override int Count
        {
            get
            {
              
                return this._numbers.Length;
            }
        }
        public override ElementSequence Clone()
        {
            IntSequence value = base.MemberwiseClone() as IntSequence;
            // The array itself is copied, so changing elements of the clone does not affect the
            // original.
            value._numbers = (int[])this._numbers.Clone();

            return value;
        }

        internal override PdfArray ToPdfArray()
        {
      

            PdfArray arr = new PdfArray(this._numbers);


            return arr;
        }
    }

/*
 * Wraps an int with value equality, so boxes holding the same number compare and hash alike; Zero
 * is a single shared instance.
 */
#pragma warning disable

#region Using Directives

using System;

#endregion

internal class IntBox
    : EquatableKey
	{
		public static IntBox Zero;

		private int number;

		static IntBox()
		{
			Zero = new IntBox(0);
		}

		public IntBox(int number)
		{
			this.number = number;
		}

		/// <summary>
		/// Because the hash follows the number, a box must not be changed through this setter while
		/// it is stored as a hash key.
		/// </summary>
		public int Value2
		{
			get { return number; }
			set { number = value; }
		}

		public override string ToString()
		{
			return number.ToString();
		}

		public override bool Equals(object other)
		{
			IntBox box = other as IntBox;
			return null != (object)box && number == box.number;
		}

		/// <summary>
		/// A null box equals only a null other; otherwise Equals decides, and it returns false for
		/// anything that is not an IntBox.
		/// </summary>
		public static bool EqualTo(IntBox box, object other)
		{
			if (null != (object)box)
			{
				return box.Equals(other);
			}
			if ((null == other))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Inverse of EqualTo: both null gives false, a null box with a non-null other gives true.
		/// </summary>
		public static bool NotEqualTo(IntBox box, object other)
		{
			if (!(((object)box != null) || (other != null)))
			{
				return false;
			}
			if ((object)box == null)
			{
				return true;
			}
			return !box.Equals(other);
		}

		public override int GetHashCode()
		{
			return number.GetHashCode();
		}
	}

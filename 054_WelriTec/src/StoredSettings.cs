/// <summary>
/// Holds six separate string values in addition to what it inherits from TitledItem, and exposes
/// each one through an internal get/set property with no checks or conversion.
/// </summary>
internal class StoredSettings : TitledItem
	{
		/// <summary>
		/// Each field stays null until it is assigned, and each setter stores null or empty strings
		/// as given.
		/// </summary>
		private string firstValue;

		private string secondValue;

		private string thirdValue;

		private string fourthValue;

		private string fifthValue;

		private string sixthValue;

		/// <summary>
		/// Each property reads and writes only its own field, so setting one value never changes
		/// another.
		/// </summary>
		internal string FirstValue
		{
			get
			{
				return firstValue;
			}
			set
			{
				firstValue = value;
			}
		}

		internal string SecondValue
		{
			get
			{
				return secondValue;
			}
			set
			{
				secondValue = value;
			}
		}

		internal string ThirdValue
		{
			get
			{
				return thirdValue;
			}
			set
			{
				thirdValue = value;
			}
		}

		internal string FourthValue
		{
			get
			{
				return fourthValue;
			}
			set
			{
				fourthValue = value;
			}
		}

		internal string FifthValue
		{
			get
			{
				return fifthValue;
			}
			set
			{
				fifthValue = value;
			}
		}

		internal string SixthValue
		{
			get
			{
				return sixthValue;
			}
			set
			{
				sixthValue = value;
			}
		}
	}

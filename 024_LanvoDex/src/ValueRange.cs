/// <summary>
/// Holds a start and an end integer with getter and setter pairs; nothing relates or checks the
/// two.
/// </summary>
internal class ValueRange
	{
		private int start;

		private int end;
		public int Start()
		{
			return start;
		}

		public void Start(int value)
		{
			start = value;
		}

		public int End()
		{
			return end;
		}

		public void End(int value)
		{
			end = value;
		}
	}

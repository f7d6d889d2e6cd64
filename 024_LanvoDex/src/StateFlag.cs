/// <summary>
/// Holds one mutable boolean behind Flag, which starts false unless the constructor is given a
/// value.
/// </summary>
internal class StateFlag
	{
		private bool flag;
		public StateFlag()
		{
		}
		public StateFlag(bool value)
		{
			this.flag = value;
		}
		public bool Flag
		{
			get
			{
				return this.flag;
			}
			set
			{
				this.flag = value;
			}
		}
	}

internal enum CheckState
{
	/// <summary>
	/// Default shares 0 with State0, so formatting may print either name.
	/// </summary>
	State0 = 0x00,
	State1 = 0x01,
	State2 = 0x02,
	State3 = 0x03,

	State4 = 0x04,

	State5 = 0x05,
	Default = 0x0
}

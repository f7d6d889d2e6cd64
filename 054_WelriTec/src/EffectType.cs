internal enum EffectType
{
	/// <summary>
	/// Three consecutive types, 0 to 2; Type0 is the default value.
	/// </summary>
	Type0 = 0,
	Type1 = 1,
	Type2 = 2
}

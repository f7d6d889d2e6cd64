/// <summary>
/// The predefined colours under the names 015's copy of this class gives them (ArgbZero, ArgbMinusN, ArgbPosN: the value
/// in the name); both copies hold the same values in the same order, 062 numbers them PredefinedColorNNN.
/// </summary>
internal partial class ArgbColor
{
	public static ArgbColor ArgbMinus16777216 { get { return PredefinedColor008; } }
	public static ArgbColor ArgbMinus29696 { get { return PredefinedColor030; } }
	public static ArgbColor ArgbMinus1146130 { get { return PredefinedColor135; } }
	public static ArgbColor ArgbPos16777215 { get { return PredefinedColor141; } }
	public static ArgbColor ArgbZero { get { return PredefinedColor142; } }
}

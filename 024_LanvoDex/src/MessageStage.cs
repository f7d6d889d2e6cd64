/*
 * Maps each gradient stop to a new stop, routing it through an Angle2D, and creates fresh
 * instances of itself.
 */
#region Helper Class MessageStage


internal class MessageStage : EffectBase2
{

public override GradientStop __n4e07408562bedb8b60ce05c1(GradientStop A_0)
{
	Angle2D obj = new Angle2D(A_0);
	obj.ajgg(iqy().ainb());
	return new GradientStop(A_0.aavw(), obj.ajgg());
}

protected override EffectBase2 __n4e07408562bedb8b60ce05c1()
{
	return new MessageStage();
}

}

#endregion

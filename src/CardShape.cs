/// <summary>
/// Shapes of pacenotes and checkpoints; value 0 is the normal curve (UIMenuCard picks its artwork by it).
/// </summary>
public enum CardShape
{
	NormalCurve = 0,
	NarrowCurve,
	UShapedCurve,
	WideCurve,
	SShapedCurve,
	NormalStraight,
	SpecialStraight
}

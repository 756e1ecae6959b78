/// <summary>
/// Five screen states; Disabled is zero, so an unset field holds it.
/// </summary>
public enum ScreenState
{
	Disabled,
	TransitionOn,
	Active,
	TransitionOff,
	Hidden
}

// How a field ends, for the field result (UI_Control.UIOn_ExplorerResult's exitType, UI_ExplorerResult: above 0 is
// a clear): the party failed.
public static class AlphaStep
{
	public const int STEP_FAIL = 0;
}

// Stand-in for NGUI's NGUITools (the UI toolkit's helper class): the volume NGUI plays its UI
// sounds at.
public static class NGUITools
{
	public static float soundVolume { get; set; } = 1f;
}

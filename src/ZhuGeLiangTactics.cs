/// <summary>
/// Zhuge Liang's skill: chosen and cast as Sun Ce's is.
/// </summary>
public class ZhuGeLiangTactics : SunCeTactics {
}

/// <summary>
/// Zhou Yu's skill: chosen and cast as Sun Ce's is.
/// </summary>
public class ZhouyuTactics : SunCeTactics {
}

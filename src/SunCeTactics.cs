/// <summary>
/// Sun Ce's skill (Zhou Yu's and Zhuge Liang's too): chosen and cast as plain damage is.
/// </summary>
public class SunCeTactics : PureDamageTactics {
}

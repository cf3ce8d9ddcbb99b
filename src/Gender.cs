/// <summary>
/// UNKNOW is 0 and MALE is 1, so FEMALE takes 2 implicitly.
/// </summary>
public enum Gender
{
    UNKNOW = 0,
    MALE = 1,
    FEMALE,
}

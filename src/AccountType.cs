/// <summary>
/// Lists account kinds by explicit integer code; codes 6 to 10 are skipped, so TYPE1 starts at 11.
/// </summary>
public enum AccountType
{
    ANONYMOUS = 0,          ///随机账号
    REGISTERED = 1,			///注册账号
    SINA_WEIBO = 2,			///新浪微博
    QQ = 3,					///腾讯QQ
    QQ_WEIBO = 4,			///腾讯微博
    ND91 = 5,				//91安卓
    TYPE1 = 11,
    TYPE2 = 12,
    TYPE3 = 13,
    TYPE4 = 14,
    TYPE5 = 15,
    TYPE6 = 16,
    TYPE7 = 17,
    TYPE8 = 18,
    TYPE9 = 19,
    TYPE10 = 20,
}

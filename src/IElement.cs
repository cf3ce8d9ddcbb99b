///<summary>
///<para>邮件,通知公告等界面上弹出的可关闭元素</para>
///<para>IElement要使用MyContaine管理</para>
///</summary>
public interface IElement
{
    void Dispose();

    /// <summary>
    /// Turns the element into text, which lets it be saved.
    /// </summary>
    string SaveToText();

    /// <summary>
    /// 设置元素的位置 
    /// </summary>
    /// <param name="pos">posiont</param>
    void SetPosition(int pos);

    /// <summary>
    /// 获取元素的位置
    /// </summary>
    /// <returns>元素的位置</returns>
    int GetPosition();

    /// <summary>
    /// 设置container
    /// </summary>
    void SetContainer(MyContainer con);
}

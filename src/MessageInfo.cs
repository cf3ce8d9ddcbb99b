/// <summary>
/// Plain data record for one message: sender, level, content, read and deal flags, type, id and
/// display fields.
/// </summary>
public class MessageInfo
{
	public string sender;
	public int level;
	public string content;
	public bool isRead;
	public int type;

	public string iid;
	public string icon;
	public int id;
	public bool isDeal;
	public string branch;

	public MessageInfo()
	{

	}
}

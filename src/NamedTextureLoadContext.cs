/*
 * Downloads a texture and, once it has loaded, registers it in U2dLoadResCache under the given
 * name, the key that cache lookups such as IsResourceExist use.
 */
using U2D.LoadRes.Context;

public class NamedTextureLoadContext : TextureLoadContext
{
	#region 构造
	public NamedTextureLoadContext(string name, string url)
		: base(url)
	{
		this.name = name;
		Version = LoadUtil.Version;
	}
	#endregion
	#region 华丽的属性
	public string Name
	{
		get
		{
			return name;
		}
	}
	#endregion
	#region 重载的方法
	public override void DefaultOnLoadComplete()
	{
		base.DefaultOnLoadComplete();
		U2dLoadResCache.Instance.RegisterResource(name, new U2D.LoadRes.LoadedResContext(Resource, new U2D.LoadRes.NullLoadResCacheStrategy()));
	}
	#endregion
	#region 受保护成员
	protected string name;
	#endregion
}

/*
 * Holds string settings in a dictionary created by Init, which subscribes ReadConfig to
 * MgrSchedule.mgrPostInit. UpdateConfig adds or overwrites a setting, GetConfig returns null for a
 * missing name, and Dispose sets the dictionary to null until the next Init.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Kernel;

/// <summary>
/// 游戏配置管理
/// </summary>
public class GameConfigMgr : BaseMgrSingleton <GameConfigMgr>
{
	private Dictionary<string, string> configInfo;

	public GameConfigMgr()
	{}

	/// <summary>
	/// Init this instance.
	/// </summary>

	public override void Init()
	{
		configInfo = new Dictionary<string, string>();
		MgrSchedule.mgrPostInit += ReadConfig;
	}

	public override void Dispose()
	{
		SaveConfig();
		configInfo.Clear();
		configInfo = null;
		base.Dispose();
	}

	private void ReadConfig() {
		// Unsubscribing first makes the seeding run once per subscription; Add would throw if
		// UpdateConfig had already set spritePlaySpeed.
		MgrSchedule.mgrPostInit -= ReadConfig;
		configInfo.Add("spritePlaySpeed", 0.25f.ToString());
	}

	private void SaveConfig() {
	}

	public void UpdateConfig(string name, string changValue  ) {
		if(!configInfo.ContainsKey(name))	{
			configInfo.Add(name,changValue);
			return;
		}
		configInfo[name] = changValue;
	}

	public string GetConfig (string name) {
		string value;
		if (configInfo.TryGetValue(name, out value))
		{
			return value;
		}
		return null;
	}
}

/*
 * Checks the shipped data tables and properties from the source tree. UseShippedData points
 * Application.streamingAssetsPath and Resources.root at the folders PlayerOptions.FindData finds.
 * One test then initializes the object, id and config managers through MgrSchedule and clones
 * records by class id, and the other reads the account server settings.
 */
using System.IO;
using Player;
using U2D.Kernel;
using U2D.Mgrs;
using U2D.Model.Clone;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class DataTests
	{
		/// <summary>Points the engine at src/StreamingAssets and src/Resources.</summary>
		internal static void UseShippedData()
		{
			Application.streamingAssetsPath = PlayerOptions.FindData();
			Resources.root = Path.Combine(Application.streamingAssetsPath, "..", "Resources");
		}

		[Fact]
		public void LoadObjectMgrClonesAGeneralAndItsSkillFromTheShippedTables()
		{
			UseShippedData();
			MgrSchedule.Reset();
			// Managers are added in the mgrPreInit hook so that Init sets them up; Reset is called
			// again at the end so later tests start without them.
			MgrSchedule.mgrPreInit += () =>
			{
				MgrSchedule.AddMgr(LoadObjectMgr.Instance);
				MgrSchedule.AddMgr(IdMgr.Instance);
				MgrSchedule.AddMgr(ConfigMgr.Instance);
			};
			MgrSchedule.Init();

			Basic general = LoadObjectMgr.Instance.CloneObject<Basic>(4021);
			GeneralData data = general.GetDataObject<GeneralData>();
			Basic skill = LoadObjectMgr.Instance.CloneObject<Basic>(data.Skill);

			Assert.Equal("吕布", data.Name);
			Assert.Equal(8021, skill.ClassId);
			Assert.Equal(5, skill.GetDataObject<SkillData>().Water);
			Assert.Equal(12, LoadObjectMgr.Instance.GetObjectDataByType((int)DataType.RUNE).Count);
			MgrSchedule.Reset();
		}

		[Fact]
		public void ShippedPropertiesNameTheAccountServerOnThisMachine()
		{
			UseShippedData();

			Assert.Equal("127.0.0.1", Global.GetProperty("aaa_ip"));
			Assert.True(int.Parse(Global.Properties.GetProperty("aaa_port")) > 0);
		}
	}
}

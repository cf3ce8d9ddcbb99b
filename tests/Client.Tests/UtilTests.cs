/*
 * Checks utility code piece by piece: CSV reading of the shipped tables and of a hand-built
 * buffer, frame-driven timers, the seeded random generator and its permutation helper, and the
 * typed key-value store in the persistent data folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using U2D.Mgrs;
using U2D.Util;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class UtilTests
	{
		[Fact]
		public void CsvHelperReadsQuotedAndEmptyCellsOfTheShippedTables()
		{
			DataTests.UseShippedData();

			Hashtable skills = ReadFileMgr.ReadCsvConfig("SkillData_csv", ".txt");
			Hashtable dungeons = ReadFileMgr.ReadCsvConfig("DungeonDjws_csv", ".txt");

			Assert.Equal("value:1.5,polarValue:3", ((Hashtable)skills["8021"])["Effect"]);
			Assert.Equal("PureDamageTactics", ((Hashtable)skills["8021"])["AiSelectTactic"]);
			// An empty cell reads back as an empty string rather than a missing key.
			Assert.Equal(string.Empty, ((Hashtable)dungeons["1"])["extraLife"]);
			Assert.Equal("5", ((Hashtable)dungeons["1"])["needCon"]);
		}

		[Fact]
		public void CsvHelperUnescapesQuotesAndKeepsLineBreaksInsideQuotes()
		{
			// The input has a byte order mark, a blank line after the header, doubled quotes and a
			// line break inside a quoted cell; expecting one row means the blank line yields no
			// record.
			Hashtable table = CsvHelper.TryParse(Encoding.UTF8.GetBytes("\uFEFFid,text\r\n\r\n7,\"a \"\"b\"\",\r\nc\"\r\n"));

			Assert.Single(table);
			Assert.Equal("a \"b\",\r\nc", ((Hashtable)table["7"])["text"]);
		}

		[Fact]
		public void TimerFiresOnceAfterItsDelayRepeatsByItsPeriodAndStopsWhenDeleted()
		{
			EngineLoop.Reset();
			int once = 0, repeated = 0;
			long onceId = TimerUtil.SetTimer(250, 0, s => once++, null);
			long repeatId = TimerUtil.SetTimer(0, 250, s => repeated++, null);

			// Six 0.125 s frames cover 0.75 s, past the 250 ms one-shot delay; all four expected
			// repeats must land here, since the repeater is deleted before the next four frames.
			for (int i = 0; i < 6; i++)
			{
				EngineLoop.Frame(0.125f);
			}
			TimerUtil.DeleteTimer(repeatId);
			for (int i = 0; i < 4; i++)
			{
				EngineLoop.Frame(0.125f);
			}

			Assert.Equal(1, once);
			Assert.Equal(4, repeated);
			// Afterwards neither id is found: the one-shot ends after firing, the repeater after
			// deletion.
			Assert.False(TimerUtil.GetTimer(onceId));
			Assert.False(TimerUtil.GetTimer(repeatId));
			EngineLoop.Reset();
		}

		[Fact]
		public void RandomGeneratorRepeatsItsSequenceForASeed()
		{
			CustomRandomGenerator a = new CustomRandomGenerator(20131);
			CustomRandomGenerator b = new CustomRandomGenerator(20131);

			int[] first = Enumerable.Range(0, 20).Select(i => a.Random(1000)).ToArray();
			int[] second = Enumerable.Range(0, 20).Select(i => b.Random(1000)).ToArray();

			Assert.Equal(first, second);
			// More than ten distinct values out of twenty rules out a constant or near-constant
			// sequence.
			Assert.True(first.Distinct().Count() > 10);
		}

		[Fact]
		public void SelectNFromMGivesAPermutation()
		{
			int[] board = new CustomRandomGenerator(1).SelectNFromM(64, 64);

			Assert.Equal(Enumerable.Range(0, 64), board.OrderBy(i => i));
			// Sorting gives back exactly 0 to 63, so each value appears once, while the unsorted
			// order differs, so it was shuffled.
			Assert.NotEqual(Enumerable.Range(0, 64), board);
		}

		[Fact]
		public void LocalStoreKeepsTypedValuesInThePersistentFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "client-store-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Application.persistentDataPath = dir;
			LocalStoreUtil.Put("soundEnabled", false);
			LocalStoreUtil.Put("acc_count", 2);
			LocalStoreUtil.Put("account", "acc");

			// Switching to another folder and back makes the store read its file again.
			Application.persistentDataPath = Path.GetTempPath();
			LocalStoreUtil.HasKey("account");
			Application.persistentDataPath = dir;

			// Values come back with their stored types, bool and int, not as strings.
			Assert.Equal(false, LocalStoreUtil.Get("soundEnabled"));
			Assert.Equal(2, LocalStoreUtil.Get("acc_count"));
			Assert.Equal("acc", LocalStoreUtil.Get("account"));
			Directory.Delete(dir, true);
		}
	}
}

/*
 * Checks the game data pipeline. Rows are imported from the Excel workbook, written to the binary
 * data file and read back, both as binary and as the JSON text inside it. Further tests cover
 * sheet-to-row mapping for each column kind, error reporting for bad cells, stage table lookups
 * and quiz verification. Private tables are read by reflection, and each row's [Column] fields are
 * turned into text lines so that two managers can be compared line by line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using FlexFramework.Excel;
using Host;
using UnityEngine;
using Xunit;
using Zensator;
using Zensator.DinoTower;

namespace Tests
{
	public class DataTests
	{
		static string Xlsx => Path.Combine(Game.DataDir(), "DinoTower.xlsx");
		/// <summary>
		/// Points from the data directory three levels up into tests/Data, to the test workbook
		/// with the Kinds and Bad sheets.
		/// </summary>
		static string Kinds => Path.Combine(Game.DataDir(), "..", "..", "..", "tests", "Data", "Kinds.xlsx");

		/// <summary>
		/// The true argument allows the non-public constructor, so each test gets a fresh manager
		/// separate from the static AllDatas.
		/// </summary>
		static DtDataInfoManager NewManager() => (DtDataInfoManager)Activator.CreateInstance(typeof(DtDataInfoManager), true);

		/// <summary>
		/// Reads the private _allDatas array, which holds one key-to-row dictionary per
		/// eDataInfoType index.
		/// </summary>
		static Dictionary<int, DtDataInfo>[] Tables(DtDataInfoManager m) =>
			(Dictionary<int, DtDataInfo>[])typeof(DtDataInfoManager).GetField("_allDatas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m);

		/// <summary>Every [Column] field of every row, public or not, along the class chain, with the row's class.</summary>
		static IEnumerable<string> Dump(Dictionary<int, DtDataInfo>[] tables) =>
			from table in tables
			from row in table
			let fields = Chain(row.Value.GetType()).SelectMany(c => c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			select $"{row.Key} {row.Value.GetType().Name}: " + string.Join("|", fields.Where(f => f.GetCustomAttribute<ColumnAttribute>() != null).Select(f => $"{f.Name}={f.GetValue(row.Value)}"));

		/// <summary>
		/// Yields the type itself first, then each base class up to object; with DeclaredOnly in
		/// Dump, every field is listed once, from the derived class down.
		/// </summary>
		static IEnumerable<Type> Chain(Type t)
		{
			for (; t != null; t = t.BaseType)
				yield return t;
		}

		/// <summary>The workbook import, written to the binary file and read back (binary and JSON text), keeps every column and row class; wave keys are dense across sheets.</summary>
		[Fact]
		public void WorkbookRoundTripsThroughTheBinaryFileAndJsonText()
		{
			var imported = NewManager();
			imported.ImportExcelDatas(new WorkBook(Xlsx));
			// The binary output goes through a temporary file that is read into memory and then
			// deleted.
			string file = Path.GetTempFileName();
			imported.WriteAllBinaryDataInfos(file);
			byte[] bytes = File.ReadAllBytes(file);
			File.Delete(file);

			var waves = Tables(imported)[(int)eDataInfoType.StageAttacker].Values.Cast<DtDataInfo_StageAttacker>().ToList();
			// Wave keys run 0 to 10 without gaps; the stage 1 rows take 8, 9 and 10, so the
			// numbering goes on across sheets rather than restarting.
			Assert.Equal(Enumerable.Range(0, 11), waves.Select(w => w.Key));
			Assert.Equal(new[] { 8, 9, 10 }, waves.Where(w => w.Stage == 1).Select(w => w.Key));
			// The written bytes must match the committed DinoTower.txt exactly, so any change to
			// the workbook or to the writer's format fails here.
			Assert.Equal(File.ReadAllBytes(Path.Combine(Game.DataDir(), "DinoTower.txt")), bytes);

			// Play.Log returns what the call prints; the load must report 11 wave rows and 6 quest
			// rows.
			string log = Play.Log(() => DtDataInfoManager.LoadAll(new TextAsset(bytes)));
			Assert.Contains("DtDataInfo_StageAttacker 11, DtDataInfo_QuestTable 6", log);
			var expected = Dump(Tables(imported)).ToList();
			Assert.Equal(60, expected.Count);
			// One full quest row; its four choices 3, 4, 5, 6 are read back through GetEx below.
			Assert.Contains("2 DtDataInfo_QuestTable: Grade=3|QuestType=PICK|Stage=0|Difficulty=1|Description=2 + 3 = ?|Answer=5|Param1=3|Param2=4|Param3=5|Param4=6|"
				+ "Explanation=2 더하기 3은 5.|Hint=손가락으로 세어 보세요.|Key=2", expected);
			// LoadAll fills the static AllDatas, which must dump the same lines as the imported
			// manager.
			Assert.Equal(expected, Dump(DtDataInfoManager.AllDatas));

			string json;
			// The binary file is a zip archive with a single entry of UTF-8 JSON text.
			using (var zip = new ZipArchive(new MemoryStream(bytes)))
			using (var reader = new StreamReader(zip.Entries.Single().Open(), Encoding.UTF8))
				json = reader.ReadToEnd();
			var fromJson = NewManager();
			fromJson.ReadAllJsonText(json);
			Assert.Equal(expected, Dump(Tables(fromJson)));

			var quest = (DtDataInfo_QuestTable)Tables(fromJson)[(int)eDataInfoType.QuestTable][2];
			// Verification sets QuestDataValidity and the choice list that GetEx(i) reads, Param1
			// to Param4 in order.
			quest.DataVerification();
			Assert.True(quest.QuestDataValidity);
			Assert.Equal(new[] { "3", "4", "5", "6" }, Enumerable.Range(0, 4).Select(quest.GetEx));
		}

		/// <summary>Wave rows of Type 0 or -1 are dropped before the keys are given, so the keys stay 0..n-1.</summary>
		[Fact]
		public void WaveRowsOfTypeZeroOrMinusOneAreDropped()
		{
			// Copies the workbook into memory and rewrites the XML of sheet8 so that two wave rows
			// get a Type of 0 and -1.
			var stream = new MemoryStream();
			stream.Write(File.ReadAllBytes(Xlsx));
			// leaveOpen keeps the stream usable, and disposing the archive writes it out, so
			// stream.ToArray after this block holds the whole edited workbook.
			using (var zip = new ZipArchive(stream, ZipArchiveMode.Update, true))
			{
				var entry = zip.GetEntry("xl/worksheets/sheet8.xml");
				string xml;
				using (var reader = new StreamReader(entry.Open()))
					xml = reader.ReadToEnd();
				// The entry is deleted and created again, so the edited text replaces the old
				// content completely.
				entry.Delete();
				xml = xml.Replace("<c r=\"E3\"><v>1</v>", "<c r=\"E3\"><v>0</v>").Replace("<c r=\"E6\"><v>1</v>", "<c r=\"E6\"><v>-1</v>");
				using (var writer = new StreamWriter(zip.CreateEntry("xl/worksheets/sheet8.xml").Open()))
					writer.Write(xml);
			}
			var manager = NewManager();
			string log = Play.Log(() => manager.ImportExcelDatas(new WorkBook(stream.ToArray())));

			// Dropping the two edited rows leaves 9 of the 11 waves.
			Assert.Contains("Total Stage Attacker : 9", log);
			var waves = Tables(manager)[(int)eDataInfoType.StageAttacker].Values.Cast<DtDataInfo_StageAttacker>().ToList();
			Assert.Equal(Enumerable.Range(0, 9), waves.Select(w => w.Key));
			Assert.DoesNotContain(waves, w => w.Type <= 0);
			// The stage 1 keys move down from 8, 9, 10 to 6, 7, 8 because the two dropped rows
			// came before them.
			Assert.Equal(new[] { 6, 7, 8 }, waves.Where(w => w.Stage == 1).Select(w => w.Key));
		}

		/// <summary>SimpleJSON gives good text back as its JSON and throws on bad text.</summary>
		[Fact]
		public void SimpleJsonParse()
		{
			// Whitespace is removed from the output, and the Korean text is kept as it is.
			Assert.Equal("{\"stage\":[1,2],\"name\":\"숲\"}", SimpleJSON.JSON.Parse("{ \"stage\": [1, 2], \"name\": \"숲\" }").ToString());
			Assert.ThrowsAny<Exception>(() => SimpleJSON.JSON.Parse("{ \"stage\": [1, 2 "));
		}

#pragma warning disable CS0649 // filled from the sheet
		/// <summary>
		/// Test row classes: each Column number picks the sheet column, and the base-class Key and
		/// the protected Hidden show that inherited and non-public fields are filled too.
		/// </summary>
		class KindBase
		{
			[Column(0)] public int Key;
		}

		class Kind : KindBase
		{
			[Column(1)] public float Rate;
			[Column(2)] public string Name;
			[Column(3)] public bool Flag;
			[Column(4)] public eGameMode Mode;
			[Column(5)] public eGameMode ModeNumber;
			[Column(6)] protected string Hidden;
			public string HiddenText => Hidden;
		}
#pragma warning restore CS0649

		/// <summary>A sheet maps into rows with every column kind; blank cells give defaults and the blank row is skipped.</summary>
		[Fact]
		public void SheetMapsIntoRowsWithEveryColumnKind()
		{
			// The Kinds sheet holds two data rows and one blank row that must be skipped.
			var rows = JDataInfoManager.LoadExcelSheet<Kind>(new WorkBook(Kinds), "Kinds");

			Assert.Equal(2, rows.Count);
			var a = rows[0];
			Assert.Equal((7, 2.5f, "Raptor", true, eGameMode.Time, eGameMode.Siege, "secret"), (a.Key, a.Rate, a.Name, a.Flag, a.Mode, a.ModeNumber, a.HiddenText));
			var b = rows[1];
			// The second row's blank cells give 0, false and eGameMode.Normal, and its strings are
			// null or empty.
			Assert.Equal((8, 0f, false, eGameMode.Normal, eGameMode.Normal), (b.Key, b.Rate, b.Flag, b.Mode, b.ModeNumber));
			Assert.True(string.IsNullOrEmpty(b.Name) && string.IsNullOrEmpty(b.HiddenText));
		}

		/// <summary>A cell that does not convert is an error naming sheet, row and column.</summary>
		[Fact]
		public void BadCellIsReportedWithSheetRowAndColumn()
		{
			// The Bad sheet's first column on row 3 does not convert, and the message must quote
			// the sheet and name that row and column.
			var e = Assert.ThrowsAny<Exception>(() => JDataInfoManager.LoadExcelSheet<Kind>(new WorkBook(Kinds), "Bad"));
			Assert.Contains("'Bad'", e.Message);
			Assert.Contains("row 3", e.Message);
			Assert.Contains("column 0", e.Message);
		}

		/// <summary>
		/// Loads the committed binary file into the static tables, as the game would.
		/// </summary>
		static void LoadCommitted() => DtDataInfoManager.LoadAll(new TextAsset(File.ReadAllBytes(Path.Combine(Game.DataDir(), "DinoTower.txt"))));

		/// <summary>The stage tables find the row for a stage-level and null for a missing one.</summary>
		[Fact]
		public void StageTableLookups()
		{
			Play.Log(LoadCommitted);

			// Stage 1 at level 0 is row 3, a Time mode stage with 120 for TimeAttack and 150
			// starting money.
			var time = DtDataInfoManager.FindStageInfo(1, 0);
			Assert.Equal((3, eGameMode.Time, 120f, 150), (time.Key, time.GameMode, time.TimeAttack, time.StartMoney));
			Assert.Equal(2, DtDataInfoManager.FindStageInfo(0, 1).Key);
			// A combination that has no row gives null rather than throwing.
			Assert.Null(DtDataInfoManager.FindStageInfo(1, 1));
			Assert.Null(DtDataInfoManager.FindStageInfo(2, 0));

			// Stage 0 at level 1 has six defender rows, keys 7 to 12; a stage without rows gives
			// an empty list.
			Assert.Equal(new[] { 7, 8, 9, 10, 11, 12 }, DtDataInfoManager.CollectStageDefender(0, 1).Select(d => d.Key));
			Assert.Empty(DtDataInfoManager.CollectStageDefender(2, 0));
			// The first argument, 201 here, together with stage 1 and level 0 finds row 15, whose
			// defender is Gawoo; level 1 has no such row.
			var gawoo = DtDataInfoManager.FindStageDefender(201, 1, 0);
			Assert.Equal((15, "Gawoo"), (gawoo.Key, gawoo.Defender.Name));
			Assert.Null(DtDataInfoManager.FindStageDefender(201, 1, 1));
		}

		/// <summary>
		/// Builds quest rows in code; choices not given stay null through ElementAtOrDefault.
		/// </summary>
		class Quest : DtDataInfo_QuestTable
		{
			public Quest(eQuestType type, string answer, params string[] choices)
			{
				QuestType = type;
				Answer = answer;
				Param1 = choices.ElementAtOrDefault(0);
				Param2 = choices.ElementAtOrDefault(1);
				Param3 = choices.ElementAtOrDefault(2);
				Param4 = choices.ElementAtOrDefault(3);
			}

			public Quest Verified()
			{
				// Verification runs through Play.Log, and the captured text is not used here.
				Play.Log(DataVerification);
				return this;
			}
		}

		/// <summary>DataVerification: OX needs exactly 2 filled choices, the four-choice kind exactly 4, an empty answer is invalid, blank choices are dropped.</summary>
		[Fact]
		public void QuizVerificationCases()
		{
			Assert.True(new Quest(eQuestType.OX, "O", "O", "X").Verified().QuestDataValidity);
			// OX takes exactly two choices, so a third one or a missing second one makes the row
			// invalid.
			Assert.False(new Quest(eQuestType.OX, "O", "O", "X", "?").Verified().QuestDataValidity);
			Assert.False(new Quest(eQuestType.OX, "O", "O").Verified().QuestDataValidity);
			Assert.True(new Quest(eQuestType.PICK, "5", "3", "4", "5", "6").Verified().QuestDataValidity);
			// Pick4 with only three choices is invalid, while PICK with four is valid above.
			Assert.False(new Quest(eQuestType.Pick4, "5", "3", "4", "5").Verified().QuestDataValidity);
			Assert.False(new Quest(eQuestType.OX, "", "O", "X").Verified().QuestDataValidity);
			// An empty answer, or PICK with no choices at all, is invalid.
			Assert.False(new Quest(eQuestType.PICK, "5").Verified().QuestDataValidity);

			// The blank and null choices are dropped, leaving O and X, so index 1 is X.
			var gaps = new Quest(eQuestType.OX, "X", "", "O", null, "X").Verified();
			Assert.True(gaps.QuestDataValidity);
			Assert.Equal(new[] { "O", "X" }, gaps.ProblemItems);
			Assert.Equal("X", gaps.GetEx(1));
		}
	}
}

// Host playing Unity's part: the command loop over stdin, and "import", the editor's data build (DinoTower.xlsx to DinoTower.txt).
using System;
using System.IO;
using FlexFramework.Excel;
using UnityEngine;
using Zensator.DinoTower;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length > 0 && args[0] == "import")
				return Import();
			var game = Game.Start();
			string line;
			while (!game.Ended && (line = Console.ReadLine()) != null)
			{
				string result = game.Do(line);
				if (result != "")
					Console.WriteLine(result);
			}
			return 0;
		}

		/// <summary>Imports the workbook, writes the binary data file, reads it back and prints the row counts.</summary>
		static int Import()
		{
			string dir = Game.DataDir(), txt = Path.Combine(dir, "DinoTower.txt");
			var manager = (DtDataInfoManager)Activator.CreateInstance(typeof(DtDataInfoManager), true);
			manager.ImportExcelDatas(new WorkBook(Path.Combine(dir, "DinoTower.xlsx")));
			manager.WriteAllBinaryDataInfos(txt);
			DtDataInfoManager.LoadAll(new TextAsset(File.ReadAllBytes(txt)));
			for (var type = (eDataInfoType)0; type < eDataInfoType.Max; type++)
				Console.WriteLine($"{type}: {DtDataInfoManager.GetDataInfoCount(type)}");
			Console.WriteLine("wrote " + txt);
			return 0;
		}
	}
}

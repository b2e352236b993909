using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using FlexFramework.Excel;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;


namespace Zensator
{
	/// <summary>
	/// Base of the data table managers: sheets of a workbook are mapped into rows, and the whole
	/// manager is stored as JSON text in a zip file and read back.
	/// </summary>
	[Serializable]
	public class JDataInfoManager : IDataInfoManager
	{
		protected static JDataInfoManager _instance;

		const string _entry_name = "DataInfos.json";

		/// <summary>
		/// Every instance field of the [Serializable] classes, public or not, and the class of each
		/// row whose declared type differs. The non-public constructors are allowed.
		/// </summary>
		static readonly JsonSerializerSettings _json_settings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false },
		};

		protected JDataInfoManager() { }

		public virtual void Clear() { }
		public virtual void ImportExcelDatas(WorkBook workBook) { }
		public virtual void OnLoad() { }

		/// <summary>
		/// Takes the tables of src in place of this manager's own.
		/// </summary>
		public virtual void CloneDataInfos(JDataInfoManager src) { }

		#region ---------- Excel ----------

		/// <summary>
		/// One T per data row of the sheet: the first row is the header, blank rows are skipped,
		/// and each [Column(i)] field along the class chain, public or not, takes the text of
		/// column i.
		/// </summary>
		public static List<T> LoadExcelSheet<T>(WorkBook workBook, string sheetName) where T : new()
		{
			var table = workBook[sheetName];
			if (null == table)
				throw new KeyNotFoundException($"Sheet '{sheetName}' is not in the workbook");

			var columns = new List<(FieldInfo field, int index)>();
			for (var type = typeof(T); type != null; type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var attribute = field.GetCustomAttribute<ColumnAttribute>(true);
					if (null != attribute)
						columns.Add((field, attribute.Index));
				}
			}

			var result = new List<T>();
			foreach (var row in table.Skip(1))
			{
				if (row.All(string.IsNullOrWhiteSpace))
					continue;

				var item = new T();
				foreach (var (field, column) in columns)
				{
					string text = row[column];
					object value;
					if (false == tryConvert(text, field.FieldType, out value))
						throw new FormatException($"Sheet '{sheetName}' row {row.Number} column {column} ({field.Name}): '{text}' cannot be read as {field.FieldType.Name}");

					field.SetValue(item, value);
				}
				result.Add(item);
			}

			return result;
		}

		/// <summary>
		/// Text is taken as it is; other types ignore surrounding blanks, and a blank cell gives
		/// the type's default.
		/// </summary>
		static bool tryConvert(string text, Type type, out object value)
		{
			value = null;
			if (type == typeof(string))
			{
				value = text;
				return true;
			}

			text = text.Trim();
			if (text == "")
			{
				value = type.IsValueType ? Activator.CreateInstance(type) : null;
				return true;
			}

			var culture = CultureInfo.InvariantCulture;
			if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, culture, out var i))
				value = i;
			else if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, culture, out var f))
				value = f;
			else if (type == typeof(bool) && bool.TryParse(text, out var b))
				value = b;
			else if (type == typeof(bool) && int.TryParse(text, NumberStyles.Integer, culture, out var n))
				value = (n != 0);
			else if (type.IsEnum && Enum.TryParse(type, text, false, out var e))
				value = e;

			return value != null;
		}

		#endregion

		#region ---------- Binary and JSON ----------

		/// <summary>
		/// The whole manager as JSON text, in the one entry of a zip file.
		/// </summary>
		public virtual void WriteAllBinaryDataInfos(string filename)
		{
			var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this, _json_settings));
			using (var zip = new ZipOutputStream(File.Create(filename)))
			{
				// A fixed date keeps the file the same for the same tables.
				zip.PutNextEntry(new ZipEntry(_entry_name) { DateTime = new DateTime(2000, 1, 1) });
				zip.Write(bytes, 0, bytes.Length);
				zip.CloseEntry();
			}
		}

		public virtual object ReadAllBinaryDataInfos(string filename)
		{
			return ReadAllBinaryDataInfos(File.ReadAllBytes(filename));
		}

		public virtual object ReadAllBinaryDataInfos(byte[] bytes)
		{
			using (var zip = new ZipInputStream(new MemoryStream(bytes)))
			{
				if (null == zip.GetNextEntry())
					throw new InvalidDataException("No data entry in the binary data");

				using (var reader = new StreamReader(zip, Encoding.UTF8))
					return ReadAllJsonText(reader.ReadToEnd());
			}
		}

		/// <summary>
		/// Reads a manager of this class from the text, takes its tables through CloneDataInfos,
		/// runs OnLoad and logs the row counts. Returns the manager that was read.
		/// </summary>
		public virtual object ReadAllJsonText(string text)
		{
			var loaded = (JDataInfoManager)JsonConvert.DeserializeObject(text, GetType(), _json_settings);
			CloneDataInfos(loaded);
			OnLoad();
			logRowCounts();

			return loaded;
		}

		/// <summary>
		/// One line naming each non-empty table, held in a field as a dictionary or an array of
		/// them, by the class of its rows.
		/// </summary>
		void logRowCounts()
		{
			var counts = new List<string>();
			for (var type = GetType(); type != null; type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = field.GetValue(this);
					var tables = (value is IDictionary) ? new[] { value } : (value as object[]) ?? new object[0];
					foreach (var table in tables.OfType<IDictionary>().Where(t => t.Count > 0))
						counts.Add($"{table.Values.Cast<object>().First().GetType().Name} {table.Count}");
				}
			}

			Debug.Log($"[DataInfo] loaded rows: {string.Join(", ", counts)}");
		}

		#endregion
	}
}

// Stand-in for the FlexFramework.Excel workbook reader: WorkBook, Table and Row, with the reading of
// .xlsx handed to ExcelDataReader. Every cell comes back as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace FlexFramework.Excel
{
	/// <summary>
	/// All sheets of a workbook, read at construction.
	/// </summary>
	public class WorkBook : IEnumerable<Table>
	{
		readonly List<Table> _tables = new List<Table>();

		// The reader's settings ask for code page 1252 even for .xlsx, and .NET only has it
		// through this provider.
		static WorkBook() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); }

		public WorkBook(string path) : this(File.ReadAllBytes(path)) { }

		public WorkBook(byte[] bytes)
		{
			using (var stream = new MemoryStream(bytes))
			using (var reader = ExcelReaderFactory.CreateReader(stream))
			{
				do
				{
					var table = new Table(reader.Name);
					while (reader.Read())
					{
						var cells = new string[reader.FieldCount];
						for (int i = 0; i < cells.Length; ++i)
							cells[i] = Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture) ?? "";
						table.Add(new Row(table.Count + 1, cells));
					}
					_tables.Add(table);
				} while (reader.NextResult());
			}
		}

		/// <summary>
		/// The sheet with this name, or null when there is none.
		/// </summary>
		public Table this[string name] { get { return _tables.Find(t => t.Name == name); } }

		public IEnumerator<Table> GetEnumerator() { return _tables.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>
	/// One sheet: its rows in order, the header row included.
	/// </summary>
	public class Table : List<Row>
	{
		public string Name { get; }

		public Table(string name) { Name = name; }
	}

	/// <summary>
	/// One sheet row; a column past the last cell reads as empty text.
	/// </summary>
	public class Row : IEnumerable<string>
	{
		readonly string[] _cells;

		/// <summary>
		/// One-based, as the sheet shows it.
		/// </summary>
		public int Number { get; }
		public int Count { get { return _cells.Length; } }

		public Row(int number, string[] cells)
		{
			Number = number;
			_cells = cells;
		}

		public string this[int column] { get { return column < _cells.Length ? _cells[column] : ""; } }

		public IEnumerator<string> GetEnumerator() { return ((IEnumerable<string>)_cells).GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}

// Stand-in server: the client's own data tables (src/StreamingAssets/etc), read with the client's CsvHelper.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using U2D.Util;

namespace Server
{
	public class Tables
	{
		private readonly string dir;
		private readonly Dictionary<string, Hashtable> loaded = new Dictionary<string, Hashtable>();

		public Tables(string dataDir)
		{
			dir = Path.Combine(dataDir, "etc");
		}

		/// <summary>A table's rows by their first column, each a column-name to text map.</summary>
		public Hashtable this[string name]
		{
			get
			{
				Hashtable t;
				if (!loaded.TryGetValue(name, out t))
				{
					t = CsvHelper.TryParse(File.ReadAllBytes(Path.Combine(dir, name + "_csv.txt")));
					loaded[name] = t;
				}
				return t;
			}
		}

		/// <summary>One cell, or null when the row is not in the table.</summary>
		public string Cell(string table, object key, string column)
		{
			Hashtable row = this[table][key.ToString()] as Hashtable;
			return row == null ? null : (string)row[column];
		}

		public int Int(string table, object key, string column)
		{
			string cell = Cell(table, key, column);
			return string.IsNullOrEmpty(cell) ? 0 : int.Parse(cell);
		}
	}
}

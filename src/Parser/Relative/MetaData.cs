using System;

namespace Parser.Relative
{
	/// <summary>
	/// Column names and type codes: 0 null, 1 integer, 2 real, 3 string.
	/// </summary>
	public class MetaData
	{
		internal string[] names;
		internal int[] types;

		internal MetaData(string[] names, int[] types) {
			this.names = names;
			this.types = types;
		}

		public int getColumnCount() {
			return names.Length;
		}

		public string getColumnName(int column) {
			return names[column];
		}

		/// <summary>
		/// -1 for a name this metadata doesn't hold.
		/// </summary>
		public int getColumnType(string column) {
			int i = indexOf(column);
			return i < 0 ? -1 : types[i];
		}

		/// <summary>
		/// A name matches a full name exactly, or else the part after a full name's last dot; the
		/// first match wins.
		/// </summary>
		internal int indexOf(string column) {
			int i = Array.IndexOf(names, column);
			return i >= 0 ? i : Array.FindIndex(names, n => n.Substring(n.LastIndexOf('.') + 1) == column);
		}
	}
}

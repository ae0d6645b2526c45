/*
 * Runs one SELECT against the source named by the first argument and prints a tab-separated header
 * of column names, then one line per row with NULL for nulls. It exits with 2 on a wrong argument
 * count, 1 on SQLException and 0 on success.
 */
using System;
using Parser;
using Parser.Relative;

// Query <data.xml | snapshot number | -1> "<SELECT ...>": prints the column names, then a line per
// row, tab-separated.
class Program
{
	static int Main(string[] args) {
		if (args.Length != 2) {
			Console.Error.WriteLine("usage: Query <data.xml | snapshot number | -1> \"<SELECT ...>\"");
			return 2;
		}
		try {
			int number;
			// Any text int.TryParse accepts, such as -1 or 3, picks the int constructor; other
			// text goes to the string constructor.
			Engine engine = int.TryParse(args[0], out number) ? new Engine(number) : new Engine(args[0]);
			IResultSet rs = engine.Query(args[1]);
			MetaData meta = rs.getMetaData();
			string[] line = new string[meta.getColumnCount()];
			for (int i = 0; i < line.Length; i++)
				line[i] = meta.getColumnName(i);
			Console.WriteLine(string.Join("\t", line));
			while (rs.next()) {
				for (int i = 0; i < line.Length; i++)
					line[i] = rs.getString(i) ?? "NULL";
				Console.WriteLine(string.Join("\t", line));
			}
			return 0;
		} catch (SQLException e) {
			Console.Error.WriteLine("error " + e.getErrorCode() + ": " + e.Message);
			return 1;
		}
	}
}

using System.Globalization;
using System.Linq;
using System.Xml;
using Parser.Item;
using Parser.Relative;
using Parser.Util;

namespace Parser.Source
{
	/// <summary>
	/// Reads one table of an XML document: root > section > table > row > column, the table named
	/// by its element path below the root, dot-joined (sys.cpu).
	/// </summary>
	internal class XmlProvider : IProvider
	{
		private MetaData meta;
		private List tuples = new ArrayList();

		public XmlProvider(string file, string table) {
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			XmlElement node = doc.DocumentElement;
			foreach (string part in table.Split('.'))
				node = node == null ? null : node[part];
			if (node == null)
				throw new SQLException("no such table: " + table);

			XmlElement[] rows = node.ChildNodes.OfType<XmlElement>().ToArray();
			string[] columns = rows.SelectMany(r => r.ChildNodes.OfType<XmlElement>().Select(c => c.Name)).Distinct().ToArray();
			string[][] texts = rows.Select(r => columns.Select(c => r[c] == null ? "" : r[c].InnerText).ToArray()).ToArray();
			// 0 null when a column has no value, else 1 integer, 2 real or 3 string: the widest
			// type that its values need.
			int[] types = columns.Select((c, i) => texts.Select(row => typeOf(row[i])).DefaultIfEmpty().Max()).ToArray();

			meta = new MetaData(columns.Select(c => table + "." + c).ToArray(), types);
			foreach (string[] row in texts)
				tuples.add(new Tuple(meta, row.Select((s, i) => item(s, types[i])).ToArray()));
		}

		private static int typeOf(string s) {
			if (s == "")
				return 0;
			if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
				return 1;
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 2 : 3;
		}

		private static MatheOperator item(string s, int type) {
			if (s == "")
				return new NullItem();
			if (type == 1)
				return new IntegerItem(int.Parse(s, CultureInfo.InvariantCulture));
			if (type == 2)
				return new FloatItem(float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
			return new StringItem(s);
		}

		public MetaData getMetaData() {
			return meta;
		}

		public List getTuples() {
			return tuples;
		}
	}
}

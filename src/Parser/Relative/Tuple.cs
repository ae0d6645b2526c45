using System.Linq;
using Parser.Item;

namespace Parser.Relative
{
	internal class Tuple
	{
		private MetaData meta;
		internal MatheOperator[] values;

		public Tuple(MetaData meta, MatheOperator[] values) {
			this.meta = meta;
			this.values = values;
		}

		public MatheOperator getValue(string column) {
			int i = meta.indexOf(column);
			if (i < 0)
				throw new SQLException("unknown column: " + column);
			return values[i];
		}

		/// <summary>
		/// Tuples are equal when their values are, NULLs being equal to each other.
		/// </summary>
		public override bool Equals(object o) {
			return o is Tuple && values.SequenceEqual(((Tuple)o).values);
		}

		public override int GetHashCode() {
			return values.Aggregate(17, (h, v) => h * 31 + v.GetHashCode());
		}
	}
}

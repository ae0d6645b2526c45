using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Parser.Relative;

namespace Parser.Item
{
	/// <summary>
	/// A value of an expression: an int, a float, a string, or NULL. Comparisons with NULL are
	/// false, and arithmetic with NULL gives NULL.
	/// </summary>
	internal abstract class MatheOperator
	{
		/// <summary>
		/// An int, a float or a string; null for NULL.
		/// </summary>
		internal object value;

		public virtual bool isNull() {
			return value == null;
		}

		/// <summary>
		/// Null when either side is NULL. Numbers compare by value, strings ordinally.
		/// </summary>
		internal int? compare(MatheOperator o) {
			if (isNull() || o.isNull())
				return null;
			if (value is string || o.value is string) {
				if (!(value is string && o.value is string))
					throw new SQLException("cannot compare a number with a string");
				return string.CompareOrdinal((string)value, (string)o.value);
			}
			return Convert.ToDouble(value).CompareTo(Convert.ToDouble(o.value));
		}

		public bool eq(MatheOperator o) { return compare(o) == 0; }
		public bool ne(MatheOperator o) { return compare(o) is int c && c != 0; }
		public bool lt(MatheOperator o) { return compare(o) < 0; }
		public bool gt(MatheOperator o) { return compare(o) > 0; }
		public bool le(MatheOperator o) { return compare(o) <= 0; }
		public bool ge(MatheOperator o) { return compare(o) >= 0; }

		/// <summary>
		/// % matches any run of characters and _ one; the escape's character makes the next
		/// pattern character literal.
		/// </summary>
		public bool like(MatheOperator pattern, MatheOperator escape, bool positive) {
			if (isNull() || pattern.isNull())
				return false;
			string p = pattern.text(), esc = escape == null ? "" : escape.text();
			StringBuilder rx = new StringBuilder("^");
			for (int i = 0; i < p.Length; i++) {
				if (esc.Length > 0 && p[i] == esc[0] && i + 1 < p.Length)
					rx.Append(Regex.Escape(p[++i].ToString()));
				else if (p[i] == '%')
					rx.Append(".*");
				else if (p[i] == '_')
					rx.Append('.');
				else
					rx.Append(Regex.Escape(p[i].ToString()));
			}
			return Regex.IsMatch(text(), rx.Append('$').ToString(), RegexOptions.Singleline) == positive;
		}

		public MatheOperator plus(MatheOperator o) { return arith(o, '+'); }
		public MatheOperator minus(MatheOperator o) { return arith(o, '-'); }
		public MatheOperator star(MatheOperator o) { return arith(o, '*'); }
		public MatheOperator div(MatheOperator o) { return arith(o, '/'); }

		public virtual MatheOperator negate() {
			return new IntegerItem(0).arith(this, '-');
		}

		/// <summary>
		/// Two integers give an integer (integer division), other numbers a float.
		/// </summary>
		internal virtual MatheOperator arith(MatheOperator o, char op) {
			if (isNull() || o.isNull())
				return new NullItem();
			if (value is string || o.value is string)
				throw new SQLException("no arithmetic on strings");
			if (value is int && o.value is int) {
				int a = (int)value, b = (int)o.value;
				return new IntegerItem(op == '+' ? a + b : op == '-' ? a - b : op == '*' ? a * b : a / b);
			}
			float x = Convert.ToSingle(value), y = Convert.ToSingle(o.value);
			return new FloatItem(op == '+' ? x + y : op == '-' ? x - y : op == '*' ? x * y : x / y);
		}

		internal string text() {
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public override bool Equals(object o) {
			return o is MatheOperator && Equals(value, ((MatheOperator)o).value);
		}

		public override int GetHashCode() {
			return value == null ? 0 : value.GetHashCode();
		}
	}
}

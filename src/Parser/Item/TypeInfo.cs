namespace Parser.Item
{
	/// <summary>
	/// The type of a value instead of the value: arithmetic gives the type of its result.
	/// </summary>
	internal class TypeInfo : MatheOperator
	{
		public static readonly TypeInfo NULL = new TypeInfo(0);
		public static readonly TypeInfo INTEGER = new TypeInfo(1);
		public static readonly TypeInfo REAL = new TypeInfo(2);
		public static readonly TypeInfo STRING = new TypeInfo(3);
		public static readonly TypeInfo UNDEF = new TypeInfo(-1);

		private int code;

		private TypeInfo(int code) {
			this.code = code;
		}

		public int getCode() {
			return code;
		}

		internal override MatheOperator arith(MatheOperator o, char op) {
			int other = ((TypeInfo)o).code;
			if (code == 0 || other == 0)
				return NULL;
			if (code == 1 && other == 1)
				return INTEGER;
			if ((code == 1 || code == 2) && (other == 1 || other == 2))
				return REAL;
			return UNDEF;
		}

		public override MatheOperator negate() {
			return this;
		}
	}
}

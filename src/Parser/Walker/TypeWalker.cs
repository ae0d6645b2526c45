/*
 * Works out the result type of an expression, not its value. It runs the same SqlWalker traversal,
 * but every leaf yields a TypeInfo marker. Aggregates pass their argument's type through, except
 * COUNT, which always gives INTEGER. Column types come from the relation's MetaData.
 */
using System;
using Parser.Relative;

namespace Parser.Walker
{
	internal class TypeWalker : SqlWalker
	{
		private MetaData meta;

		public TypeWalker(MetaData meta){
			this.meta = meta;
		}

		protected override Item.MatheOperator count(bool all, Item.MatheOperator m) {
			return Item.TypeInfo.INTEGER;
		}

		protected override Item.MatheOperator sum(bool all, Item.MatheOperator m) {
			return m;
		}

		protected override Item.MatheOperator avg(bool all, Item.MatheOperator m) {
			return m;
		}

		protected override Item.MatheOperator min(bool all, Item.MatheOperator m) {
			return m;
		}
		
		protected override Item.MatheOperator max(bool all, Item.MatheOperator m) {
			return m;
		}

		/// <summary>
		/// Maps meta's column type codes: 0 is NULL, 1 INTEGER, 2 REAL and 3 STRING. Any other code
		/// becomes UNDEF.
		/// </summary>
		protected override Item.MatheOperator evaluate(string column) {
			switch(meta.getColumnType(column)) {
			case 1:
				return Item.TypeInfo.INTEGER;
			case 2: 
				return Item.TypeInfo.REAL;
			case 0: 
				return Item.TypeInfo.NULL;
			case 3: 
				return Item.TypeInfo.STRING; 
			default:
				return Item.TypeInfo.UNDEF;
			} 
		}
		
		protected override Item.MatheOperator makeInt(Int32 i) {
			return Item.TypeInfo.INTEGER;
		}

		protected override Item.MatheOperator makeFloat(float f) {
			return Item.TypeInfo.REAL;
		}

		protected override Item.MatheOperator makeNull() {
			return Item.TypeInfo.NULL;
		}
	
		protected override Item.MatheOperator makeString(string text, string delim) {
			return Item.TypeInfo.STRING;
		}
	}
}

/*
 * Evaluates SQL expressions against one row. The SqlWalker base class walks an expression tree and
 * calls these overrides, which read column values from the current tuple and turn literals into
 * integer, float, null and string items. Every aggregate hook throws, so a group function inside a
 * row condition is rejected. A walker can be built empty and given its row later through setTuple,
 * so one instance can serve many tuples.
 */
using System;
using Parser.Relative;
using Parser.Item;

namespace Parser.Walker
{
	internal class TupleWalker : SqlWalker
	{
		private Relative.Tuple tuple;

		public TupleWalker(){}

		public TupleWalker(Relative.Tuple tup){
			tuple = tup;
		}

		public void setTuple(Relative.Tuple tup){
			tuple = tup;
		}

		/// <summary>
		/// count, sum, avg, min, max and groupID all throw the same SQLException, because a single
		/// tuple has no group to aggregate.
		/// </summary>
		protected override Item.MatheOperator count(bool all, Item.MatheOperator expr) {
			throw new SQLException("Group function not allowed here");
		}

		protected override Item.MatheOperator sum(bool all, Item.MatheOperator expr){
			throw new SQLException("Group function not allowed here");
		}

		protected override Item.MatheOperator avg(bool all, Item.MatheOperator expr){
			throw new SQLException("Group function not allowed here");
		}

		protected override Item.MatheOperator min(bool all, Item.MatheOperator expr){
			throw new SQLException("Group function not allowed here");
		}

		protected override Item.MatheOperator max(bool all, Item.MatheOperator expr){
			throw new SQLException("Group function not allowed here");
		}

		protected override Item.MatheOperator groupID(string gID){
			throw new SQLException("Group function not allowed here");
		}
		
		/// <summary>
		/// Needs a tuple to be set first, through the constructor or setTuple; the value comes from
		/// Tuple.getValue.
		/// </summary>
		protected override Item.MatheOperator evaluate(string column){
			return tuple.getValue(column);
		}

		protected override Item.MatheOperator makeInt(Int32 i){
			return new IntegerItem(i);
		}

		protected override Item.MatheOperator makeFloat(float f){
			return new FloatItem(f);
		}

		protected override Item.MatheOperator makeNull(){
			return new NullItem();
		}

		/// <summary>
		/// A null delim selects the one-argument StringItem constructor.
		/// </summary>
		protected override Item.MatheOperator makeString(string text, string delim){
			if (delim != null)
				return new StringItem(text, delim);

			return new StringItem(text);
		}

		/// <summary>
		/// Skips the root node and evaluates its first child as a logical expression, giving
		/// whether the current tuple meets the condition.
		/// </summary>
		public bool @where(antlr.collections.AST tree){
			return logical_expr(tree.getFirstChild());
		}

	}
}

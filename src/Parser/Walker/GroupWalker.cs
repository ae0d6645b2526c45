using System;
using antlr.collections;
using Parser.Item;
using Parser.Util;

namespace Parser.Walker
{
	/// <summary>
	/// Evaluates an expression or a condition over a group of tuples. The hooks get their operand
	/// already evaluated, so the walk runs once per tuple, the n-th hook call of each walk
	/// collecting its operand into list n, then once more with the hooks giving their results.
	/// The hooks run in the same order on every walk, as SqlWalker walks both sides of AND and OR.
	/// A column outside an aggregate takes the group's first tuple's value.
	/// </summary>
	internal class GroupWalker : TupleWalker
	{
		private List group;
		private List operands;
		private int n;
		private bool collecting;

		public GroupWalker(List group) {
			this.group = group;
		}

		public MatheOperator value(AST expr) {
			return run(() => arith_expr(expr));
		}

		public bool having(AST clause) {
			return run(() => where(clause));
		}

		private T run<T>(Func<T> walk) {
			operands = new ArrayList();
			collecting = true;
			Iterator ite = group.iterator();
			while (ite.hasNext()) {
				n = 0;
				setTuple((Relative.Tuple)ite.next());
				walk();
			}
			collecting = false;
			n = 0;
			if (group.size() > 0)
				setTuple((Relative.Tuple)group.get(0));
			return walk();
		}

		/// <summary>
		/// While collecting, keeps mo and gives null. Then gives the operands the same hook got:
		/// the non-NULL ones, only the first of equal ones unless all; count(*) gets null for each
		/// tuple.
		/// </summary>
		private List operandsOf(bool all, MatheOperator mo) {
			if (collecting) {
				if (n == operands.size())
					operands.add(new ArrayList());
				((List)operands.get(n++)).add(mo);
				return null;
			}
			List values = new ArrayList();
			Iterator ite = n < operands.size() ? ((List)operands.get(n)).iterator() : new ArrayList().iterator();
			n++;
			while (ite.hasNext()) {
				MatheOperator v = (MatheOperator)ite.next();
				if (v == null || !v.isNull() && (all || !values.contains(v)))
					values.add(v);
			}
			return values;
		}

		/// <summary>
		/// Folds plus ('+'), lt ('<') or gt ('>') over the values; NULL where there is none.
		/// </summary>
		private MatheOperator fold(List values, char op) {
			MatheOperator result = makeNull();
			if (values == null)
				return result;
			Iterator ite = values.iterator();
			while (ite.hasNext()) {
				MatheOperator v = (MatheOperator)ite.next();
				if (result.isNull() || op == '<' && v.lt(result) || op == '>' && v.gt(result))
					result = v;
				else if (op == '+')
					result = result.plus(v);
			}
			return result;
		}

		protected override MatheOperator count(bool all, MatheOperator mo) {
			List values = operandsOf(all, mo);
			return values == null ? makeNull() : makeInt(values.size());
		}

		protected override MatheOperator sum(bool all, MatheOperator mo) {
			return fold(operandsOf(all, mo), '+');
		}

		/// <summary>
		/// SUM div an IntegerItem of the count, so integers average to an integer, as TypeWalker
		/// types it.
		/// </summary>
		protected override MatheOperator avg(bool all, MatheOperator mo) {
			List values = operandsOf(all, mo);
			return values == null ? makeNull() : fold(values, '+').div(makeInt(values.size()));
		}

		protected override MatheOperator min(bool all, MatheOperator mo) {
			return fold(operandsOf(all, mo), '<');
		}

		protected override MatheOperator max(bool all, MatheOperator mo) {
			return fold(operandsOf(all, mo), '>');
		}

		protected override MatheOperator evaluate(string column) {
			return group.size() == 0 ? makeNull() : base.evaluate(column);
		}
	}
}

using System;
using System.Linq;
using antlr.collections;
using Parser.Item;
using Parser.Source;
using Parser.Util;
using Parser.Walker;

namespace Parser.Relative
{
	/// <summary>
	/// Tuples under one MetaData. Each relational operation returns a new relation, and the last
	/// one serves as the result set of the query.
	/// </summary>
	internal class Relation : IResultSet
	{
		private MetaData meta;
		private List tuples;
		/// <summary>
		/// Lists of tuples, once grouped; null before.
		/// </summary>
		private List groups;
		private int cursor = -1;

		private Relation(MetaData meta, List tuples, List groups = null) {
			this.meta = meta;
			this.tuples = tuples;
			this.groups = groups;
		}

		/// <summary>
		/// Several tables give their cross product, columns in FROM order.
		/// </summary>
		public static Relation from(DataSource source, AST clause) {
			List tables = new ArrayList();
			for (AST t = clause.getFirstChild(); t != null; t = t.getNextSibling())
				tables.add(t.getText());

			Relation r = null;
			Iterator ite = source.GetProviders(tables).iterator();
			while (ite.hasNext()) {
				IProvider p = (IProvider)ite.next();
				Relation q = new Relation(p.getMetaData(), p.getTuples());
				r = r == null ? q : r.times(q);
			}
			return r;
		}

		private Relation times(Relation q) {
			MetaData m = new MetaData(meta.names.Concat(q.meta.names).ToArray(), meta.types.Concat(q.meta.types).ToArray());
			List product = new ArrayList();
			Iterator a = tuples.iterator();
			while (a.hasNext()) {
				Tuple t = (Tuple)a.next();
				Iterator b = q.tuples.iterator();
				while (b.hasNext())
					product.add(new Tuple(m, t.values.Concat(((Tuple)b.next()).values).ToArray()));
			}
			return new Relation(m, product);
		}

		public Relation where(AST clause) {
			return new Relation(meta, filter(tuples, t => new TupleWalker((Tuple)t).where(clause)));
		}

		private static List filter(List items, Func<object, bool> keep) {
			List kept = new ArrayList();
			Iterator ite = items.iterator();
			while (ite.hasNext()) {
				object o = ite.next();
				if (keep(o))
					kept.add(o);
			}
			return kept;
		}

		/// <summary>
		/// Groups the tuples by the values of the clause's expressions, in order of first
		/// appearance, NULLs together.
		/// </summary>
		public Relation groupby(AST clause) {
			AST[] exprs = siblings(clause.getFirstChild());
			System.Collections.Generic.Dictionary<Tuple, List> index = new System.Collections.Generic.Dictionary<Tuple, List>();
			List grouped = new ArrayList();
			TupleWalker walker = new TupleWalker();
			Iterator ite = tuples.iterator();
			while (ite.hasNext()) {
				Tuple t = (Tuple)ite.next();
				walker.setTuple(t);
				Tuple key = new Tuple(meta, exprs.Select(x => walker.arith_expr(x)).ToArray());
				List group;
				if (!index.TryGetValue(key, out group)) {
					index[key] = group = new ArrayList();
					grouped.add(group);
				}
				group.add(t);
			}
			return new Relation(meta, tuples, grouped);
		}

		public Relation having(AST clause) {
			return new Relation(meta, tuples, filter(groupList(), g => new GroupWalker((List)g).having(clause)));
		}

		/// <summary>
		/// The groups; all tuples are one group where there is no GROUP BY.
		/// </summary>
		private List groupList() {
			if (groups != null)
				return groups;
			List all = new ArrayList();
			all.add(tuples);
			return all;
		}

		/// <summary>
		/// DISTINCT keeps the first of equal rows, NULLs being equal.
		/// </summary>
		public Relation select(AST tree) {
			AST e = tree.getFirstChild();
			bool distinct = e.Type == SqlWalkerTokenTypes.DISTINCT;
			if (distinct || e.Type == SqlWalkerTokenTypes.ALL)
				e = e.getNextSibling();
			Relation r = e.Type == SqlWalkerTokenTypes.ASTERISK ? this : project(tree, siblings(e));
			if (!distinct)
				return r;

			System.Collections.Generic.HashSet<Tuple> seen = new System.Collections.Generic.HashSet<Tuple>();
			return new Relation(r.meta, filter(r.tuples, t => seen.Add((Tuple)t)));
		}

		/// <summary>
		/// One column per SELECT_ELEMENT, named by the node's text and typed by TypeWalker. A row
		/// per tuple, or per group where the relation is grouped or the list holds an aggregate.
		/// </summary>
		private Relation project(AST tree, AST[] items) {
			AST[] exprs = items.Select(i => i.getFirstChild()).ToArray();
			TypeWalker types = new TypeWalker(meta);
			MetaData m = new MetaData(items.Select(i => i.getText()).ToArray(),
				exprs.Select(x => ((TypeInfo)types.arith_expr(x)).getCode()).ToArray());

			bool grouped = groups != null || TreeTailor.getSubTree(tree, SqlWalkerTokenTypes.GROUP_FUNCTION) != null;
			List rows = new ArrayList();
			Iterator ite = (grouped ? groupList() : tuples).iterator();
			while (ite.hasNext()) {
				object o = ite.next();
				Func<AST, MatheOperator> walk = grouped ? new GroupWalker((List)o).value : new TupleWalker((Tuple)o).arith_expr;
				rows.add(new Tuple(m, exprs.Select(walk).ToArray()));
			}
			return new Relation(m, rows);
		}

		/// <summary>
		/// Sorts the rows by the clause's items, stable, ASC unless DESC, NULL before any value.
		/// An INTEGER n is column n; other items are evaluated on the row.
		/// </summary>
		public Relation orderby(AST clause) {
			return orderby(clause, null);
		}

		/// <summary>
		/// As orderby(clause), but an item that the row can't evaluate, such as a column that is
		/// not selected or an aggregate, is evaluated on row i of ro: tuple i, or group i where ro
		/// is grouped.
		/// </summary>
		public Relation orderby(AST clause, Relation ro) {
			System.Collections.Generic.List<AST> items = new System.Collections.Generic.List<AST>();
			System.Collections.Generic.List<bool> desc = new System.Collections.Generic.List<bool>();
			for (AST e = clause.getFirstChild(); e != null; e = e.getNextSibling()) {
				if (e.Type == SqlWalkerTokenTypes.DESC) {
					desc[desc.Count - 1] = true;
				} else if (e.Type != SqlWalkerTokenTypes.ASC) {
					items.Add(e);
					desc.Add(false);
				}
			}
			MatheOperator[][] keys = new MatheOperator[tuples.size()][];
			for (int i = 0; i < keys.Length; i++)
				keys[i] = items.Select(e => key(e, i, ro)).ToArray();

			List sorted = new ArrayList();
			foreach (int i in Enumerable.Range(0, keys.Length).OrderBy(i => keys[i],
					System.Collections.Generic.Comparer<MatheOperator[]>.Create((a, b) => compare(a, b, desc))))
				sorted.add(tuples.get(i));
			return new Relation(meta, sorted);
		}

		private MatheOperator key(AST e, int i, Relation ro) {
			Tuple row = (Tuple)tuples.get(i);
			if (e.Type == SqlWalkerTokenTypes.INTEGER)
				return row.values[int.Parse(e.getText()) - 1];
			try {
				return new TupleWalker(row).arith_expr(e);
			} catch (SQLException) when (ro != null) {
				if (ro.groups != null)
					return new GroupWalker((List)ro.groups.get(i)).value(e);
				return new TupleWalker((Tuple)ro.tuples.get(i)).arith_expr(e);
			}
		}

		private static int compare(MatheOperator[] a, MatheOperator[] b, System.Collections.Generic.List<bool> desc) {
			for (int k = 0; k < a.Length; k++) {
				// NULL before any value
				int c = a[k].isNull() || b[k].isNull() ? b[k].isNull().CompareTo(a[k].isNull()) : (int)a[k].compare(b[k]);
				if (c != 0)
					return desc[k] ? -c : c;
			}
			return 0;
		}

		private static AST[] siblings(AST first) {
			System.Collections.Generic.List<AST> all = new System.Collections.Generic.List<AST>();
			for (AST e = first; e != null; e = e.getNextSibling())
				all.Add(e);
			return all.ToArray();
		}

		public IResultSet getResultSet() {
			return this;
		}

		public bool next() {
			return ++cursor < tuples.size();
		}

		public string getString(int column) {
			MatheOperator v = ((Tuple)tuples.get(cursor)).values[column];
			return v.isNull() ? null : v.text();
		}

		public MetaData getMetaData() {
			return meta;
		}
	}
}

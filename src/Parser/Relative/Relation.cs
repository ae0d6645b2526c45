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
			TupleWalker walker = new TupleWalker();
			List kept = new ArrayList();
			Iterator ite = tuples.iterator();
			while (ite.hasNext()) {
				Tuple t = (Tuple)ite.next();
				walker.setTuple(t);
				if (walker.where(clause))
					kept.add(t);
			}
			return new Relation(meta, kept);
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
			List kept = new ArrayList();
			Iterator ite = groupList().iterator();
			while (ite.hasNext()) {
				List group = (List)ite.next();
				if (new GroupWalker(group).having(clause))
					kept.add(group);
			}
			return new Relation(meta, tuples, kept);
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
		/// One column per SELECT_ELEMENT, named by the node's text and typed by TypeWalker. A row
		/// per tuple, or per group where the relation is grouped or the list holds an aggregate.
		/// </summary>
		public Relation select(AST tree) {
			AST e = tree.getFirstChild();
			if (e.Type == SqlWalkerTokenTypes.DISTINCT || e.Type == SqlWalkerTokenTypes.ALL)
				e = e.getNextSibling();
			if (e.Type == SqlWalkerTokenTypes.ASTERISK)
				return this;

			AST[] items = siblings(e);
			AST[] exprs = items.Select(i => i.getFirstChild()).ToArray();
			TypeWalker types = new TypeWalker(meta);
			MetaData m = new MetaData(items.Select(i => i.getText()).ToArray(),
				exprs.Select(x => ((TypeInfo)types.arith_expr(x)).getCode()).ToArray());

			List rows = new ArrayList();
			if (groups != null || TreeTailor.getSubTree(tree, SqlWalkerTokenTypes.GROUP_FUNCTION) != null) {
				Iterator groupIte = groupList().iterator();
				while (groupIte.hasNext()) {
					GroupWalker walker = new GroupWalker((List)groupIte.next());
					rows.add(new Tuple(m, exprs.Select(x => walker.value(x)).ToArray()));
				}
			} else {
				TupleWalker walker = new TupleWalker();
				Iterator ite = tuples.iterator();
				while (ite.hasNext()) {
					walker.setTuple((Tuple)ite.next());
					rows.add(new Tuple(m, exprs.Select(x => walker.arith_expr(x)).ToArray()));
				}
			}
			return new Relation(m, rows);
		}

		public Relation orderby(AST clause) {
			throw new SQLException("ORDER BY is not supported yet");
		}

		public Relation orderby(AST clause, Relation ro) {
			throw new SQLException("ORDER BY is not supported yet");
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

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
		private int cursor = -1;

		private Relation(MetaData meta, List tuples) {
			this.meta = meta;
			this.tuples = tuples;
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

		public Relation groupby(AST clause) {
			throw new SQLException("GROUP BY is not supported yet");
		}

		public Relation having(AST clause) {
			throw new SQLException("HAVING is not supported yet");
		}

		/// <summary>
		/// One column per SELECT_ELEMENT, named by the node's text and typed by TypeWalker.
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

			TupleWalker walker = new TupleWalker();
			List rows = new ArrayList();
			Iterator ite = tuples.iterator();
			while (ite.hasNext()) {
				walker.setTuple((Tuple)ite.next());
				rows.add(new Tuple(m, exprs.Select(x => walker.arith_expr(x)).ToArray()));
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

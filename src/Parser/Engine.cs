using System;
using System.IO;
using Parser.Util;
using Parser.Item;
using Parser.Relative;
using Parser.Source;
using Parser.Walker;
using antlr;
using antlr.collections;

namespace Parser
{
	/// <summary>
	/// Pipline to execute queries. It initializes the DataSource and allows to execute the query with method Query().
	/// The Source can be an xml file, a stored snapshot, or the realtime data source. The first
	/// step of executing a query is creation of the Relation with introducing the sql grammar in the ANTLR Parser. Every
	/// step on the grammar tree returns a new relation by a relative operator. Table, Select, Where, Grouping, Having and OrderBy
	/// can be distingushed.
	/// F(From) W(Where) G(Group) H(Having) S(Select) O(OrderBy).
	/// default relative operators evaluate in: F - W - G - H - S - O.
	/// </summary>
	public class Engine
	{
		DataSource source;

		/// <summary>
		/// Zero or above picks a stored snapshot by number, -1 picks live collection, and anything
		/// else is rejected with error code 3.
		/// </summary>
		public Engine(int sourceID) {
			if (sourceID >= 0) 
				source = new global::Source.Provider.DefaultSource(sourceID);
			else
				if (sourceID == -1) 
					source = new global::Source.Provider.RealtimeSource();
				else
					throw new SQLException("no such data source", 3);
		}

		public Engine(string xml) {
			source = new global::Source.Provider.FileSource(xml);
		}

		/// <summary>
		/// operation projection
		/// </summary>
		static Relation selectWalker(Relation r, AST root) {
			AST tree = TreeTailor.getSubTree(root, SqlWalkerTokenTypes.SELECT_EXPR);
			return r.select(tree);
		}

		// operation selection
		static Relation whereWalker(Relation r, AST tree) {
			AST clause = TreeTailor.getSubTree(tree, SqlWalkerTokenTypes.WHERE_CONDITION);
			if (clause != null)
				return r.where(clause);

			return r;
		}

		static Relation groupWalker(Relation r, AST tree) {
			AST clause = TreeTailor.getSubTree(tree, SqlWalkerTokenTypes.GROUP_CONDITION);
			if (clause != null)
				return r.groupby(clause);

			return r;
		}

		static Relation havingWalker(Relation r, AST tree) {
			AST clause = TreeTailor.getSubTree(tree, SqlWalkerTokenTypes.HAVING_CONDITION);
			if (clause != null)
				return r.having(clause);

			return r;
		}

		static Relation fromWalker(DataSource source, AST tree) {
			AST clause = TreeTailor.getSubTree(tree, SqlWalkerTokenTypes.FROM_LIST);
			return Relation.from(source, clause);
		}
		

		/// <summary>
		/// Returns 0 when rows are ordered within the projection (ORDER BY a column number, or
		/// SELECT DISTINCT), 1 when the order needs the unprojected relation, and -1 when the tree
		/// lacks the expected nodes.
		/// </summary>
		static int getOrderType(AST tree) {
			AST literal = TreeTailor.getSubTree(tree, SqlWalkerTokenTypes.ORDER_CONDITION);
			// order by number
			try {
				// With no ORDER BY, literal is null and this throws, so the catch yields -1.
				AST num = literal.getFirstChild();
				if (num.Type == SqlWalkerTokenTypes.INTEGER)
					return 0;
			} catch (Exception){
				return -1;
			}

			AST select = TreeTailor.getSubTree(tree, SqlWalkerTokenTypes.SELECT_EXPR);
			// order by order of selections
			try {
				AST sel = select.getFirstChild();
				if (sel.Type == SqlWalkerTokenTypes.DISTINCT)
					return 0;
			} catch (Exception) {
				return -1;
			}
			
			// order by non-selection 
			return 1;
		}

		/// <summary>
		/// ro is the relation before projection and rs after; ordering by non-selected columns
		/// needs ro, because rs no longer holds them.
		/// </summary>
		static Relation orderWalker(Relation ro, Relation rs, AST tree) {
			AST clause = TreeTailor.getSubTree(tree, SqlWalkerTokenTypes.ORDER_CONDITION);
			if (clause != null) {
				int order_type = getOrderType(tree);
				switch(order_type) {
					case 0: 
						return rs.orderby(clause); 
					case 1: 
						return rs.orderby(clause, ro); 
					default: 
						throw new SQLException("Unknow order by type");
				}
			}
			return rs;
		}

		/// <summary>
		/// Clauses run in the order from, where, group, having, select, order; HAVING needs the
		/// groups and ORDER BY may need pre-projection columns, so the order matters.
		/// </summary>
		static Relation execute(DataSource source, String sql) {
			try {
				TextReader reader = new StringReader(sql);
				SqlLexer lexer = new SqlLexer(reader);
				SqlParser parser = new SqlParser(lexer);
				
				parser.start_rule();
				AST tree = parser.getAST();
				Relation r = fromWalker(source, tree);
				r = whereWalker(r, tree);
				r = groupWalker(r, tree);
				r = havingWalker(r, tree);

				Relation rs = selectWalker(r, tree); // projection
				rs = orderWalker(r, rs, tree);

				return rs;
			} catch(SQLException) {
				throw;
			} catch(antlr.TokenStreamException e) {
				throw new SQLException(e.Message);
			} catch(antlr.RecognitionException e) {
				throw new SQLException(e.Message);
			} catch(Exception){
				throw new SQLException();
			}
		}

		/// <summary>
		/// execute the given sql-query
		/// </summary>
		/// <param name="sql">an sql-string</param>
		/// <returns>ResultSet with reference to every field of every tuple from the resulting relation</returns>
		public IResultSet Query(String sql) {
			return execute(source, sql).getResultSet();
		}

	}
}

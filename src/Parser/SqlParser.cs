/*
 * Turns one SELECT statement into a tree whose SELECT_STATEMENT root holds SELECT_EXPR and
 * FROM_LIST, then any WHERE_CONDITION, GROUP_CONDITION, HAVING_CONDITION and ORDER_CONDITION in
 * that order. start_rule must run before getAST, since it reads the first token and builds the
 * tree. One token of lookahead sits in token and the most recently consumed one in last. la only
 * peeks, accept consumes on a match, and match consumes or throws RecognitionException.
 * Expressions descend from OR through AND, NOT, comparison, sum, product and unary to primary.
 */
using System;
using antlr;
using antlr.collections;
using Parser.Item;
using static Parser.Walker.SqlWalkerTokenTypes;

namespace Parser
{
	/// <summary>
	/// Recursive descent over SqlLexer's tokens, building the tree that the SqlWalker family walks.
	/// One precedence chain serves conditions and values alike: the walkers refuse a condition
	/// where a value belongs, and a value where a condition belongs.
	/// </summary>
	internal class SqlParser
	{
		private TokenStream lexer;
		private SqlToken token, last;
		private AST tree;

		public SqlParser(TokenStream lexer) {
			this.lexer = lexer;
		}

		public void start_rule() {
			// Primes the lookahead that la, accept and match inspect; until then token is null.
			token = (SqlToken)lexer.nextToken();
			tree = statement();
		}

		public AST getAST() {
			return tree;
		}

		private AST statement() {
			AST root = node(SELECT_STATEMENT, match(SELECT).getText());
			AST list = node(SELECT_EXPR, "");
			// A leading ALL or DISTINCT becomes the first child of SELECT_EXPR, which
			// Relation.select checks before reading the items.
			if (la(ALL) || la(DISTINCT))
				list.addChild(leaf(next()));
			if (la(ASTERISK))
				list.addChild(leaf(next()));
			else
				do list.addChild(element()); while (accept(COMMA));
			root.addChild(list);

			AST from = node(FROM_LIST, match(FROM).getText());
			do from.addChild(table()); while (accept(COMMA));
			root.addChild(from);

			// Each clause is optional but accepted only in this order; a clause out of order is
			// left over and fails at match(EOF).
			if (accept(WHERE))
				root.addChild(node(WHERE_CONDITION, "where", expression()));
			if (accept(GROUP)) {
				AST group = node(GROUP_CONDITION, match(BY).getText());
				do group.addChild(expression()); while (accept(COMMA));
				root.addChild(group);
			}
			if (accept(HAVING))
				root.addChild(node(HAVING_CONDITION, "having", expression()));
			if (accept(ORDER)) {
				AST order = node(ORDER_CONDITION, match(BY).getText());
				do {
					order.addChild(expression());
					// ASC or DESC becomes a sibling leaf right after its expression, so
					// Relation.orderby applies it to the item before it.
					if (la(ASC) || la(DESC))
						order.addChild(leaf(next()));
				} while (accept(COMMA));
				root.addChild(order);
			}
			// One trailing semicolon is allowed; nothing may follow it.
			accept(SEMICOLON);
			match(EOF);
			return root;
		}

		/// <summary>
		/// Named by its alias, else by the item as written.
		/// </summary>
		private AST element() {
			SqlToken first = token;
			AST e = expression();
			// The name spans the source text from the item's first token to the end of its last
			// consumed one, so "a+1" in SELECT a+1 FROM t yields "a+1".
			string name = first.sql.Substring(first.start, last.end - first.start);
			// An alias may follow with or without AS; a bare identifier right after the expression
			// counts as one.
			if (accept(AS) || la(NON_QUOTED_IDENTIFIER) || la(QUOTED_IDENTIFIER))
				name = unquote(identifier());
			return node(SELECT_ELEMENT, name, e);
		}

		private AST table() {
			string name = unquote(identifier());
			// Parts are joined with dots after each is unquoted, so sys."cpu" gives sys.cpu.
			while (accept(DOT))
				name += "." + unquote(identifier());
			return node(DISPLAY_TABLE, name);
		}

		private AST expression() {
			return binary(conjunction, OR);
		}

		private AST conjunction() {
			return binary(negation, AND);
		}

		private AST negation() {
			// NOT recurses, so NOT NOT x nests, and it wraps a whole comparison: NOT a = b negates
			// a = b.
			return la(NOT) ? node(NOT, next().getText(), negation()) : comparison();
		}

		private AST comparison() {
			AST a = sum();
			// Only one comparison operator is taken per level; in a = b = c the second = is left
			// over and fails at a later match.
			if (la(EQ) || la(NE) || la(LI) || la(GT) || la(LE) || la(GE)) {
				SqlToken op = next();
				return node(op.Type, op.getText(), a, sum());
			}
			if (accept(IS)) {
				bool not = accept(NOT);
				match(NULL);
				return node(not ? IS_NOT_NULL : IS_NULL, not ? "is not null" : "is null", a);
			}
			// A NOT that is not followed by LIKE makes match(LIKE) throw.
			bool negated = accept(NOT);
			if (!negated && !la(LIKE))
				return a;
			match(LIKE);
			AST like = node(negated ? NOT_LIKE : LIKE, negated ? "not like" : "like", a, sum());
			// ESCAPE adds the keyword leaf and then a string literal leaf as the third and fourth
			// children.
			if (la(ESCAPE)) {
				like.addChild(leaf(next()));
				like.addChild(leaf(la(UNICODE_LITERAL) ? next() : match(ASCII_LITERAL)));
			}
			return like;
		}

		private AST sum() {
			return binary(product, PLUS, MINUS);
		}

		private AST product() {
			return binary(unary, ASTERISK, DIVIDE);
		}

		private AST unary() {
			if (!la(PLUS) && !la(MINUS))
				return primary();
			SqlToken sign = next();
			// Signs nest by recursion, so --x is UNARY_MINUS over UNARY_MINUS.
			return node(sign.Type == MINUS ? UNARY_MINUS : UNARY_PLUS, sign.getText(), unary());
		}

		private AST primary() {
			switch (token.Type) {
			case LPAREN:
				next();
				AST e = expression();
				match(RPAREN);
				return e;
			case INTEGER: case REAL: case HEX_LITERAL: case ASCII_LITERAL: case UNICODE_LITERAL: case NULL:
				return leaf(next());
			case COUNT: case SUM: case AVG: case MIN: case MAX:
				return aggregate();
			}
			AST id = leaf(identifier());
			if (!la(DOT))
				return id;
			// A dotted column needs exactly three parts, as in sys.cpu.load; a.b alone fails at
			// match(DOT). The node holds the five leaves id, dot, id, dot, id.
			return node(DISPLAY_COLUMN, "", id, leaf(next()), leaf(identifier()), leaf(match(DOT)), leaf(identifier()));
		}

		/// <summary>
		/// COUNT(x) without a quantifier gets an ALL leaf, which SqlWalker's count_function needs.
		/// </summary>
		private AST aggregate() {
			SqlToken f = next();
			AST function = leaf(f);
			match(LPAREN);
			// COUNT(*) takes the asterisk leaf and no expression; for other functions primary
			// reaches identifier on * and throws.
			if (f.Type == COUNT && la(ASTERISK)) {
				function.addChild(leaf(next()));
			} else {
				if (la(ALL) || la(DISTINCT))
					function.addChild(leaf(next()));
				else if (f.Type == COUNT)
					function.addChild(node(ALL, "all"));
				function.addChild(expression());
			}
			match(RPAREN);
			return node(GROUP_FUNCTION, f.getText(), function);
		}

		private AST binary(Func<AST> operand, params int[] operators) {
			AST a = operand();
			// Operators at one level chain to the left: a - b - c builds MINUS(MINUS(a, b), c).
			while (Array.IndexOf(operators, token.Type) >= 0) {
				SqlToken op = next();
				a = node(op.Type, op.getText(), a, operand());
			}
			return a;
		}

		private bool la(int type) {
			return token.Type == type;
		}

		private SqlToken next() {
			// last is what element reads to find where an item's text ends.
			last = token;
			token = (SqlToken)lexer.nextToken();
			return last;
		}

		private bool accept(int type) {
			if (!la(type))
				return false;
			next();
			return true;
		}

		private SqlToken match(int type) {
			if (!la(type))
				throw new RecognitionException(la(EOF) ? "unexpected end of statement" : "unexpected token: " + token.getText());
			return next();
		}

		private SqlToken identifier() {
			return la(QUOTED_IDENTIFIER) ? next() : match(NON_QUOTED_IDENTIFIER);
		}

		private static string unquote(Token t) {
			// Strips double quotes or brackets and undoes doubling: [a]]b] gives a]b, and an
			// unquoted name passes unchanged.
			return new StringItem(t.getText(), "\"[]").stringValue();
		}

		private static AST leaf(Token t) {
			return new CommonAST(t.Type, t.getText());
		}

		private static AST node(int type, string text, params AST[] children) {
			AST n = new CommonAST(type, text);
			foreach (AST child in children)
				n.addChild(child);
			return n;
		}
	}
}

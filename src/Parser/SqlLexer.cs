using System;
using System.IO;
using antlr;
using Parser.Walker;
using static Parser.Walker.SqlWalkerTokenTypes;

namespace Parser
{
	/// <summary>
	/// A token that knows where it stands in the statement, so that the parser can name a select
	/// item as it was written.
	/// </summary>
	internal class SqlToken : Token
	{
		internal readonly string sql;
		internal readonly int start, end;

		public SqlToken(int type, string sql, int start, int end) : base(type, sql.Substring(start, end - start)) {
			this.sql = sql;
			this.start = start;
			this.end = end;
		}
	}

	/// <summary>
	/// Splits a statement into tokens typed by SqlWalkerTokenTypes. Keywords are read in any case;
	/// literals and quoted identifiers keep their quotes.
	/// </summary>
	internal class SqlLexer : TokenStream
	{
		private string sql;
		private int pos;

		public SqlLexer(TextReader reader) {
			sql = reader.ReadToEnd();
		}

		public Token nextToken() {
			skipBlanks();
			int start = pos, type;
			if (pos >= sql.Length)
				return new SqlToken(EOF, sql, pos, pos);

			char c = sql[pos];
			if ((c == 'N' || c == 'n') && at(1) == '\'') {
				pos++;
				quoted('\'');
				type = UNICODE_LITERAL;
			} else if (char.IsLetter(c) || c == '_') {
				while (char.IsLetterOrDigit(at(0)) || at(0) == '_')
					pos++;
				type = keyword(sql.Substring(start, pos - start));
			} else if (c == '\'') {
				quoted('\'');
				type = ASCII_LITERAL;
			} else if (c == '"' || c == '[') {
				quoted(c == '"' ? '"' : ']');
				type = QUOTED_IDENTIFIER;
			} else if (char.IsAsciiDigit(c)) {
				type = number();
			} else {
				type = symbol();
			}
			return new SqlToken(type, sql, start, pos);
		}

		private char at(int offset) {
			return pos + offset < sql.Length ? sql[pos + offset] : '\0';
		}

		private void skipBlanks() {
			while (pos < sql.Length) {
				if (char.IsWhiteSpace(sql[pos])) {
					pos++;
				} else if (sql[pos] == '-' && at(1) == '-') {
					int end = sql.IndexOf('\n', pos);
					pos = end < 0 ? sql.Length : end;
				} else if (sql[pos] == '/' && at(1) == '*') {
					int end = sql.IndexOf("*/", pos + 2, StringComparison.Ordinal);
					if (end < 0)
						throw new TokenStreamException("unterminated comment");
					pos = end + 2;
				} else {
					return;
				}
			}
		}

		/// <summary>
		/// Reads from the opening quote past the closing one; a doubled closing quote stands for one.
		/// </summary>
		private void quoted(char close) {
			for (pos++; pos < sql.Length; pos++) {
				if (sql[pos] == close && at(1) != close) {
					pos++;
					return;
				}
				if (sql[pos] == close)
					pos++;
			}
			throw new TokenStreamException("unterminated string: missing " + close);
		}

		/// <summary>
		/// The keywords are the token names that SqlWalker spells in lower case, select to as.
		/// </summary>
		private static int keyword(string word) {
			int type = Array.IndexOf(SqlWalker.tokenNames_, "\"" + word.ToLowerInvariant() + "\"", SELECT, AS - SELECT + 1);
			return type < 0 ? NON_QUOTED_IDENTIFIER : type;
		}

		private int number() {
			if (sql[pos] == '0' && (at(1) == 'x' || at(1) == 'X') && char.IsAsciiHexDigit(at(2))) {
				pos += 2;
				while (char.IsAsciiHexDigit(at(0)))
					pos++;
				return HEX_LITERAL;
			}
			int type = INTEGER;
			digits();
			if (at(0) == '.' && char.IsAsciiDigit(at(1))) {
				pos++;
				digits();
				type = REAL;
			}
			if ((at(0) == 'e' || at(0) == 'E') && (char.IsAsciiDigit(at(1)) || (at(1) == '+' || at(1) == '-') && char.IsAsciiDigit(at(2)))) {
				pos += 2;
				digits();
				type = REAL;
			}
			return type;
		}

		private void digits() {
			while (char.IsAsciiDigit(at(0)))
				pos++;
		}

		private int symbol() {
			int i = Array.IndexOf(new string[] { "<>", "!=", "<=", ">=" }, sql.Substring(pos, Math.Min(2, sql.Length - pos)));
			if (i >= 0) {
				pos += 2;
				return new int[] { NE, NE, LE, GE }[i];
			}
			i = "=<>+-*/(),.;".IndexOf(sql[pos]);
			if (i < 0)
				throw new TokenStreamException("unexpected character: " + sql[pos]);
			pos++;
			return new int[] { EQ, LI, GT, PLUS, MINUS, ASTERISK, DIVIDE, LPAREN, RPAREN, COMMA, DOT, SEMICOLON }[i];
		}
	}
}

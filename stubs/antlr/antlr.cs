// Stand-in for ANTLR 2.7's C# runtime, which no package registry here serves: a small replacement
// written from this project's calls, holding only the members that the project uses.
using System;

namespace antlr.collections
{
	public interface AST
	{
		int Type { get; }
		string getText();
		AST getFirstChild();
		AST getNextSibling();
		void addChild(AST child);
	}
}

namespace antlr.collections.impl
{
	/// <summary>
	/// Empty here, whereas ANTLR's BitSet holds a set of bits.
	/// </summary>
	public class BitSet {}
}

namespace antlr
{
	using antlr.collections;

	public class ANTLRHashString {}
	/// <summary>
	/// Empty here, whereas ANTLR's ASTFactory creates tree nodes.
	/// </summary>
	public class ASTFactory {}
	public class ASTPair {}

	public class CommonAST : AST
	{
		private int type;
		private string text;
		private CommonAST down, right;

		public CommonAST(int type, string text) {
			this.type = type;
			this.text = text;
		}

		public int Type { get { return type; } }
		public string getText() { return text; }
		public AST getFirstChild() { return down; }
		public AST getNextSibling() { return right; }

		public void addChild(AST child) {
			if (down == null) {
				down = (CommonAST)child;
				return;
			}
			CommonAST last = down;
			while (last.right != null)
				last = last.right;
			last.right = (CommonAST)child;
		}
	}

	public class Token
	{
		private int type;
		private string text;

		public Token(int type, string text) {
			this.type = type;
			this.text = text;
		}

		public int Type { get { return type; } }
		public string getText() { return text; }
	}

	public interface TokenStream
	{
		Token nextToken();
	}

	public class TreeParser
	{
		/// <summary>
		/// Stands for a missing node, so that a switch on its type (NULL_TREE_LOOKAHEAD) can see it.
		/// </summary>
		public static readonly AST ASTNULL = new CommonAST(3, "end of subtree");
		protected string[] tokenNames;
		protected AST retTree_;

		/// <summary>
		/// Throws with a plain text message, whereas ANTLR builds its MismatchedTokenException from
		/// the token names, the node and the expected type.
		/// </summary>
		protected void match(AST t, int ttype) {
			if (t == null || t == ASTNULL || t.Type != ttype)
				throw new MismatchedTokenException("unexpected node: " + (t == null ? "end of subtree" : t.getText()));
		}
	}

	public class ANTLRException : Exception
	{
		public ANTLRException(string message) : base(message) {}
	}

	public class RecognitionException : ANTLRException
	{
		public RecognitionException(string message) : base(message) {}
	}

	public class TokenStreamException : ANTLRException
	{
		public TokenStreamException(string message) : base(message) {}
	}

	public class NoViableAltException : RecognitionException
	{
		public NoViableAltException(AST t) : base("unexpected node: " + t.getText()) {}
	}

	public class MismatchedTokenException : RecognitionException
	{
		public MismatchedTokenException(string message) : base(message) {}
	}

	public class SemanticException : RecognitionException
	{
		public SemanticException(string message) : base(message) {}
	}
}

/*
 * Evaluates an SQL expression tree one node at a time. logical_expr handles AND, OR and NOT and
 * passes comparisons to comp_exp. comp_exp compares values built by arith_expr, which calls
 * unary_expr and then atom_expr to reach constants, identifiers, aggregates and three-part column
 * names. Each rule reads the node it is given and stores the next sibling in retTree_; the caller
 * must pick that up before it calls another rule. Leaf values come from protected virtual hooks
 * that return null here, so a subclass supplies the MatheOperator objects, and comparison and
 * arithmetic are done by MatheOperator methods.
 */
namespace Parser.Walker
{
	using System;
	
	using BitSet             = antlr.collections.impl.BitSet;
	using AST                = antlr.collections.AST;
	using RecognitionException           = antlr.RecognitionException;
	using ANTLRException                 = antlr.ANTLRException;
	using NoViableAltException           = antlr.NoViableAltException;
	using MismatchedTokenException       = antlr.MismatchedTokenException;
	using SemanticException               = antlr.SemanticException;
	using Token                          = antlr.Token;
	using TokenStream                    = antlr.TokenStream;
	using ANTLRHashString                = antlr.ANTLRHashString;
	using ASTFactory                     = antlr.ASTFactory;
	using ASTPair                        = antlr.ASTPair;
	using TreeParser           = antlr.TreeParser;
	
using Parser.Item;

internal 	class SqlWalker : TreeParser	
{
	/// <summary>
	/// Token type codes that the switch statements test against node.Type. Each value is also the
	/// index of its entry in tokenNames_, e.g. SELECT = 24 matches the entry "select" at index 24.
	/// </summary>
	public const int EOF = 1;
	/// <summary>
	/// A rule that gets a null node replaces it with ASTNULL, which reports this type. The LIKE
	/// branches of comp_exp use this to detect that no ESCAPE clause follows.
	/// </summary>
	public const int NULL_TREE_LOOKAHEAD = 3;
	public const int SELECT_STATEMENT = 4;
	public const int SELECT_LIST = 5;
	public const int SELECT_ELEMENT = 6;
	public const int SELECT_EXPR = 7;
	public const int SELECT_ITEM = 8;
	public const int FROM_LIST = 9;
	public const int WHERE_CONDITION = 10;
	public const int SQL_IDENTIFIER = 11;
	public const int SQL_LITERAL = 12;
	public const int GROUP_FUNCTION = 13;
	public const int GROUP_CONDITION = 14;
	public const int GROUP_ELEMENT = 15;
	public const int ORDER_CONDITION = 16;
	public const int HAVING_CONDITION = 17;
	public const int TABLE_COLUMNS = 18;
	public const int DISPLAY_TABLE = 19;
	public const int DISPLAY_COLUMN = 20;
	public const int SEMICOLON = 21;
	public const int LPAREN = 22;
	public const int RPAREN = 23;
	public const int SELECT = 24;
	public const int ALL = 25;
	public const int DISTINCT = 26;
	public const int ASTERISK = 27;
	public const int COMMA = 28;
	public const int WHERE = 29;
	public const int ORDER = 30;
	public const int BY = 31;
	public const int INTEGER = 32;
	public const int ASC = 33;
	public const int DESC = 34;
	public const int GROUP = 35;
	public const int HAVING = 36;
	public const int OR = 37;
	public const int AND = 38;
	public const int NOT = 39;
	public const int EQ = 40;
	public const int NE = 41;
	public const int LI = 42;
	public const int GT = 43;
	public const int LE = 44;
	public const int GE = 45;
	public const int IS = 46;
	public const int NULL = 47;
	public const int LIKE = 48;
	public const int ESCAPE = 49;
	public const int PLUS = 50;
	public const int MINUS = 51;
	public const int DIVIDE = 52;
	public const int FROM = 53;
	public const int DOT_STAR = 54;
	public const int DOT = 55;
	public const int COUNT = 56;
	public const int AVG = 57;
	public const int MAX = 58;
	public const int MIN = 59;
	public const int SUM = 60;
	public const int AS = 61;
	public const int UNICODE_LITERAL = 62;
	public const int ASCII_LITERAL = 63;
	public const int NON_QUOTED_IDENTIFIER = 64;
	public const int QUOTED_IDENTIFIER = 65;
	public const int REAL = 66;
	public const int HEX_LITERAL = 67;
	public const int ANY = 68;
	public const int CLOSE = 69;
	public const int COLUMN = 70;
	public const int IS_NULL = 71;
	public const int IS_NOT_NULL = 72;
	public const int NOT_LIKE = 73;
	public const int UNARY_MINUS = 74;
	public const int UNARY_PLUS = 75;
	public const int COLON = 76;
	public const int WS = 77;
	public const int SINGLE_LINE_COMMENT = 78;
	public const int MULTI_LINE_COMMENT = 79;
	public const int LETTER = 80;
	public const int DIGIT = 81;
	public const int EXPONENT = 82;
	public const int NUMBER = 83;

/// <summary>
/// Hook for COUNT. count_function passes all = true with a null operand for COUNT(*), all = true
/// with the operand for ALL, and all = false for DISTINCT.
/// </summary>
protected virtual MatheOperator  count(bool all, MatheOperator mo) {
	return null; 
}
/// <summary>
/// Hook for SUM. atom_expr passes all = false only when a DISTINCT quantifier was present. ALL and
/// a missing quantifier both give true.
/// </summary>
protected virtual MatheOperator  sum(bool all, MatheOperator mo) {
	return null; 
}

protected virtual MatheOperator  avg(bool all, MatheOperator mo) {
	return null; 
}

protected virtual MatheOperator  min(bool all, MatheOperator mo) {
	return null; 
}

protected virtual MatheOperator  max(bool all, MatheOperator mo) {
	return null; 
}

/// <summary>
/// Hook that resolves a column. It receives a bare identifier's value, a SELECT_ITEM node's text,
/// or the dotted name built by displayed_column.
/// </summary>
protected virtual MatheOperator  evaluate(string column) {
	return null; 
}

/// <summary>
/// Receives the text of a GROUP_ELEMENT node. The node has no children, so nothing else is read.
/// </summary>
protected virtual MatheOperator  groupID(string gID) {
	return null;
}

/// <summary>
/// Receives decimal INTEGER tokens and HEX_LITERAL tokens, both already converted to int by
/// constant.
/// </summary>
protected virtual MatheOperator  makeInt(int i) {
	return null; 
}

protected virtual MatheOperator  makeFloat(float f) {
	return null;
}

protected virtual MatheOperator  makeNull() {
	return null; 
}

/// <summary>
/// string_literal passes "'" as delim for both literal kinds. For a UNICODE_LITERAL, text has
/// already lost its first character.
/// </summary>
protected virtual MatheOperator  makeString(string text, string delim) {
	return null;
}
/// <summary>
/// Sets the inherited tokenNames so that error messages can show token names instead of bare
/// numbers.
/// </summary>
public SqlWalker() {
	tokenNames = tokenNames_;
}

	/// <summary>
	/// Returns the truth value of a condition subtree and sets retTree_ to the node after it.
	/// </summary>
	public  bool  logical_expr(antlr.collections.AST _t) {
		
		
		bool a;
		bool c1 ;
		bool c2 ;
		
		// A null node becomes ASTNULL, whose type matches no case here. The default branch then
		// throws NoViableAltException instead of a NullReferenceException.
		if(null == _t)
			_t = antlr.TreeParser.ASTNULL;
		switch ( _t.Type )
		{
		case AND:
		{
			// Keeps the operator node so the walk can come back to it after its children and move
			// on to its sibling. retTree_ then points past the whole subtree.
			AST parent = _t;
			match(_t,AND);
			_t = _t.getFirstChild();
			// Both children are walked before the results are combined, so every hook in the
			// right-hand subtree runs even when c1 is already false. Skipping the second call
			// would also leave _t short of the subtree's end. Example: for AND(EQ(a,1), GT(b,2)),
			// the first call returns with retTree_ on the GT node, and the second call starts
			// there.
			c1=logical_expr(_t);
			_t = retTree_;
			c2=logical_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  c1 && c2 ; 
			break;
		}
		case OR:
		{
			AST parent = _t;
			match(_t,OR);
			_t = _t.getFirstChild();
			c1=logical_expr(_t);
			_t = retTree_;
			c2=logical_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  c1 || c2 ; 
			break;
		}
		// NOT has exactly one child condition.
		case NOT:
		{
			AST parent = _t;
			match(_t,NOT);
			_t = _t.getFirstChild();
			c1=logical_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  !c1 ; 
			break;
		}
		// For comparison nodes the current node is handed over unmatched, because comp_exp matches
		// the operator itself.
		case EQ:
		case NE:
		case LI:
		case GT:
		case LE:
		case GE:
		case LIKE:
		case IS_NULL:
		case IS_NOT_NULL:
		case NOT_LIKE:
		{
			a=comp_exp(_t);
			_t = retTree_;
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(_t);
		}
		 }
		// Callers read this value to find where to continue.
		retTree_ = _t;
		return a;
	}
	
	/// <summary>
	/// Evaluates a single comparison by walking its operand subtrees with arith_expr and calling
	/// the matching MatheOperator method on the left operand.
	/// </summary>
	public  bool  comp_exp(antlr.collections.AST _t) {
		 bool   a ;
		Parser.Item.MatheOperator o1 ;
		Parser.Item.MatheOperator o2 ;
		// Stays null unless an ESCAPE clause is found, and is then passed to like as it is.
		Parser.Item.MatheOperator escape = null;
		
		
		if(null == _t)
			_t = antlr.TreeParser.ASTNULL;
		switch ( _t.Type )
		{
		case EQ:
		{
			AST parent = _t;
			match(_t,EQ);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  o1.eq(o2) ; 
			break;
		}
		case NE:
		{
			AST parent = _t;
			match(_t,NE);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  o1.ne(o2) ; 
			break;
		}
		case LI:
		{
			AST parent = _t;
			match(_t,LI);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  o1.lt(o2) ; 
			break;
		}
		case GT:
		{
			AST parent = _t;
			match(_t,GT);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  o1.gt(o2) ; 
			break;
		}
		case LE:
		{
			AST parent = _t;
			match(_t,LE);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  o1.le(o2) ; 
			break;
		}
		case GE:
		{
			AST parent = _t;
			match(_t,GE);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  o1.ge(o2) ; 
			break;
		}
		case LIKE:
		{
			AST parent = _t;
			match(_t,LIKE);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			{
			// After the two operands there may be an ESCAPE sibling. With no further sibling, _t
			// becomes ASTNULL and takes the empty case. Any other node throws.
			if (_t == null) _t = ASTNULL;
			switch ( _t.Type )
			{
			case ESCAPE:
			{
				// The ESCAPE node has no children. The escape literal is the next sibling after
				// it, not a child.
				match(_t,ESCAPE);
				_t = _t.getNextSibling();
				// The escape must be a unicode or ASCII string literal. A number or identifier
				// here reaches string_literal's default branch and throws.
				escape=string_literal(_t);
				_t = retTree_;
				break;
			}
			case NULL_TREE_LOOKAHEAD:
			{
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(_t);
			}
			}
			}
			_t = parent;
			_t = _t.getNextSibling();
			 // The third argument is true here and false in the NOT_LIKE branch. Otherwise the two
			 // branches read the same shape.
			 a =  o1.like(o2, escape, true) ; 
			break;
		}
		case NOT_LIKE:
		{
			AST parent = _t;
			match(_t,NOT_LIKE);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			{
			if (_t == null) _t = ASTNULL;
			switch ( _t.Type )
			{
			case ESCAPE:
			{
				match(_t,ESCAPE);
				_t = _t.getNextSibling();
				escape=string_literal(_t);
				_t = retTree_;
				break;
			}
			case NULL_TREE_LOOKAHEAD:
			{
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(_t);
			}
			}
			}
			_t = parent;
			_t = _t.getNextSibling();
			 a =  o1.like(o2, escape, false) ; 
			break;
		}
		// IS_NULL and IS_NOT_NULL each have a single operand, and both use isNull, with
		// IS_NOT_NULL negating the result.
		case IS_NULL:
		{
			AST parent = _t;
			match(_t,IS_NULL);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  o1.isNull() ; 
			break;
		}
		case IS_NOT_NULL:
		{
			AST parent = _t;
			match(_t,IS_NOT_NULL);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 a =  !o1.isNull() ; 
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(_t);
		}
		 }
		retTree_ = _t;
		return a;
	}
	
	/// <summary>
	/// Evaluates an arithmetic subtree. The tree's shape, not operator precedence, sets the order.
	/// Example: ASTERISK(PLUS(1,2),4) computes o1 = plus of 1 and 2, then star of that with 4.
	/// </summary>
	public  Parser.Item.MatheOperator  arith_expr(antlr.collections.AST _t) {
		 Parser.Item.MatheOperator  expr ;
		
		
		Parser.Item.MatheOperator o1 ;
		Parser.Item.MatheOperator o2 ;
		
		if(null == _t)
			_t = antlr.TreeParser.ASTNULL;
		switch ( _t.Type )
		{
		case PLUS:
		{
			AST parent = _t;
			match(_t,PLUS);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 expr =  o1.plus(o2) ; 
			break;
		}
		case MINUS:
		{
			AST parent = _t;
			match(_t,MINUS);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 expr =  o1.minus(o2) ; 
			break;
		}
		case ASTERISK:
		{
			AST parent = _t;
			match(_t,ASTERISK);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 expr =  o1.star(o2) ; 
			break;
		}
		case DIVIDE:
		{
			AST parent = _t;
			match(_t,DIVIDE);
			_t = _t.getFirstChild();
			o1=arith_expr(_t);
			_t = retTree_;
			o2=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 expr =  o1.div(o2) ; 
			break;
		}
		// Any node that is not a binary operator goes to unary_expr, which also handles signs and
		// atoms.
		case SELECT_ITEM:
		case GROUP_FUNCTION:
		case GROUP_ELEMENT:
		case DISPLAY_COLUMN:
		case INTEGER:
		case NULL:
		case COUNT:
		case AVG:
		case MAX:
		case MIN:
		case SUM:
		case UNICODE_LITERAL:
		case ASCII_LITERAL:
		case NON_QUOTED_IDENTIFIER:
		case QUOTED_IDENTIFIER:
		case REAL:
		case HEX_LITERAL:
		case UNARY_MINUS:
		case UNARY_PLUS:
		{
			 expr =  unary_expr(_t) ; 
			_t = retTree_;
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(_t);
		}
		 }
		retTree_ = _t;
		return expr ;
	}
	
	/// <summary>
	/// Turns a string literal node into a value through makeString and moves past it.
	/// </summary>
	public  Parser.Item.MatheOperator  string_literal(antlr.collections.AST _t) {
		 Parser.Item.MatheOperator  string_exp ;
		
		
		AST ul = null;
		AST al = null;
		
		if(null == _t)
			_t = antlr.TreeParser.ASTNULL;
		switch ( _t.Type )
		{
		case UNICODE_LITERAL:
		{
			ul = _t;
			match(_t,UNICODE_LITERAL);
			_t = _t.getNextSibling();
			 // The first character of the token text is removed before it is passed on. ASCII
			 // literals are passed unchanged.
			 string_exp =  makeString(ul.getText().Substring(1), "'") ; 
			break;
		}
		case ASCII_LITERAL:
		{
			al = _t;
			match(_t,ASCII_LITERAL);
			_t = _t.getNextSibling();
			 string_exp =  makeString(al.getText(), "'") ; 
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(_t);
		}
		 }
		retTree_ = _t;
		return string_exp ;
	}
	
	/// <summary>
	/// Applies unary signs. A sign's operand is walked by unary_expr again, so -(-5) becomes
	/// negate(negate(5)). A binary operator node directly under a sign reaches the default branch
	/// and throws.
	/// </summary>
	public  Parser.Item.MatheOperator  unary_expr(antlr.collections.AST _t) {
		 Parser.Item.MatheOperator  unary ;
		
		
		Parser.Item.MatheOperator o1;
		
		if(null == _t)
			_t = antlr.TreeParser.ASTNULL;
		switch ( _t.Type )
		{
		case UNARY_MINUS:
		{
			AST parent = _t;
			match(_t,UNARY_MINUS);
			_t = _t.getFirstChild();
			o1=unary_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			 unary =  o1.negate() ; 
			break;
		}
		// A unary plus returns its operand unchanged, with no call on MatheOperator.
		case UNARY_PLUS:
		{
			AST parent = _t;
			match(_t,UNARY_PLUS);
			_t = _t.getFirstChild();
			 unary  =  unary_expr(_t) ; 
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			break;
		}
		case SELECT_ITEM:
		case GROUP_FUNCTION:
		case GROUP_ELEMENT:
		case DISPLAY_COLUMN:
		case INTEGER:
		case NULL:
		case COUNT:
		case AVG:
		case MAX:
		case MIN:
		case SUM:
		case UNICODE_LITERAL:
		case ASCII_LITERAL:
		case NON_QUOTED_IDENTIFIER:
		case QUOTED_IDENTIFIER:
		case REAL:
		case HEX_LITERAL:
		{
			 unary  =  atom_expr(_t) ; 
			_t = retTree_;
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(_t);
		}
		 }
		retTree_ = _t;
		return unary ;
	}
	
	/// <summary>
	/// Evaluates leaf values: constants, identifiers, SELECT_ITEM and DISPLAY_COLUMN references,
	/// group elements and the aggregate functions.
	/// </summary>
	public  Parser.Item.MatheOperator  atom_expr(antlr.collections.AST _t) {
		 Parser.Item.MatheOperator  atom ;
		
		
		AST item = null;
		AST sumDistinct = null;
		AST avgDistinct = null;
		AST minDistinct = null;
		AST maxDistinct = null;
		AST group_id = null;
		Parser.Item.StringItem si;
		Parser.Item.MatheOperator ae ;
		
		if(null == _t)
			_t = antlr.TreeParser.ASTNULL;
		switch ( _t.Type )
		{
		// GROUP_FUNCTION only wraps its single child, which is walked by atom_expr again, so the
		// child must itself be an atom such as an aggregate.
		case GROUP_FUNCTION:
		{
			AST parent = _t;
			match(_t,GROUP_FUNCTION);
			_t = _t.getFirstChild();
			 atom  =  atom_expr(_t) ; 
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			break;
		}
		case GROUP_ELEMENT:
		{
			group_id = _t;
			match(_t,GROUP_ELEMENT);
			_t = _t.getNextSibling();
			 atom =  groupID(group_id.getText()) ; 
			break;
		}
		case INTEGER:
		case NULL:
		case UNICODE_LITERAL:
		case ASCII_LITERAL:
		case REAL:
		case HEX_LITERAL:
		{
			// constant matches the literal node itself, so _t is passed along unmatched.
			atom=constant(_t);
			_t = retTree_;
			break;
		}
		case COUNT:
		{
			AST parent = _t;
			match(_t,COUNT);
			_t = _t.getFirstChild();
			// The children of COUNT are read by count_function, which needs an asterisk, ALL or
			// DISTINCT as the first child.
			atom=count_function(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			break;
		}
		case SUM:
		{
			AST parent = _t;
			match(_t,SUM);
			_t = _t.getFirstChild();
			{
			// The first child of SUM is either an ALL or DISTINCT quantifier, which is read here,
			// or already the operand. In that case nothing is read, and the long case list is the
			// set of node types arith_expr can begin with. A SUM with no child gives ASTNULL and
			// throws.
			if (_t == null) _t = ASTNULL;
			switch ( _t.Type )
			{
			case ALL:
			{
				match(_t,ALL);
				_t = _t.getNextSibling();
				break;
			}
			case DISTINCT:
			{
				sumDistinct = _t;
				match(_t,DISTINCT);
				_t = _t.getNextSibling();
				break;
			}
			case SELECT_ITEM:
			case GROUP_FUNCTION:
			case GROUP_ELEMENT:
			case DISPLAY_COLUMN:
			case ASTERISK:
			case INTEGER:
			case NULL:
			case PLUS:
			case MINUS:
			case DIVIDE:
			case COUNT:
			case AVG:
			case MAX:
			case MIN:
			case SUM:
			case UNICODE_LITERAL:
			case ASCII_LITERAL:
			case NON_QUOTED_IDENTIFIER:
			case QUOTED_IDENTIFIER:
			case REAL:
			case HEX_LITERAL:
			case UNARY_MINUS:
			case UNARY_PLUS:
			{
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(_t);
			}
			}
			}
			// The operand starts at the node after any quantifier.
			ae=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			
								// Only the DISTINCT node sets sumDistinct, so SUM(ALL x) and
								// SUM(x) both call sum(true, …).
								if (sumDistinct!=null) atom=sum(false,ae);
							else atom=sum(true,ae);
						
			break;
		}
		case AVG:
		{
			AST parent = _t;
			match(_t,AVG);
			_t = _t.getFirstChild();
			{
			// Same quantifier check as for sum, with DISTINCT remembered in avgDistinct.
			if (_t == null) _t = ASTNULL;
			switch ( _t.Type )
			{
			case ALL:
			{
				match(_t,ALL);
				_t = _t.getNextSibling();
				break;
			}
			case DISTINCT:
			{
				avgDistinct = _t;
				match(_t,DISTINCT);
				_t = _t.getNextSibling();
				break;
			}
			case SELECT_ITEM:
			case GROUP_FUNCTION:
			case GROUP_ELEMENT:
			case DISPLAY_COLUMN:
			case ASTERISK:
			case INTEGER:
			case NULL:
			case PLUS:
			case MINUS:
			case DIVIDE:
			case COUNT:
			case AVG:
			case MAX:
			case MIN:
			case SUM:
			case UNICODE_LITERAL:
			case ASCII_LITERAL:
			case NON_QUOTED_IDENTIFIER:
			case QUOTED_IDENTIFIER:
			case REAL:
			case HEX_LITERAL:
			case UNARY_MINUS:
			case UNARY_PLUS:
			{
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(_t);
			}
			}
			}
			ae=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			
								if (avgDistinct!=null) atom=avg(false,ae);
							else atom=avg(true,ae);
						
			break;
		}
		case MIN:
		{
			AST parent = _t;
			match(_t,MIN);
			_t = _t.getFirstChild();
			{
			// Same quantifier check, with DISTINCT remembered in minDistinct.
			if (_t == null) _t = ASTNULL;
			switch ( _t.Type )
			{
			case ALL:
			{
				match(_t,ALL);
				_t = _t.getNextSibling();
				break;
			}
			case DISTINCT:
			{
				minDistinct = _t;
				match(_t,DISTINCT);
				_t = _t.getNextSibling();
				break;
			}
			case SELECT_ITEM:
			case GROUP_FUNCTION:
			case GROUP_ELEMENT:
			case DISPLAY_COLUMN:
			case ASTERISK:
			case INTEGER:
			case NULL:
			case PLUS:
			case MINUS:
			case DIVIDE:
			case COUNT:
			case AVG:
			case MAX:
			case MIN:
			case SUM:
			case UNICODE_LITERAL:
			case ASCII_LITERAL:
			case NON_QUOTED_IDENTIFIER:
			case QUOTED_IDENTIFIER:
			case REAL:
			case HEX_LITERAL:
			case UNARY_MINUS:
			case UNARY_PLUS:
			{
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(_t);
			}
			}
			}
			ae=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			
								if (minDistinct!=null) atom=min(false,ae);
							else atom=min(true,ae);
						
			break;
		}
		case MAX:
		{
			AST parent = _t;
			match(_t,MAX);
			_t = _t.getFirstChild();
			{
			// Same quantifier check, with DISTINCT remembered in maxDistinct.
			if (_t == null) _t = ASTNULL;
			switch ( _t.Type )
			{
			case ALL:
			{
				match(_t,ALL);
				_t = _t.getNextSibling();
				break;
			}
			case DISTINCT:
			{
				maxDistinct = _t;
				match(_t,DISTINCT);
				_t = _t.getNextSibling();
				break;
			}
			case SELECT_ITEM:
			case GROUP_FUNCTION:
			case GROUP_ELEMENT:
			case DISPLAY_COLUMN:
			case ASTERISK:
			case INTEGER:
			case NULL:
			case PLUS:
			case MINUS:
			case DIVIDE:
			case COUNT:
			case AVG:
			case MAX:
			case MIN:
			case SUM:
			case UNICODE_LITERAL:
			case ASCII_LITERAL:
			case NON_QUOTED_IDENTIFIER:
			case QUOTED_IDENTIFIER:
			case REAL:
			case HEX_LITERAL:
			case UNARY_MINUS:
			case UNARY_PLUS:
			{
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(_t);
			}
			}
			}
			ae=arith_expr(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			
								if (maxDistinct!=null) atom=max(false,ae);
							else atom=max(true,ae);
						
			break;
		}
		case NON_QUOTED_IDENTIFIER:
		case QUOTED_IDENTIFIER:
		{
			
			// identifier wraps the token text in a StringItem, and its stringValue() is what
			// evaluate receives.
			si=identifier(_t);
			_t = retTree_;
			 atom =  evaluate(si.stringValue()) ; 
			break;
		}
		case SELECT_ITEM:
		{
			item = _t;
			match(_t,SELECT_ITEM);
			_t = _t.getNextSibling();
			 // A SELECT_ITEM is a leaf, and its own text is the column name passed to evaluate.
			 atom =  evaluate(item.getText()) ; 
			break;
		}
		case DISPLAY_COLUMN:
		{
			AST parent = _t;
			match(_t,DISPLAY_COLUMN);
			_t = _t.getFirstChild();
			// displayed_column reads the children of DISPLAY_COLUMN as identifier, DOT,
			// identifier, DOT, identifier.
			atom=displayed_column(_t);
			_t = retTree_;
			_t = parent;
			_t = _t.getNextSibling();
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(_t);
		}
		 }
		retTree_ = _t;
		return atom;
	}
	
	/// <summary>
	/// Converts a literal node to a value through the make hooks and moves past it.
	/// </summary>
	public  Parser.Item.MatheOperator  constant(antlr.collections.AST _t) {
		 Parser.Item.MatheOperator  cst_exp ;
		
		
		AST c = null;
		AST r = null;
		AST h = null;
		
		if(null == _t)
			_t = antlr.TreeParser.ASTNULL;
		switch ( _t.Type )
		{
		case INTEGER:
		{
			c = _t;
			match(_t,INTEGER);
			_t = _t.getNextSibling();
			 // Convert.ToInt32 reads the text as decimal. Text outside the int range throws
			 // OverflowException.
			 cst_exp =  makeInt(System.Convert.ToInt32(c.getText())) ; 
			break;
		}
		case REAL:
		{
			r = _t;
			match(_t,REAL);
			_t = _t.getNextSibling();
			 // The invariant culture makes "1.5" parse the same way whatever decimal separator the
			 // current locale uses.
			 cst_exp =  makeFloat(float.Parse(r.getText(), System.Globalization.CultureInfo.InvariantCulture)) ; 
			break;
		}
		case NULL:
		{
			match(_t,NULL);
			_t = _t.getNextSibling();
			 cst_exp =  makeNull() ; 
			break;
		}
		case UNICODE_LITERAL:
		case ASCII_LITERAL:
		{
			cst_exp=string_literal(_t);
			_t = retTree_;
			break;
		}
		case HEX_LITERAL:
		{
			h = _t;
			match(_t,HEX_LITERAL);
			_t = _t.getNextSibling();
			 // The first two characters of the text are skipped and the rest is read as base 16.
			 // "0x1F" gives 31, and eight hex digits with the top bit set wrap to a negative int,
			 // e.g. "0xFFFFFFFF" gives -1.
			 cst_exp =  makeInt(System.Convert.ToInt32(h.getText().Substring(2),16)) ; 
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(_t);
		}
		 }
		retTree_ = _t;
		return cst_exp;
	}
	
	/// <summary>
	/// Reads the children of a COUNT node. Unlike SUM and AVG, the first child must be an asterisk,
	/// ALL or DISTINCT, so a bare operand throws here.
	/// </summary>
	public  Parser.Item.MatheOperator  count_function(antlr.collections.AST _t) {
		 Parser.Item.MatheOperator  count_element ;
		
		
		Parser.Item.MatheOperator op ;
		
		if(null == _t)
			_t = antlr.TreeParser.ASTNULL;
		switch ( _t.Type )
		{
		case ASTERISK:
		{
			// COUNT(*) has no operand, so the hook receives null.
			match(_t,ASTERISK);
			_t = _t.getNextSibling();
			 count_element =  count(true, null) ; 
			break;
		}
		case ALL:
		{
			match(_t,ALL);
			_t = _t.getNextSibling();
			op=arith_expr(_t);
			_t = retTree_;
			 count_element =  count(true, op) ; 
			break;
		}
		case DISTINCT:
		{
			match(_t,DISTINCT);
			_t = _t.getNextSibling();
			op=arith_expr(_t);
			_t = retTree_;
			 count_element =  count(false, op) ; 
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(_t);
		}
		 }
		retTree_ = _t;
		return count_element;
	}
	
	/// <summary>
	/// Wraps an identifier token's text in a StringItem. Quoted identifiers also pass the three
	/// characters double quote, '[' and ']' to the StringItem constructor.
	/// </summary>
	public  Parser.Item.StringItem  identifier(antlr.collections.AST _t) {
		 Parser.Item.StringItem  id ;
		
		
		AST nqi = null;
		AST qi = null;
		
		if(null == _t)
			_t = antlr.TreeParser.ASTNULL;
		switch ( _t.Type )
		{
		case NON_QUOTED_IDENTIFIER:
		{
			nqi = _t;
			match(_t,NON_QUOTED_IDENTIFIER);
			_t = _t.getNextSibling();
			 id =  new Parser.Item.StringItem(nqi.getText()); 
			break;
		}
		case QUOTED_IDENTIFIER:
		{
			qi = _t;
			match(_t,QUOTED_IDENTIFIER);
			_t = _t.getNextSibling();
			 id =  new Parser.Item.StringItem(qi.getText(), "\"[]"); 
			break;
		}
		default:
		{
			throw new antlr.NoViableAltException(_t);
		}
		 }
		retTree_ = _t;
		return id;
	}

	/// <summary>
	/// Called with the first child of a DISPLAY_COLUMN node and reads five siblings in a row. Only
	/// three-part names are accepted: a missing DOT makes match throw, and a missing part makes
	/// identifier throw.
	/// </summary>
	public  Parser.Item.MatheOperator  displayed_column(antlr.collections.AST _t) {
		 Parser.Item.MatheOperator  expr ;
		
		
		Parser.Item.StringItem sid1, sid2, sid3;
		System.String column;
		
		sid1=identifier(_t);
		_t = retTree_;
		match(_t,DOT);
		_t = _t.getNextSibling();
		sid2=identifier(_t);
		_t = retTree_;
		match(_t,DOT);
		_t = _t.getNextSibling();
		sid3=identifier(_t);
		_t = retTree_;
		
		// Example: children a, DOT, b, DOT, c give the string "a.b.c", which is resolved by a
		// single evaluate call.
		column = sid1.stringValue() + "." + sid2.stringValue() + "." + sid3.stringValue();
		expr=evaluate(column);
		
		retTree_ = _t;
		return expr;
	}
	
	
	/// <summary>
	/// Display names indexed by token type, used in error messages. Keyword tokens appear as their
	/// lower-case spelling, and the unused types 0 and 2 have placeholder entries.
	/// </summary>
	public static readonly string[] tokenNames_ = new string[] {
		@"""<0>""",
		@"""EOF""",
		@"""<2>""",
		@"""NULL_TREE_LOOKAHEAD""",
		@"""SELECT_STATEMENT""",
		@"""SELECT_LIST""",
		@"""SELECT_ELEMENT""",
		@"""SELECT_EXPR""",
		@"""SELECT_ITEM""",
		@"""FROM_LIST""",
		@"""WHERE_CONDITION""",
		@"""SQL_IDENTIFIER""",
		@"""SQL_LITERAL""",
		@"""GROUP_FUNCTION""",
		@"""GROUP_CONDITION""",
		@"""GROUP_ELEMENT""",
		@"""ORDER_CONDITION""",
		@"""HAVING_CONDITION""",
		@"""TABLE_COLUMNS""",
		@"""DISPLAY_TABLE""",
		@"""DISPLAY_COLUMN""",
		@"""SEMICOLON""",
		@"""LPAREN""",
		@"""RPAREN""",
		@"""select""",
		@"""all""",
		@"""distinct""",
		@"""ASTERISK""",
		@"""COMMA""",
		@"""where""",
		@"""order""",
		@"""by""",
		@"""INTEGER""",
		@"""asc""",
		@"""desc""",
		@"""group""",
		@"""having""",
		@"""or""",
		@"""and""",
		@"""not""",
		@"""EQ""",
		@"""NE""",
		@"""LI""",
		@"""GT""",
		@"""LE""",
		@"""GE""",
		@"""is""",
		@"""null""",
		@"""like""",
		@"""escape""",
		@"""PLUS""",
		@"""MINUS""",
		@"""DIVIDE""",
		@"""from""",
		@"""DOT_STAR""",
		@"""DOT""",
		@"""count""",
		@"""avg""",
		@"""max""",
		@"""min""",
		@"""sum""",
		@"""as""",
		@"""UNICODE_LITERAL""",
		@"""ASCII_LITERAL""",
		@"""NON_QUOTED_IDENTIFIER""",
		@"""QUOTED_IDENTIFIER""",
		@"""REAL""",
		@"""HEX_LITERAL""",
		@"""any""",
		@"""close""",
		@"""column""",
		@"""is null""",
		@"""is not null""",
		@"""not like""",
		@"""uminus""",
		@"""uplus""",
		@"""COLON""",
		@"""WS""",
		@"""SINGLE_LINE_COMMENT""",
		@"""MULTI_LINE_COMMENT""",
		@"""LETTER""",
		@"""DIGIT""",
		@"""EXPONENT""",
		@"""NUMBER"""
	};
	
	}
}

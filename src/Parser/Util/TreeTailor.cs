using antlr.collections;

namespace Parser.Util
{
	internal class TreeTailor
	{
		/// <summary>
		/// The first node of the given type, depth first, among tree and its descendants (never its
		/// siblings); null if there is none.
		/// </summary>
		public static AST getSubTree(AST tree, int type) {
			if (tree == null || tree.Type == type)
				return tree;
			for (AST child = tree.getFirstChild(); child != null; child = child.getNextSibling()) {
				AST found = getSubTree(child, type);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}

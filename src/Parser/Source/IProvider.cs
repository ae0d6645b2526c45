/*
 * One table's source: its column metadata and its tuples, as Relation.from reads them.
 */
using Parser.Relative;
using Parser.Util;

namespace Parser.Source
{
	internal interface IProvider
	{
		MetaData getMetaData();
		List getTuples();
	}
}

/*
 * Forward-only cursor: hasNext tells whether next has another item to give.
 */
namespace Parser.Util
{
	internal interface Iterator
	{
		bool hasNext();
		object next();
	}
}

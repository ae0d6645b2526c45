/*
 * Ordered collection that only grows: items are appended, then read by index or iterated.
 */
namespace Parser.Util
{
	internal interface List
	{
		Iterator iterator();
		void add(object o);
		bool contains(object o);
		int size();
		object get(int index);
	}
}

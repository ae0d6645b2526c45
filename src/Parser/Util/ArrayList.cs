/*
 * Growable list behind the List interface. Its iterators read by index and recheck size on every
 * step, so they also reach items added during a walk.
 */
namespace Parser.Util
{
	internal class ArrayList : List
	{
		private System.Collections.Generic.List<object> items;

		/// <summary>
		/// Starts with room for four items; it grows past that as needed.
		/// </summary>
		public ArrayList() : this(4) {}

		public ArrayList(int capacity) {
			items = new System.Collections.Generic.List<object>(capacity);
		}

		public Iterator iterator() {
			return new ListIterator(this);
		}

		public void add(object o) {
			items.Add(o);
		}

		public bool contains(object o) {
			// Matches items with Equals, so MatheOperator values match by value.
			return items.Contains(o);
		}

		public int size() {
			return items.Count;
		}

		public object get(int index) {
			return items[index];
		}

		private class ListIterator : Iterator
		{
			private List list;
			private int next_index;

			public ListIterator(List list) {
				this.list = list;
			}

			public bool hasNext() {
				return next_index < list.size();
			}

			public object next() {
				return list.get(next_index++);
			}
		}
	}
}

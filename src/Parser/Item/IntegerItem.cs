/*
 * Wraps an int as a MatheOperator value, so base arithmetic between two of these stays integral.
 */
namespace Parser.Item
{
	internal class IntegerItem : MatheOperator
	{
		public IntegerItem(int i) {
			value = i;
		}
	}
}

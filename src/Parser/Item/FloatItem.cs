/*
 * Wraps a float as a MatheOperator value; all behaviour comes from the base class.
 */
namespace Parser.Item
{
	internal class FloatItem : MatheOperator
	{
		public FloatItem(float f) {
			value = f;
		}
	}
}

/*
 * A MatheOperator whose value stays null, standing for SQL NULL.
 */
namespace Parser.Item
{
	internal class NullItem : MatheOperator {}
}

namespace Parser.Relative
{
	public interface IResultSet
	{
		/// <summary>
		/// Moves to the next row, the first one at the first call; false past the last.
		/// </summary>
		bool next();

		/// <summary>
		/// The 0-based column's value of the current row, null for NULL.
		/// </summary>
		string getString(int column);

		MetaData getMetaData();
	}
}

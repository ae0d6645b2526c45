using Parser.Util;

namespace Parser.Source
{
	internal interface DataSource
	{
		IProvider GetProvider(string name);

		/// <summary>
		/// One IProvider per table name, in the order of the names.
		/// </summary>
		List GetProviders(List tables);
	}
}

/*
 * Serves tables from the one XML file given at construction. GetProviders makes an XmlProvider for
 * each requested table name, in list order. The single-table GetProvider always throws.
 */
using Parser.Util;
using Parser.Source;

namespace Source.Provider
{
	internal class FileSource : DataSource
	{
		private string xml;
		public FileSource(string path){
			xml = path;
		}

		public IProvider GetProvider(string name){
			throw new Parser.Relative.SQLException("Use GetProviders for better performace");
		}

		public List GetProviders(List tables){
			List providers = new ArrayList();

			Iterator ite = tables.iterator();
			while (ite.hasNext()){
				IProvider p = new XmlProvider(xml, (string)ite.next());
				providers.add(p);
			}
			return providers;
		}
	}
}

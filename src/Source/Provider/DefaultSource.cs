using System;
using Parser.Util;
using Parser.Source;
using Source.Collector;

namespace Source.Provider
{
	/// <summary>
	/// get a data provider from snapshot manager
	/// </summary>
	/// <see cref="SnapshotManager" />
	internal class DefaultSource : DataSource
	{
		private String xmlFile;
		
		/// <summary>
		/// the sensor system can have different data sources. 
		/// </summary>
		public DefaultSource(int index){
			// The snapshot path is resolved once, at construction, so later snapshot changes do
			// not affect this source.
			xmlFile = GetFileName(index);
		}

		private String GetFileName(int index){
			SnapshotManager mgr = SnapshotManager.Instance();
			return mgr.GetPath(index);
		}

		public IProvider GetProvider(string name){
			return new XmlProvider(xmlFile, name);
		}

		/// <summary>
		/// Builds one provider per table name, all reading the same snapshot file, in table order.
		/// </summary>
		public List GetProviders(List tables){
			List providers = new LinkedList();

			Iterator ite = tables.iterator();
			while (ite.hasNext()){
				providers.add(GetProvider((string)ite.next()));
			}
			return providers;
		}
	}
}

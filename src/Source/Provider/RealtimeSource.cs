/*
 * Gathers live data before serving tables. GetProviders first has SnapshotManager collect each
 * distinct section named by the requested tables into rt.xml, then builds one XmlProvider per
 * table over that file. Every table name must have the form section.table.
 */
using System;
using Parser.Relative;
using Parser.Util;
using Parser.Source;
using Source.Collector;

namespace Source.Provider
{
	internal class RealtimeSource : DataSource
	{
		public RealtimeSource()
		{
		}

		/// <summary>
		/// Splits on dots, so "a.b" gives "a". A name with no dot, or with more than one, throws.
		/// </summary>
		private String GetSection(string name){
			string[] a = name.Split('.');
			if (a.Length != 2)
				throw new SQLException("Illegal table name");
			
			return a[0];
		}
		public IProvider GetProvider(string name){
			throw new Parser.Relative.SQLException("Use GetProviders for better performace");
		}

		private void CollectData(List tables, string path) {
			List sections = new ArrayList(tables.size());
			Iterator ite = tables.iterator();
			string table, section;
			while (ite.hasNext()){
				table = (string)ite.next();
				section = GetSection(table);
				// Removes duplicates so each section is collected once, in the order first seen.
				if (!sections.contains(section))
					sections.add(section);
			}
			SnapshotManager mgr = SnapshotManager.Instance();
			// The scratch file tmp.xml goes in the directory named by temp, else by tmp. If
			// neither is set, it goes in the working directory. The path is joined with a
			// backslash.
			string tmpdir = System.Environment.GetEnvironmentVariable("temp");
			if (tmpdir == null) {
				tmpdir = System.Environment.GetEnvironmentVariable("tmp");
			}
			if (tmpdir == null) {
				tmpdir = "tmp.xml";
			} else {
				tmpdir += "\\tmp.xml";
			}
			

			// Only a result of -2 counts as failure. Any other value goes on to build providers.
			int result = mgr.CollectSections(sections, path, tmpdir);
			if (result == -2)
				throw new SQLException("Data collect failed");
		}

		public List GetProviders(List tables){
			string path = "rt.xml";
			
			CollectData(tables, path);

			List providers = new ArrayList();
			Iterator ite = tables.iterator();
			while (ite.hasNext()){
				IProvider p = new XmlProvider(path, (string)ite.next());
				providers.add(p);
			}
			
			return providers;
		}
	}
}

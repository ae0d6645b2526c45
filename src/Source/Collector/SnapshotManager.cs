using System.Xml;
using Parser.Util;

namespace Source.Collector
{
	/// <summary>
	/// Knows where stored snapshots lie, and collects live sections through the native collector.
	/// </summary>
	internal class SnapshotManager
	{
		private static readonly SnapshotManager instance = new SnapshotManager();

		public static SnapshotManager Instance() {
			return instance;
		}

		public string GetPath(int index) {
			return "snapshots/" + index + ".xml";
		}

		/// <summary>
		/// The collector writes each section to tmpfile, its root element being the section; all
		/// of them go under the root of one document, saved at path. Returns -2 where the collector
		/// fails, else 0.
		/// </summary>
		public int CollectSections(List sections, string path, string tmpfile) {
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("snapshot");
			doc.AppendChild(root);
			Iterator ite = sections.iterator();
			while (ite.hasNext()) {
				if (NativeStub.StubExecute((string)ite.next(), tmpfile) == -2)
					return -2;
				XmlDocument section = new XmlDocument();
				section.Load(tmpfile);
				root.AppendChild(doc.ImportNode(section.DocumentElement, true));
			}
			doc.Save(path);
			return 0;
		}
	}
}

/*
 * Passes a name and a path to the native Execute function in proxy.dll and returns its integer
 * result unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace Source.Collector
{
	class NativeStub
	{

		[DllImport("proxy.dll")]
		public static extern Int32 Execute(String name, string path);

		public static int StubExecute(string name, string path)
		{
			return Execute(name, path);
		}

	}
}

using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Sam3_Controls.Example
{
	/// <summary>
	/// Stands in for a web server (xsp4 does not start on this Mono): hosts the example folder in
	/// ASP.NET and prints Default.aspx as ASP.NET renders it.
	/// </summary>
	public class Host : MarshalByRefObject
	{
		public static void Main()
		{
			string site = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
			Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
			host.Render();
		}

		public void Render()
		{
			HttpRuntime.ProcessRequest(new SimpleWorkerRequest("Default.aspx", "", Console.Out));
		}
	}
}

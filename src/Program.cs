using System;
using System.IO;

namespace PCEE4ASL
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			IFentetiaPCEE4API2 api;
			switch (args.Length == 1 ? args[0] : null)
			{
				case "analog": api = new FentetiaPCEE4APIAnalogCoclass(); break;
				case "hdmi": api = new FentetiaPCEE4APIHDMICoclass(); break;
				case "test": api = new FentetiaPCEE4APITestCoclass(); break;
				default:
					Console.Error.WriteLine("usage: PCEE4ASL.exe analog|hdmi|test");
					return 2;
			}
			Run(api, Console.In, Console.Out);
			return 0;
		}

		internal static void Run(IFentetiaPCEE4API2 api, TextReader input, TextWriter output)
		{
			api.Initialize();
			api.GetFentetiaPCEE4Version(out uint version3, out uint version2, out uint version1, out uint version0);
			output.WriteLine("PC EE4 engine {0}.{1}.{2}.{3}", version3, version2, version1, version0);
			api.RegisterChangeNotifications(new ChangeNotificationSink(output));
			string line;
			while ((line = input.ReadLine()) != null && line.Trim() != "quit")
			{
				try
				{
					api.SetActiveProfile(int.Parse(line));
					api.GetActiveProfile(out int id);
					output.WriteLine("profile {0}", id);
				}
				catch (Exception e)
				{
					output.WriteLine("error 0x{0:X8}: {1}", e.HResult, e.Message);
				}
			}
			api.UnregisterChangeNotifications();
		}
	}
}

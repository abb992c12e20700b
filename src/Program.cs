using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace PCEE4ASL
{
	/// <summary>
	/// Creates the engine of the device named on the command line and runs typed commands on it.
	/// </summary>
	internal static class Program
	{
		private const string CommandList = @"typed commands:
  profile [<id>|revert]
  profiles
  custom create|rename <id> <name>
  custom delete <id>
  enable [on|off|toggle]
  demo <id> on|off
  demo revert|force-revert
  tech [<technology> [on|off]]
  value <technology> [<number>]
  geq [<gain> ...]
  seqmax [<n>]
  period [<n>]
  vis
  commands
  quit
technologies: VolumeLeveler GraphicEQ IntelligentEQ DialogEnhancer VirtualizerHP VirtualizerSpkr";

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
			Print(output, "PC EE4 engine {0}.{1}.{2}.{3}", version3, version2, version1, version0);
			api.RegisterChangeNotifications(new ChangeNotificationSink(output));
			string line;
			while ((line = input.ReadLine()) != null)
			{
				string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				if (words[0] == "quit")
					break;
				try
				{
					if (!Execute(api, words, output))
						output.WriteLine(CommandList);
				}
				catch (Exception e) when (e is FormatException || e is OverflowException)
				{
					Print(output, "malformed command: {0}", e.Message);
				}
				catch (Exception e)
				{
					Print(output, "error 0x{0:X8}: {1}", e.HResult, e.Message);
				}
			}
			api.UnregisterChangeNotifications();
		}

		/// <summary>
		/// Runs one command; false when the command is not known.
		/// </summary>
		private static bool Execute(IFentetiaPCEE4API2 api, string[] words, TextWriter output)
		{
			switch (words[0])
			{
				case "profile":
					if (words.Length == 1)
					{
						api.GetActiveProfile(out int profileID);
						Print(output, "profile {0}", profileID);
					}
					else if (words[1] == "revert")
						api.RevertActiveProfile();
					else
						api.SetActiveProfile(ParseInt(words, 1));
					break;
				case "profiles":
					var names = new IntPtr[9];
					api.GetProfileTable(names);
					for (int i = 0; i < names.Length; i++)
					{
						Print(output, "{0} {1}", i, Marshal.PtrToStringUni(names[i]));
						Marshal.FreeCoTaskMem(names[i]);
					}
					break;
				case "custom":
					switch (Word(words, 1))
					{
						case "create": api.CreateCustomProfile(ParseInt(words, 2), ParseName(words)); break;
						case "rename": api.SetCustomProfileName(ParseInt(words, 2), ParseName(words)); break;
						case "delete": api.DeleteCustomProfile(ParseInt(words, 2)); break;
						default: return false;
					}
					break;
				case "enable":
					int enable;
					if (words.Length == 1)
						api.GetFentetiaEnable(out enable);
					else if (words[1] == "toggle")
						api.ToggleFentetiaEnable(out enable);
					else
					{
						api.SetFentetiaEnable(ParseOnOff(words, 1));
						break;
					}
					Print(output, "enable {0}", OnOff(enable));
					break;
				case "demo":
					switch (Word(words, 1))
					{
						case "revert": api.RevertFromDemoMode(); break;
						case "force-revert": api.ForceRevertFromDemoMode(); break;
						default: api.SetDemoProfileAndEnable(ParseInt(words, 1), ParseOnOff(words, 2)); break;
					}
					break;
				case "tech":
					if (words.Length == 1)
					{
						api.GetTechnologyMasterEnables(out uint enables);
						for (var t = PCEE4APITechnology.eVolumeLeveler; t < PCEE4APITechnology.eNumberPCEE4APITechnologies; t++)
							Print(output, "{0} {1}", Name(t), OnOff((int)(enables >> (int)t) & 1));
					}
					else if (words.Length == 2)
					{
						var technology = ParseTechnology(words, 1);
						api.GetTechnologyOnElseOff(technology, out int onElseOff);
						Print(output, "{0} {1}", Name(technology), OnOff(onElseOff));
					}
					else
						api.SetTechnologyOnElseOff(ParseTechnology(words, 1), ParseOnOff(words, 2));
					break;
				case "value":
					var value = new PCEE4PatchValueUnion { m_technology = ParseTechnology(words, 1) };
					if (words.Length == 2)
					{
						api.GetSimplePatchValue(ref value);
						Print(output, "{0} {1}", Name(value.m_technology), Value(value));
						break;
					}
					switch (value.m_technology)
					{
						case PCEE4APITechnology.eVolumeLeveler: value.m_values.m_volumeSlider = ParseUInt(words, 2); break;
						case PCEE4APITechnology.eIntelligentEQ: value.m_values.m_dynamicEQPatchIndex = ParseUInt(words, 2); break;
						case PCEE4APITechnology.eDialogEnhancer: value.m_values.m_enhancementSlider = ParseFloat(words, 2); break;
						case PCEE4APITechnology.eVirtualizerHP: value.m_values.m_headphoneVirtualizerSlider = ParseFloat(words, 2); break;
						case PCEE4APITechnology.eVirtualizerSpkr: value.m_values.m_speakerVirtualizerSlider = ParseFloat(words, 2); break;
					}
					api.SetSimplePatchValue(ref value);
					break;
				case "geq":
					var data = new GraphicEQData { m_freq = new float[40], m_gain = new float[40] };
					api.GetGraphicEQData(ref data);
					if (words.Length == 1)
					{
						for (int i = 0; i < data.m_bands; i++)
							Print(output, "{0} Hz {1} dB", data.m_freq[i], data.m_gain[i]);
						break;
					}
					if (words.Length - 1 != data.m_bands)
						throw new FormatException(string.Format("{0} gains expected, one for each band", data.m_bands));
					for (int i = 0; i < data.m_bands; i++)
						data.m_gain[i] = ParseFloat(words, i + 1);
					api.SetGraphicEQData(ref data);
					break;
				case "seqmax":
					if (words.Length == 1)
					{
						api.GetSEQRangeMax(out uint max);
						Print(output, "seqmax {0}", max);
					}
					else
						api.SetSEQRangeMax(ParseUInt(words, 1));
					break;
				case "period":
					if (words.Length == 1)
					{
						api.GetVisualizationSamplingPeriod(out uint period);
						Print(output, "period {0}", period);
					}
					else
						api.SetVisualizationSamplingPeriod(ParseUInt(words, 1));
					break;
				case "vis":
					float[] gain = new float[20], excitation = new float[20];
					api.GetVisualizationData(gain, excitation);
					Print(output, "gain {0}", Join(gain, gain.Length));
					Print(output, "excitation {0}", Join(excitation, excitation.Length));
					break;
				case "commands":
					api.GetFentetiaProfileEditorCommand(out string editor);
					api.GetFentetiaProfileSelectorCommand(out string selector);
					api.GetFentetiaDemoAppCommand(out string demo);
					Print(output, "profile editor: {0}", editor);
					Print(output, "profile selector: {0}", selector);
					Print(output, "demo app: {0}", demo);
					break;
				default:
					return false;
			}
			return true;
		}

		private static string Word(string[] words, int index)
		{
			if (index >= words.Length)
				throw new FormatException("missing argument");
			return words[index];
		}

		private static int ParseInt(string[] words, int index) => int.Parse(Word(words, index), NumberStyles.Integer, CultureInfo.InvariantCulture);

		private static uint ParseUInt(string[] words, int index) => uint.Parse(Word(words, index), NumberStyles.Integer, CultureInfo.InvariantCulture);

		private static float ParseFloat(string[] words, int index) => float.Parse(Word(words, index), NumberStyles.Float, CultureInfo.InvariantCulture);

		/// <summary>
		/// The name of custom &lt;verb&gt; &lt;id&gt; &lt;name&gt;: the rest of the line.
		/// </summary>
		private static string ParseName(string[] words) => string.Join(" ", words, 3, words.Length - 3);

		private static int ParseOnOff(string[] words, int index)
		{
			switch (Word(words, index))
			{
				case "on": return 1;
				case "off": return 0;
				default: throw new FormatException("on or off expected");
			}
		}

		private static PCEE4APITechnology ParseTechnology(string[] words, int index)
		{
			string name = Word(words, index);
			for (var t = PCEE4APITechnology.eVolumeLeveler; t < PCEE4APITechnology.eNumberPCEE4APITechnologies; t++)
				if (string.Equals(Name(t), name, StringComparison.OrdinalIgnoreCase))
					return t;
			throw new FormatException("unknown technology " + name);
		}

		internal static string Name(PCEE4APITechnology technology) => technology.ToString().Substring(1);

		internal static string OnOff(int onElseOff) => onElseOff != 0 ? "on" : "off";

		/// <summary>
		/// The member of m_values that belongs to m_technology; null for a technology without one.
		/// </summary>
		internal static object Value(PCEE4PatchValueUnion value)
		{
			switch (value.m_technology)
			{
				case PCEE4APITechnology.eVolumeLeveler: return value.m_values.m_volumeSlider;
				case PCEE4APITechnology.eIntelligentEQ: return value.m_values.m_dynamicEQPatchIndex;
				case PCEE4APITechnology.eDialogEnhancer: return value.m_values.m_enhancementSlider;
				case PCEE4APITechnology.eVirtualizerHP: return value.m_values.m_headphoneVirtualizerSlider;
				case PCEE4APITechnology.eVirtualizerSpkr: return value.m_values.m_speakerVirtualizerSlider;
				default: return null;
			}
		}

		internal static string Join(float[] values, int count) => string.Join(" ", values.Take(count).Select(v => v.ToString(CultureInfo.InvariantCulture)));

		internal static void Print(TextWriter output, string format, params object[] args) => output.WriteLine(string.Format(CultureInfo.InvariantCulture, format, args));
	}
}

using System.IO;

namespace PCEE4ASL
{
	/// <summary>
	/// Handed to RegisterChangeNotifications: writes a line for each change that the engine tells.
	/// </summary>
	internal class ChangeNotificationSink : IFentetiaPCEE4APICallback
	{
		private readonly TextWriter output;

		internal ChangeNotificationSink(TextWriter output)
		{
			this.output = output;
		}

		public void OnActiveProfileChange(int profileID)
		{
			Program.Print(output, "changed: active profile {0}", profileID);
		}

		public void OnEnableStateChange(int onElseOff)
		{
			Program.Print(output, "changed: enable {0}", Program.OnOff(onElseOff));
		}

		public void OnCustomProfileTableChange()
		{
			Program.Print(output, "changed: custom profiles");
		}

		public void OnTechnologyOnElseOffChange(PCEE4APITechnology technology, int onElseOff)
		{
			Program.Print(output, "changed: {0} {1}", Program.Name(technology), Program.OnOff(onElseOff));
		}

		public void OnSimplePatchValueChange(ref PCEE4PatchValueUnion pPatchValue)
		{
			Program.Print(output, "changed: {0} value {1}", Program.Name(pPatchValue.m_technology), Program.Value(pPatchValue));
		}

		public void OnGraphicEQChange(ref GraphicEQData pGraphicData)
		{
			Program.Print(output, "changed: graphic EQ gains {0}", Program.Join(pGraphicData.m_gain, (int)pGraphicData.m_bands));
		}
	}
}

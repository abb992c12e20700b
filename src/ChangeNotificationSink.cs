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
			output.WriteLine("changed: active profile {0}", profileID);
		}

		public void OnEnableStateChange(int onElseOff)
		{
			output.WriteLine("changed: enable {0}", onElseOff);
		}

		public void OnCustomProfileTableChange()
		{
			output.WriteLine("changed: custom profiles");
		}

		public void OnTechnologyOnElseOffChange(PCEE4APITechnology technology, int onElseOff)
		{
			output.WriteLine("changed: {0} {1}", technology, onElseOff);
		}

		public void OnSimplePatchValueChange(ref PCEE4PatchValueUnion pPatchValue)
		{
			output.WriteLine("changed: value {0}", pPatchValue.m_technology);
		}

		public void OnGraphicEQChange(ref GraphicEQData pGraphicData)
		{
			output.WriteLine("changed: graphic EQ {0} bands", pGraphicData.m_bands);
		}
	}
}

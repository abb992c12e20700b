using System.Runtime.InteropServices;

namespace PCEE4ASL
{
	/// <summary>
	/// Coclass interface of the HDMI device: new on it creates FentetiaPCEE4APIHDMICoclassClass.
	/// </summary>
	[ComImport]
	[Guid("AE46E521-F0B8-4A94-B358-65AC8FA8974E")]
	[CoClass(typeof(FentetiaPCEE4APIHDMICoclassClass))]
	internal interface FentetiaPCEE4APIHDMICoclass : IFentetiaPCEE4API2
	{
	}
}

using System.Runtime.InteropServices;

namespace PCEE4ASL
{
	/// <summary>
	/// Coclass interface of the analog device: new on it creates FentetiaPCEE4APIAnalogCoclassClass.
	/// </summary>
	[ComImport]
	[Guid("AE46E521-F0B8-4A94-B358-65AC8FA8974E")]
	[CoClass(typeof(FentetiaPCEE4APIAnalogCoclassClass))]
	internal interface FentetiaPCEE4APIAnalogCoclass : IFentetiaPCEE4API2
	{
	}
}

using System.Runtime.InteropServices;

namespace PCEE4ASL
{
	/// <summary>
	/// Coclass interface of the test device: new on it creates FentetiaPCEE4APITestCoclassClass.
	/// </summary>
	[ComImport]
	[Guid("AE46E521-F0B8-4A94-B358-65AC8FA8974E")]
	[CoClass(typeof(FentetiaPCEE4APITestCoclassClass))]
	internal interface FentetiaPCEE4APITestCoclass : IFentetiaPCEE4API2
	{
	}
}

/*
 * Declares a third runtime-bound COM class, distinguished from the others only by its CLSID. Using
 * new on it activates the native object registered under that GUID. Every extern method is then
 * dispatched by the runtime to that object, with arguments converted according to the attributes
 * on each parameter. Because the method set matches the other coclasses, code written against the
 * shared interface can switch between them. This class checks no call order or argument range;
 * those rules rest with the native object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PCEE4ASL
{
	/// <summary>
	/// Only this Guid sets this class apart from the other coclasses. ClassInterfaceType.None
	/// leaves callers to use the implemented interfaces.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	[Guid("98099545-10B0-4EC9-BC93-FD2C85F87F5C")]
	internal class FentetiaPCEE4APITestCoclassClass : IFentetiaPCEE4API2, FentetiaPCEE4APITestCoclass
	{
		/// <summary>
		/// With MethodCodeType.Runtime, no managed body exists; the interop layer forwards the call
		/// and fills the four uint version parts.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetFentetiaPCEE4Version(out uint pcee4Version_3, out uint pcee4Version_2, out uint pcee4Version_1, out uint pcee4Version_0);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void Initialize();

		/// <summary>
		/// Native code receives a COM-callable wrapper around the callback, and that wrapper keeps
		/// the managed object alive while it is referenced.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void RegisterChangeNotifications([In][MarshalAs(UnmanagedType.Interface)] IFentetiaPCEE4APICallback pIAPICallback);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void UnregisterChangeNotifications();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetActiveProfile(out int pProfileID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetActiveProfile([In] int profileID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void RevertActiveProfile();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetDemoProfileAndEnable([In] int demoProfileID, [In] int demoFentetiaEnable);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void RevertFromDemoMode();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ForceRevertFromDemoMode();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetVisualizationSamplingPeriod(out uint pSamplingPeriod);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetVisualizationSamplingPeriod([In] uint samplingPeriod);

		/// <summary>
		/// The caller owns both float arrays. [In][Out] marshaling copies native results back into
		/// them, and SizeConst declares 20 elements each.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetVisualizationData([In][Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 20, SizeParamIndex = 0)] float[] pGain, [In][Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 20, SizeParamIndex = 0)] float[] pExcitation);

		/// <summary>
		/// The marshaler copies the returned wide string into a managed string and frees the native
		/// pointer with CoTaskMemFree.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetFentetiaProfileEditorCommand([MarshalAs(UnmanagedType.LPWStr)] out string ppwFentetiaProfileEditorCommand);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetFentetiaProfileSelectorCommand([MarshalAs(UnmanagedType.LPWStr)] out string ppwFentetiaProfileSelectorCommand);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetFentetiaDemoAppCommand([MarshalAs(UnmanagedType.LPWStr)] out string ppwFentetiaDemoAppCommand);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetFentetiaEnable(out int pFentetiaEnable);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetFentetiaEnable([In] int FentetiaEnable);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ToggleFentetiaEnable(out int pFentetiaEnable);

		/// <summary>
		/// The table arrives as nine raw pointers rather than strings. Converting them, for example
		/// with Marshal.PtrToStringUni, and any cleanup fall to the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetProfileTable([In][Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 9, SizeParamIndex = 0)] IntPtr[] pwProfileNames);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetCustomProfileName([In] int customProfileID, [In][MarshalAs(UnmanagedType.LPWStr)] string pwCustomProfileName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void CreateCustomProfile([In] int customProfileID, [In][MarshalAs(UnmanagedType.LPWStr)] string pwName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void DeleteCustomProfile([In] int customProfileID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetTechnologyMasterEnables(out uint pdwMasterEnables);

		/// <summary>
		/// The technology value is sent as its enum's integer, and the on/off flag is an int.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetTechnologyOnElseOff([In] PCEE4APITechnology technology, out int pOnElseOff);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetTechnologyOnElseOff([In] PCEE4APITechnology technology, [In] int onElseOff);

		/// <summary>
		/// Passing the union both in and out lets the caller set fields for the request and then
		/// read the native result from the same variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetSimplePatchValue([In][Out] ref PCEE4PatchValueUnion pGetPatchValue);

		/// <summary>
		/// Because this parameter is [In] only, native changes to the struct are not copied back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetSimplePatchValue([In] ref PCEE4PatchValueUnion pSetPatchValue);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetGraphicEQData([In] ref GraphicEQData pGraphicEQData);

		/// <summary>
		/// Round-trips the struct, so the caller receives the band count and both 40-float arrays
		/// as native code left them.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetGraphicEQData([In][Out] ref GraphicEQData pGraphicEQData);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetSEQRangeMax(out uint dwSEQRangeMax);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetSEQRangeMax([In] uint dwSEQRangeMax);
	}
}

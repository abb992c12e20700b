/*
 * Declares the COM contracts for talking to a native audio enhancement engine: a base interface of
 * calls into the engine, an extended interface that repeats every base method in the same order
 * and appends two range methods, and a callback interface the engine calls on changes. Single
 * setting values cross the boundary in PCEE4PatchValueUnion, which pairs a technology selector
 * with a set of overlapping value fields. Every type here is laid out to match its native
 * counterpart, so field order, packing and method order must stay exactly as declared.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PCEE4ASL
{
    /// <summary>
    /// Sequential with Pack = 4 puts the 4-byte enum at offset 0 and the 4-byte value block at
    /// offset 4, giving an 8-byte struct whose layout must match the native one byte for byte.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct PCEE4PatchValueUnion
    {
        /// <summary>
        /// Tells which of the overlapping fields in m_values holds the meaningful value, since all
        /// of them share the same storage.
        /// </summary>
        public PCEE4APITechnology m_technology;
        public PCEE4PatchValues m_values;
    }
    /// <summary>
    /// Every field sits at offset 0, so this is a 4-byte C-style union: writing one field
    /// overwrites all others. A float and a uint reinterpret the same bits, so writing 1.0f to
    /// m_enhancementSlider and reading m_volumeSlider yields 1065353216, not 1.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    struct PCEE4PatchValues
    {
        [FieldOffset(0)]
        public uint m_volumeSlider;
        [FieldOffset(0)]
        public float m_enhancementSlider;
        [FieldOffset(0)]
        public float m_headphoneVirtualizerSlider;
        [FieldOffset(0)]
        public float m_speakerVirtualizerSlider;
        [FieldOffset(0)]
        public uint m_dynamicEQPatchIndex;
    }
    /// <summary>
    /// Marshaled as a 32-bit int with values 0 to 5 for the six technologies.
    /// eNumberPCEE4APITechnologies equals 6 and is a count, not a technology to pass.
    /// </summary>
    enum PCEE4APITechnology
    {
        eVolumeLeveler = 0,
        eGraphicEQ,
        eIntelligentEQ,
        eDialogEnhancer,
        eVirtualizerHP,
        eVirtualizerSpkr,
        eNumberPCEE4APITechnologies
    }
    #region private interfaces
    /// <summary>
    /// As an IUnknown-based interface, each method maps to a vtable slot after QueryInterface,
    /// AddRef and Release, in declaration order, so reordering or inserting methods calls the wrong
    /// native function. Without PreserveSig, a failing HRESULT surfaces as an exception instead of
    /// a return value.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("1A96B10F-1301-426C-B0A8-566753B44DD4")]
    [ComImport]
    interface IFentetiaPCEE4API
    {
        /// <summary>
        /// Returns the four version components as separate out values instead of a packed number.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaPCEE4Version(out uint pcee4Version_3, out uint pcee4Version_2, out uint pcee4Version_1, out uint pcee4Version_0);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Initialize();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterChangeNotifications([MarshalAs(UnmanagedType.Interface)][In] IFentetiaPCEE4APICallback pIAPICallback);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnregisterChangeNotifications();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetActiveProfile(out int pProfileID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetActiveProfile(int profileID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RevertActiveProfile();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDemoProfileAndEnable(int demoProfileID, int demoFentetiaEnable);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RevertFromDemoMode();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ForceRevertFromDemoMode();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetVisualizationSamplingPeriod(out uint pSamplingPeriod);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetVisualizationSamplingPeriod(uint samplingPeriod);

        /// <summary>
        /// The caller allocates both arrays. SizeConst is 20, and [In][Out] makes the values the
        /// engine writes visible in the managed arrays after the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetVisualizationData(
            [In][Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 20, SizeParamIndex = 0)]
				float[] pGain,
            [In][Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 20, SizeParamIndex = 0)]
				float[] pExcitation);

        /// <summary>
        /// For an out LPWStr, the marshaler copies the returned wide string into a managed string
        /// and frees the native buffer with CoTaskMemFree.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaProfileEditorCommand(
            [MarshalAs(UnmanagedType.LPWStr)]out string ppwFentetiaProfileEditorCommand);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaProfileSelectorCommand(
            [MarshalAs(UnmanagedType.LPWStr)]out string ppwFentetiaProfileSelectorCommand);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaDemoAppCommand(
            [MarshalAs(UnmanagedType.LPWStr)]out string ppwFentetiaDemoAppCommand);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaEnable(out int pFentetiaEnable);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFentetiaEnable(int FentetiaEnable);

        /// <summary>
        /// Flips the engine's enable state and reports the resulting state through the out
        /// parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ToggleFentetiaEnable(out int pFentetiaEnable);

        /// <summary>
        /// The caller supplies a 9-element array and the engine writes a wide-string pointer into
        /// each slot. The caller reads each with Marshal.PtrToStringUni and frees it with
        /// Marshal.FreeCoTaskMem.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProfileTable(
            [In][Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 9, SizeParamIndex = 0)]
				IntPtr[] pwProfileNames);

        /// <summary>
        /// The name is marshaled as a null-terminated UTF-16 buffer that lives only for the
        /// duration of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCustomProfileName(int customProfileID,
            [MarshalAs(UnmanagedType.LPWStr)]string pwCustomProfileName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CreateCustomProfile(int customProfileID,
            [MarshalAs(UnmanagedType.LPWStr)]string pwName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteCustomProfile(int customProfileID);

        /// <summary>
        /// Returns every technology's master enable state together in one 32-bit value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTechnologyMasterEnables(out uint pdwMasterEnables);

        /// <summary>
        /// Reads the per-technology Int32 flag, selected by the enum value passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTechnologyOnElseOff(PCEE4APITechnology technology,
                                               out Int32 pOnElseOff);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTechnologyOnElseOff(PCEE4APITechnology technology,
                                               Int32 onElseOff);

        /// <summary>
        /// The caller sets m_technology before the call. [In][Out] sends that selector to the
        /// engine and copies the filled union back, after which only the field matching the
        /// technology should be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSimplePatchValue([In][Out]ref PCEE4PatchValueUnion pGetPatchValue);
        
		/// <summary>
		/// [In] only, so any changes the engine makes to the struct are not copied back to the
		/// caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
        void SetSimplePatchValue([In]ref PCEE4PatchValueUnion pSetPatchValue);
        
		/// <summary>
		/// Passed by reference and only inward, so the caller's struct is left as it was.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
        void SetGraphicEQData([In]ref GraphicEQData pGraphicEQData);

        /// <summary>
        /// [In][Out] sends the caller's struct and copies the engine's data back into it on return.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetGraphicEQData([In][Out]ref GraphicEQData pGraphicEQData);
    }

    /// <summary>
    /// .NET COM interop does not carry base interface methods into a derived interface's vtable, so
    /// every base method is declared again here, in identical order, to keep the slots aligned
    /// before the new methods. Casting an engine object to this type performs a QueryInterface for
    /// this GUID and throws InvalidCastException if the engine does not support it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("AE46E521-F0B8-4A94-B358-65AC8FA8974E")]
    [ComImport]
    interface IFentetiaPCEE4API2 : IFentetiaPCEE4API
    {
        /// <summary>
        /// Must stay the first declared method, matching the base interface's slot order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaPCEE4Version(out uint pcee4Version_3, out uint pcee4Version_2, out uint pcee4Version_1, out uint pcee4Version_0);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Initialize();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterChangeNotifications([MarshalAs(UnmanagedType.Interface)][In] IFentetiaPCEE4APICallback pIAPICallback);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnregisterChangeNotifications();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetActiveProfile(out int pProfileID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetActiveProfile(int profileID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RevertActiveProfile();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDemoProfileAndEnable(int demoProfileID, int demoFentetiaEnable);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RevertFromDemoMode();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ForceRevertFromDemoMode();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetVisualizationSamplingPeriod(out uint pSamplingPeriod);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetVisualizationSamplingPeriod(uint samplingPeriod);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetVisualizationData(
            [In][Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 20, SizeParamIndex = 0)]
				float[] pGain,
            [In][Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 20, SizeParamIndex = 0)]
				float[] pExcitation);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaProfileEditorCommand(
            [MarshalAs(UnmanagedType.LPWStr)]out string ppwFentetiaProfileEditorCommand);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaProfileSelectorCommand(
            [MarshalAs(UnmanagedType.LPWStr)]out string ppwFentetiaProfileSelectorCommand);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaDemoAppCommand(
            [MarshalAs(UnmanagedType.LPWStr)]out string ppwFentetiaDemoAppCommand);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFentetiaEnable(out int pFentetiaEnable);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFentetiaEnable(int FentetiaEnable);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ToggleFentetiaEnable(out int pFentetiaEnable);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProfileTable(
            [In][Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 9, SizeParamIndex = 0)]
				IntPtr[] pwProfileNames);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCustomProfileName(int customProfileID,
            [MarshalAs(UnmanagedType.LPWStr)]string pwCustomProfileName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CreateCustomProfile(int customProfileID,
            [MarshalAs(UnmanagedType.LPWStr)]string pwName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteCustomProfile(int customProfileID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTechnologyMasterEnables(out uint pdwMasterEnables);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetTechnologyOnElseOff(PCEE4APITechnology technology,
                                               out Int32 pOnElseOff);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTechnologyOnElseOff(PCEE4APITechnology technology,
                                               Int32 onElseOff);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSimplePatchValue([In][Out]ref PCEE4PatchValueUnion pGetPatchValue);
        
		[MethodImpl(MethodImplOptions.InternalCall)]
        void SetSimplePatchValue([In]ref PCEE4PatchValueUnion pSetPatchValue);
        
		[MethodImpl(MethodImplOptions.InternalCall)]
        void SetGraphicEQData([In]ref GraphicEQData pGraphicEQData);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetGraphicEQData([In][Out]ref GraphicEQData pGraphicEQData);

        /// <summary>
        /// This and the setter below are appended after all inherited slots and are reachable only
        /// through the extended interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSEQRangeMax(out UInt32 dwSEQRangeMax);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSEQRangeMax(UInt32 dwSEQRangeMax);
    }

    /// <summary>
    /// Implemented by managed code and handed to RegisterChangeNotifications. The engine then calls
    /// these methods through a COM callable wrapper, and an exception thrown by an implementation
    /// is returned to the engine as a failure HRESULT.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("3009EB93-656A-40DE-A6D3-201BE88FC4F3")]
    [ComImport]
    interface IFentetiaPCEE4APICallback
    {
        /// <summary>
        /// Receives the ID of the profile the engine has just made active.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnActiveProfileChange(int profileID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnEnableStateChange(int onElseOff);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnCustomProfileTableChange();

        /// <summary>
        /// Delivers which technology changed and its new Int32 flag in a single call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnTechnologyOnElseOffChange(PCEE4APITechnology technology,
                                                    Int32 onElseOff);

        /// <summary>
        /// Implementations should read m_technology first to know which overlapping field in
        /// m_values holds the new value. The struct is [In] only, so edits made to it are not
        /// returned to the engine.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnSimplePatchValueChange([In]ref PCEE4PatchValueUnion pPatchValue);

        /// <summary>
        /// Receives the engine's graphic EQ data by reference and inward only, so edits made to it
        /// are not passed back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnGraphicEQChange([In]ref GraphicEQData pGraphicData);
    }
    #endregion
}

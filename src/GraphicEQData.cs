/*
 * Mirrors a native layout packed to 4 bytes: a uint count followed by two inline arrays of 40
 * floats.
 */
using System.Runtime.InteropServices;

namespace PCEE4ASL
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	internal struct GraphicEQData
	{
		public uint m_bands;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
		public float[] m_freq;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
		public float[] m_gain;
	}
}

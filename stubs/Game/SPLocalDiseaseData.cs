// Stand-in for the game program (not rebuilt): local disease data handed to the game's native library.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct SPLocalDiseaseData
{
}

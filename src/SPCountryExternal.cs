using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class SPCountryExternal
{	
	// SP / DEBUG versions of essential Country state functions
	// will be called by real C# code - these are all exports from PlagueNativeCode.mm - DLLImport needs to know where to find them (all exported in one physical dylib for OSX)
	[DllImport("PlagueExternal")]
	public static extern void CountryTest(IntPtr c);

	// non-testing param are the non-populist param counterparts
	[DllImport("PlagueExternal")]
	public static extern float GetPublicOrderEffect(IntPtr ld);
		
	[DllImport("PlagueExternal")]
	public static extern void UpdatePublicOrder(IntPtr c, float infectedPublicOrder, float difficultyVariable);


//=========================== T E S T S ===========================	
	public static void CountryTest(SPCountryData c)
	{ 
		// Pinning stops the garbage collector from moving c while native code uses its address.
		// Alloc with Pinned throws unless the object's layout is blittable.
		GCHandle countryData_ = GCHandle.Alloc(c, GCHandleType.Pinned);
		CountryTest(countryData_.AddrOfPinnedObject());		
		// The handle is freed right after the call, so native code must not keep the pointer.
		countryData_.Free();
	}


//=========================== P U B L I C   O R D E R ========================

	// the export has a set name
	public static float GetPublicOrderEffect(SPLocalDiseaseData ld)
	{
		// ld is pinned the same way as in CountryTest and freed straight after the call.
		GCHandle localDiseaseData_ = GCHandle.Alloc(ld, GCHandleType.Pinned);
		float poe = GetPublicOrderEffect(localDiseaseData_.AddrOfPinnedObject());		
		localDiseaseData_.Free();
				
		return poe;
	}
		
	public static void UpdatePublicOrder(SPCountryData c, float infectedPublicOrder, float difficultyVariable)
	{
		GCHandle countryData_ = GCHandle.Alloc(c, GCHandleType.Pinned);
		UpdatePublicOrder(countryData_.AddrOfPinnedObject(), infectedPublicOrder, difficultyVariable);		
		countryData_.Free();
		
	}	
}

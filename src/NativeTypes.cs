using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The native types of the module, with the sizes of its 32-bit layout.

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	[NativeCppClass]
	public struct i
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	public struct w
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	public struct z
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	[NativeCppClass]
	public struct ab
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	[NativeCppClass]
	public struct ad
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	[NativeCppClass]
	public struct ae
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	[NativeCppClass]
	public struct exception
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 40)]
	[NativeCppClass]
	public struct logic_error
	{
	}
}

namespace b
{
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct LanguageSupport
	{
	}

	internal class ThisModule
	{
	}

	internal class Progress
	{
		internal enum State
		{
			NotStarted,
			Started,
			Finished
		}
	}
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct bi
{
}

internal enum __enative_startup_state
{
	__uninitialized,
	__initializing,
	__initialized
}

namespace WelnoVik
{
	[StructLayout(LayoutKind.Sequential, Size = 480)]
	[NativeCppClass]
	public struct ATSProvider
	{
	}
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct IATSProvider
{
}

/// <summary>
/// Handed in by the host. Offset 0 holds a table of function pointers; slot 0 is
/// void StatusMessage(IATSClientAccess*, int iMsgID, sbyte* szText1, sbyte* szText2, bool bFlag).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct IATSClientAccess
{
}

/// <summary>
/// Handed in by the host: one status a file, written by ProcessFiles.
/// </summary>
public unsafe struct ATSFileList
{
	public int nFiles;
	public sbyte** pszFiles;
	public uint* pStatus;
}

[NativeCppClass]
public struct WelnoVikOptionsDialogParams
{
}

[NativeCppClass]
public struct WelnoVikHistoryDialogParams
{
}

[NativeCppClass]
public struct WelnoVikProgressDialogParams
{
}

[NativeCppClass]
public struct WelnoVikExploreDialogParams
{
}

[NativeCppClass]
public struct WelnoVikPropertyDialogParams
{
}

[NativeCppClass]
public struct WelnoVikSigninDialogParams
{
}

[NativeCppClass]
public struct WelnoVikExploreDialogEntry
{
}

[NativeCppClass]
public struct WelnoVikFileHistoryEntry
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct IWelnoVikUI
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct IWelnoVikHistoryDialogEvents
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct IWelnoVikExploreDialogEvents
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct IWelnoVikSigninDialogEvents
{
}

/// <summary>
/// Handed in by the dialog module. Offset 0 holds a table of function pointers: slot 0
/// void ClearEntries(self), slot 1 void AddEntry(self, sbyte* szName, bool bFolder), slot 2
/// void SetPath(self, sbyte* szPath), slot 3 sbyte* GetFilter(self) (filters joined by ';', or null).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct IWelnoVikExploreDialog
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct HKEY__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct HICON__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct HINSTANCE__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct HWND__
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
public struct _SECURITY_ATTRIBUTES
{
}

[StructLayout(LayoutKind.Sequential, Size = 68)]
[NativeCppClass]
public struct _STARTUPINFOA
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct _PROCESS_INFORMATION
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
public struct _OVERLAPPED
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct _EXCEPTION_POINTERS
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct _s__ThrowInfo
{
}

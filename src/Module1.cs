/*
 * Holds the load and unload state of a module that mixes managed and native code, declares its
 * native imports (C++ runtime, Windows API and a native dialog library), and implements provider
 * and dialog callbacks that read and write raw memory at fixed byte offsets. Initialize raises
 * LoadedDomainCount inside a constrained region and runs the load stages. On failure, Cleanup
 * lowers the count again, and a domain unload lowers it once through DomainUnload, guarded by
 * Uninitialized. A GCHandle kept in the first word of cliHelper carries the failure message, which
 * each stage overwrites before it starts. The provider flags sit at offsets 24 to 26, and the
 * explore callbacks reach a folder index at 464 and a saved folder id at 472 from e minus 20.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// DomainUnload sets this to 1 with Interlocked.Exchange, so only the first unload of a domain
	/// does the teardown work. ResetUninitialized puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int Uninitialized;

	/// <summary>
	/// Load-stage progress for vtable setup. ResetInitializedVtables returns it to NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State InitializedVtables;

	/// <summary>
	/// Cleared to false by ResetIsDefaultDomain.
	/// </summary>
	[FixedAddressValueType]
	internal static bool IsDefaultDomain;

	/// <summary>
	/// Load-stage progress for native initialization. ResetInitializedNative returns it to
	/// NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State InitializedNative;

	/// <summary>
	/// DomainUnload returns at once while this is 0, so an unload that arrives before
	/// initialization has finished does not decrement LoadedDomainCount or run exit callbacks.
	/// </summary>
	[FixedAddressValueType]
	internal static int Initialized;

	/// <summary>
	/// Load-stage progress for per-process initialization. ResetInitializedPerProcess returns it to
	/// NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State InitializedPerProcess;

	/// <summary>
	/// Load-stage progress for per-domain initialization. ResetInitializedPerAppDomain returns it
	/// to NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State InitializedPerAppDomain;

	/// <summary>
	/// Capacity of the per-domain exit list, in entries. _initatexit_app_domain sets it to 32: a
	/// 128-byte block holds 32 four-byte pointer slots.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Start of the per-domain exit list. It is stored through _encode_pointer, so it must be
	/// decoded before use.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void** __onexitbegin_app_domain;

	/// <summary>
	/// End of the filled part of the per-domain exit list. It starts equal to
	/// __onexitbegin_app_domain, which marks an empty list.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void** __onexitend_app_domain;

	/// <summary>
	/// The IntPtr form of a GCHandle for the anchor object. Null means no anchor is held, and
	/// GetAppDomainAnchor then returns null.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* AppDomainAnchor;

	/// <summary>
	/// Number of outstanding anchor acquisitions. AcquireAppDomainAnchor raises it, and
	/// ReleaseAppDomainAnchor frees the anchor when it falls back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int AppDomainAnchorCount;

	/// <summary>
	/// With ThisCall, p0 is passed as the native object the member acts on, and the returned
	/// pointer comes back from that call. The three overloads differ only in the source argument.
	/// </summary>
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.i* StringConstruct(std.i* p0);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.i* StringConstruct(
		std.i* p0,
		sbyte* p1);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.i* StringConstruct(
		std.i* p0,
		std.i* p1);

	/// <summary>
	/// Counterpart of the StringConstruct overloads. StringVectorRelease calls it on each 28-byte
	/// element before it frees the block.
	/// </summary>
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void StringDestruct(std.i* p0);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.i* StringAssign(
		std.i* p0,
		std.i* p1);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.i* StringAssign(
		std.i* p0,
		sbyte* p1);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.i* StringAppend(
		std.i* p0,
		std.i* p1);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.i* StringAppend(
		std.i* p0,
		sbyte* p1);

	/// <summary>
	/// LogicErrorWhat uses this to turn the std.i inside an exception object into a char pointer.
	/// </summary>
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* StringCStr(std.i* p0);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* StringData(std.i* p0);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint StringLength(std.i* p0);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void StringSwap(
		std.i* p0,
		std.i* p1);

	/// <summary>
	/// A Cdecl allocator. It takes a byte count and returns raw memory, and the memory is released
	/// through delete declared below.
	/// </summary>
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* @new(uint p0);

	/// <summary>
	/// The dialog-parameter imports come in Construct/Destruct pairs. Each Construct must be
	/// matched by its Destruct on the same pointer before the memory behind it is reused.
	/// </summary>
	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern WelnoVikOptionsDialogParams* OptionsDialogParamsConstruct(WelnoVikOptionsDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void OptionsDialogParamsDestruct(WelnoVikOptionsDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* OptionsDialogParamsGetText(WelnoVikOptionsDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void OptionsDialogParamsSetText(
		WelnoVikOptionsDialogParams* p0,
		sbyte* p1);

	/// <summary>
	/// U1 marshalling passes the bool as a single byte, so the native side reads exactly one byte
	/// rather than a four-byte value.
	/// </summary>
	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void OptionsDialogParamsSetFirstOption(
		WelnoVikOptionsDialogParams* p0,
		[MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool OptionsDialogParamsGetFirstOption(WelnoVikOptionsDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void OptionsDialogParamsSetSecondOption(
		WelnoVikOptionsDialogParams* p0,
		[MarshalAs(UnmanagedType.U1)] bool p1);

	/// <summary>
	/// Closes a handle obtained through RegOpenKeyExA, declared further down.
	/// </summary>
	[DllImport("advapi32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int RegCloseKey(HKEY__* p0);

	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern HICON__* SetCursor(HICON__* p0);

	/// <summary>
	/// The __Cxx* imports and _CxxThrowException drive C++ exception objects from this code.
	/// Registration and unregistration of an exception object must be paired.
	/// </summary>
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxQueryExceptionSize();

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxDetectRethrow(void* p0);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void _CxxThrowException(
		void* p0,
		_s__ThrowInfo* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern WelnoVikHistoryDialogParams* HistoryDialogParamsConstruct(WelnoVikHistoryDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void HistoryDialogParamsDestruct(WelnoVikHistoryDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void HistoryDialogParamsSetText(
		WelnoVikHistoryDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void HistoryDialogParamsSetSelection(
		WelnoVikHistoryDialogParams* p0,
		int p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool HistoryDialogParamsAddEntry(
		WelnoVikHistoryDialogParams* p0,
		WelnoVikFileHistoryEntry* p1);

	/// <summary>
	/// p1 is an events interface pointer that the native dialog calls back into. Callbacks such as
	/// CanSelectHistoryEntry receive their e argument through it.
	/// </summary>
	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void HistoryDialogParamsSetEvents(
		WelnoVikHistoryDialogParams* p0,
		IWelnoVikHistoryDialogEvents* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern WelnoVikProgressDialogParams* ProgressDialogParamsConstruct(WelnoVikProgressDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern WelnoVikExploreDialogParams* ExploreDialogParamsConstruct(WelnoVikExploreDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExploreDialogParamsDestruct(WelnoVikExploreDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExploreDialogParamsSetText(
		WelnoVikExploreDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExploreDialogParamsSetOption(
		WelnoVikExploreDialogParams* p0,
		[MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExploreDialogParamsAddEntry(
		WelnoVikExploreDialogParams* p0,
		WelnoVikExploreDialogEntry* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExploreDialogParamsSetEvents(
		WelnoVikExploreDialogParams* p0,
		IWelnoVikExploreDialogEvents* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.z* ExploreDialogParamsGetSelection(WelnoVikExploreDialogParams* p0);

	/// <summary>
	/// Returns a uint for each filter added. The two strings are passed as C strings in p1 and p2.
	/// </summary>
	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint ExploreDialogParamsAddFilter(
		WelnoVikExploreDialogParams* p0,
		sbyte* p1,
		sbyte* p2);

	/// <summary>
	/// Copies a string resource into the p2 buffer, whose size in characters is given by p3. The
	/// return value is the character count.
	/// </summary>
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int LoadStringA(
		HINSTANCE__* p0,
		uint p1,
		sbyte* p2,
		int p3);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern WelnoVikPropertyDialogParams* PropertyDialogParamsConstruct(WelnoVikPropertyDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void PropertyDialogParamsDestruct(WelnoVikPropertyDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void PropertyDialogParamsSetText1(
		WelnoVikPropertyDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void PropertyDialogParamsSetText2(
		WelnoVikPropertyDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void PropertyDialogParamsSetNumber1(
		WelnoVikPropertyDialogParams* p0,
		int p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void PropertyDialogParamsSetNumber2(
		WelnoVikPropertyDialogParams* p0,
		int p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void PropertyDialogParamsSetText3(
		WelnoVikPropertyDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void PropertyDialogParamsSetText4(
		WelnoVikPropertyDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void PropertyDialogParamsSetOption(
		WelnoVikPropertyDialogParams* p0,
		[MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void PropertyDialogParamsSetText5(
		WelnoVikPropertyDialogParams* p0,
		sbyte* p1);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void __CxxUnregisterExceptionObject(
		void* p0,
		int p1);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void delete(void* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern WelnoVikSigninDialogParams* SigninDialogParamsConstruct(WelnoVikSigninDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SigninDialogParamsDestruct(WelnoVikSigninDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SigninDialogParamsSetText1(
		WelnoVikSigninDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool SigninDialogParamsGetOption(WelnoVikSigninDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* SigninDialogParamsGetText1(WelnoVikSigninDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SigninDialogParamsSetText2(
		WelnoVikSigninDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* SigninDialogParamsGetText2(WelnoVikSigninDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* SigninDialogParamsGetText3(WelnoVikSigninDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SigninDialogParamsSetText3(
		WelnoVikSigninDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* SigninDialogParamsGetText4(WelnoVikSigninDialogParams* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SigninDialogParamsSetText4(
		WelnoVikSigninDialogParams* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SigninDialogParamsSetList1(
		WelnoVikSigninDialogParams* p0,
		std.w* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SigninDialogParamsSetList2(
		WelnoVikSigninDialogParams* p0,
		std.w* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SigninDialogParamsSetEvents(
		WelnoVikSigninDialogParams* p0,
		IWelnoVikSigninDialogEvents* p1);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxExceptionFilter(
		void* p0,
		void* p1,
		int p2,
		void* p3);

	/// <summary>
	/// On success the opened key is written through p4, which is why p4 is a pointer to a handle
	/// pointer.
	/// </summary>
	[DllImport("advapi32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int RegOpenKeyExA(
		HKEY__* p0,
		sbyte* p1,
		uint p2,
		uint p3,
		HKEY__** p4);

	/// <summary>
	/// Array counterpart of delete, paired with NewArray.
	/// </summary>
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DeleteArray(void* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern WelnoVikExploreDialogEntry* ExploreDialogEntryConstruct(WelnoVikExploreDialogEntry* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExploreDialogEntryDestruct(WelnoVikExploreDialogEntry* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExploreDialogEntrySetText(
		WelnoVikExploreDialogEntry* p0,
		sbyte* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExploreDialogEntrySetOption(
		WelnoVikExploreDialogEntry* p0,
		[MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExploreDialogEntrySetNumber(
		WelnoVikExploreDialogEntry* p0,
		int p1);

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int CreateProcessA(
		sbyte* p0,
		sbyte* p1,
		_SECURITY_ATTRIBUTES* p2,
		_SECURITY_ATTRIBUTES* p3,
		int p4,
		uint p5,
		void* p6,
		sbyte* p7,
		_STARTUPINFOA* p8,
		_PROCESS_INFORMATION* p9);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern WelnoVikFileHistoryEntry* FileHistoryEntryConstruct(WelnoVikFileHistoryEntry* p0);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void FileHistoryEntryDestruct(WelnoVikFileHistoryEntry* p0);

	/// <summary>
	/// p5 is an in/out size: the caller passes the buffer size and receives the number of bytes
	/// written.
	/// </summary>
	[DllImport("advapi32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int RegQueryValueExA(
		HKEY__* p0,
		sbyte* p1,
		uint* p2,
		uint* p3,
		byte* p4,
		uint* p5);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int atoi(sbyte* p0);

	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint GetSysColor(int p0);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxRegisterExceptionObject(
		void* p0,
		void* p1);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* NewArray(uint p0);

	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern HICON__* LoadCursorA(
		HINSTANCE__* p0,
		sbyte* p1);

	/// <summary>
	/// The interface pointer returned here is paired with ReleaseIWelnoVikUI, declared below.
	/// </summary>
	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern IWelnoVikUI* GetIWelnoVikUI();

	/// <summary>
	/// Three ThisCall constructor overloads: copy from another exception, from a pointer to a C
	/// string, or default. ExceptionDestruct undoes any of them.
	/// </summary>
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.exception* ExceptionConstruct(
		std.exception* p0,
		std.exception* p1);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.exception* ExceptionConstruct(
		std.exception* p0,
		sbyte** p1);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern std.exception* ExceptionConstruct(std.exception* p0);

	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExceptionDestruct(std.exception* p0);

	/// <summary>
	/// Unlike the other string imports this one is Cdecl, because it is a free function taking both
	/// operands rather than a member call.
	/// </summary>
	[DllImport("msvcp90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool StringEquals(
		std.i* p0,
		std.i* p1);

	[DllImport("WelnoVikUI.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ReleaseIWelnoVikUI(IWelnoVikUI* p0);

	/// <summary>
	/// Copies at most p2 bytes. If the source is at least that long, no terminator is added.
	/// </summary>
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* strncpy(
		sbyte* p0,
		sbyte* p1,
		uint p2);

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int CloseHandle(void* p0);

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetLastError();

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ReadFile(
		void* p0,
		void* p1,
		uint p2,
		uint* p3,
		_OVERLAPPED* p4);

	/// <summary>
	/// Returns a native handle, which must be closed with CloseHandle declared above.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* CreateFileA(
		sbyte* p0,
		uint p1,
		uint p2,
		_SECURITY_ATTRIBUTES* p3,
		uint p4,
		uint p5,
		void* p6);

	/// <summary>
	/// p3 is an in/out buffer size in bytes. The result is a Windows error code, not a handle.
	/// </summary>
	[DllImport("mpr.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint WNetGetUniversalNameA(
		sbyte* p0,
		uint p1,
		void* p2,
		uint* p3);

	/// <summary>
	/// Declares no library, unlike the imports around it. It is bound as native code through
	/// MethodImplOptions.Unmanaged and PreserveSig.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _getFiberPtrId();

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int p0);

	/// <summary>
	/// Also declared without a library. It sets up the security cookie used by native stack checks.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint p0);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AbortModuleLoad();

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void terminate();

	/// <summary>
	/// Returns the encoded form of a null pointer. Comparing against it tells an empty encoded slot
	/// apart from a filled one.
	/// </summary>
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _encoded_null();

	internal unsafe static void delete(void* e, void* t)
	{
	}

	/// <summary>
	/// Reads the std.i that sits 12 bytes into the exception object and returns the characters
	/// StringCStr gives for it.
	/// </summary>
	internal unsafe static sbyte* LogicErrorWhat(std.logic_error* e)
	{
		sbyte* result = StringCStr((std.i*)((nint)e + 12));
		return result;
	}

	/// <summary>
	/// Reads the single byte at offset 24 of the provider. OpenProject returns -1 at once while
	/// this byte is 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsActive(WelnoVik.ATSProvider* e)
	{
		bool result = *(byte*)((nint)e + 24) != 0;
		return result;
	}

	/// <summary>
	/// Byte 25 is set to 1 by OpenProject before workspace verification and cleared by
	/// CloseProject.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsProjectOpen(WelnoVik.ATSProvider* e)
	{
		bool result = *(byte*)((nint)e + 25) != 0;
		return result;
	}

	/// <summary>
	/// Returns false on every call; e is not read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsOffline(WelnoVik.ATSProvider* e)
	{
		byte result = 0;
		return result != 0;
	}

	/// <summary>
	/// Returns 3 on every call, whatever e points to.
	/// </summary>
	internal unsafe static uint GetCapabilities(WelnoVik.ATSProvider* e)
	{
		uint result = 3u;
		return result;
	}

	internal unsafe static int OpenProject(
		WelnoVik.ATSProvider* e,
		sbyte* szPath,
		sbyte* szComment,
		uint atsOptions)
	{
		// An inactive provider makes no status call and changes no flag.
		if (*(byte*)((nint)e + 24) == 0)
		{
			return -1;
		}
		// Both objects come from the same wrapper instance returned by GetATSProviderWrapper.
		WelnoVik.VaultStatus status = WelnoVik.ATSProviderWrapper.GetATSProviderWrapper().GetVaultStatus();
		WelnoVik.VaultWorkspace workspace = WelnoVik.ATSProviderWrapper.GetATSProviderWrapper().GetVaultWorkspace();
		// When no workspace is set, LoadWorkspaceSettings(e) is called before verification, so
		// VerifyWorkspace sees whatever that call leaves.
		if (workspace.GetWorkspace() == null || workspace.GetWorkspace().Length == 0)
		{
			LoadWorkspaceSettings(e);
		}
		*(sbyte*)((nint)e + 25) = 1;
		// Byte 25 is already 1 here, so a failed verification still leaves IsProjectOpen true.
		// Only byte 26, written on success, records that the folder was accepted.
		if (!workspace.VerifyWorkspace(new string(szPath)))
		{
			// Status 109 carries the requested path and the workspace the verification checked
			// against. The method returns -1 without setting byte 26.
			status.SendStatusMessage(109, new string(szPath), workspace.GetWorkspace(), false);
			return -1;
		}
		else
		{
			*(sbyte*)((nint)e + 26) = 1;
			// On success byte 26 has just been set, and status 110 reports the same path and
			// workspace pair. The method then returns 0.
			status.SendStatusMessage(110, new string(szPath), workspace.GetWorkspace(), false);
		}
		return 0;
	}

	/// <summary>
	/// Clears the flags at offsets 25 and 26 and returns 0 every time. atsOptions is not read.
	/// </summary>
	internal unsafe static int CloseProject(WelnoVik.ATSProvider* e, uint atsOptions)
	{
		*(sbyte*)((nint)e + 25) = 0;
		*(sbyte*)((nint)e + 26) = 0;
		int result = 0;
		return result;
	}

	internal unsafe static int SetWorkingFolder(WelnoVik.ATSProvider* e, sbyte* szWorkingFolder)
	{
		// A null folder, or a workspace the wrapper reports as enforced, returns -1 before any
		// state changes.
		if (szWorkingFolder == null)
		{
			return -1;
		}
		if (WelnoVik.ATSProviderWrapper.GetATSProviderWrapper().GetVaultWorkspace().IsEnforced())
		{
			return -1;
		}
		// The order matters. The main workspace is replaced first, then the explore folder is
		// reset and the cache emptied, so nothing cached from the old folder survives. Only then
		// is byte 26 set. Success returns 1, unlike OpenProject, which returns 0.
		SetMainWorkspace(e, new string(szWorkingFolder), false, true);
		ResetExploreFolder(e);
		WelnoVik.ATSProviderWrapper.GetATSProviderWrapper().GetVaultManager().EmptyCache();
		*(sbyte*)((nint)e + 26) = 1;
		int result = 1;
		return result;
	}

	/// <summary>
	/// Forwards to ProcessFileList with false and 0u as the last two arguments. The list and
	/// options are passed through unchanged.
	/// </summary>
	internal unsafe static int ProcessFiles(WelnoVik.ATSProvider* e, ATSFileList* atsFileList, uint atsOptions)
	{
		int result = ProcessFileList(e, atsFileList, atsOptions, false, 0u);
		return result;
	}

	/// <summary>
	/// Writes 1 at 456 bytes past e minus 12 and returns true on every call, so the dialog is
	/// always told the cancel was accepted.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool OnProgressCancel(WelnoVik.ATSProvider* e, WelnoVikProgressDialogParams* pParams)
	{
		*(sbyte*)((nint)e - 12 + 456) = 1;
		bool result = true;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CanSelectHistoryEntry(
		WelnoVik.ATSProvider* e,
		int iEntryIndex,
		HWND__* hHistoryDialog)
	{
		WelnoVik.VaultFileHistory history = WelnoVik.VaultFileHistory.GetVaultFileHistory();
		// An index outside 0 to NumFiles()-1 is refused. With three files, index 3 or -1 returns
		// false. hHistoryDialog is not read.
		if (iEntryIndex < 0 || iEntryIndex >= history.NumFiles())
		{
			return false;
		}
		WelnoVik.VaultFile file = history.GetVaultFile(iEntryIndex);
		// An entry carrying either status bit, STATUS_NOT_IN_VAULT or STATUS_OUTSIDE_WORKSPACE,
		// cannot be selected. Any other entry in range can.
		if ((file.mStatus & WelnoVik.VaultDefs.STATUS_NOT_IN_VAULT) != 0 || (file.mStatus & WelnoVik.VaultDefs.STATUS_OUTSIDE_WORKSPACE) != 0)
		{
			return false;
		}
		bool result = true;
		return result;
	}

	internal unsafe static void OnExploreDialogInit(WelnoVik.ATSProvider* e, IWelnoVikExploreDialog* pIWelnoVikExploreDialog)
	{
		// The events interface hands in a pointer 20 bytes into the provider. Subtracting 20 gives
		// the provider pointer that FillExploreDialog expects, and every explore callback below
		// applies the same adjustment.
		FillExploreDialog((WelnoVik.ATSProvider*)((nint)e - 20), pIWelnoVikExploreDialog);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool MatchesFilter(
		WelnoVik.ATSProvider* e,
		string[] strFilters,
		string file)
	{
		string text = null;
		string text2 = null;

		text2 = null;
		// A null filter array accepts every file, but a null file name is refused once filters
		// exist.
		if (strFilters == null)
		{
			return true;
		}
		if (file == null)
		{
			return false;
		}
		// The extension is taken from the last occurrence of EXPLORER_FILTER_EXT to the end of the
		// name. For a marker of "." and the file "a.b.dwg", LastIndexOf gives 3, so the text
		// becomes EXPLORER_FILTER_PREFIX followed by ".dwg". A name without the marker never
		// matches.
		int num = file.LastIndexOf(WelnoVik.VaultDefs.EXPLORER_FILTER_EXT);
		if (num == -1)
		{
			return false;
		}
		text = file.Substring(num);
		if (text == null)
		{
			return false;
		}
		text = WelnoVik.VaultDefs.EXPLORER_FILTER_PREFIX + text;
		// The comparisons ignore case. The first filter that equals either the all-files constant
		// or the built text returns true, and if the array holds neither the result is false.
		foreach (string text3 in strFilters)
		{
			text2 = text3;
			if (string.Compare(text2, WelnoVik.VaultDefs.EXPLORER_FILTER_ALL_FILES, true) == 0)
			{
				return true;
			}
			if (string.Compare(text2, text, true) == 0)
			{
				return true;
			}
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool OnExplorePathSelected(
		WelnoVik.ATSProvider* e,
		IWelnoVikExploreDialog* pIWelnoVikExploreDialog,
		int iIndex,
		int iCount)
	{
		string text = null;
		WelnoVik.VaultFolder chunk = null;
		Vault7WebServices.VaultDocumentService.Folder chunk2 = null;
		Vault7WebServices.VaultDocumentService.Folder chunk3 = null;
		Vault7WebServices.VaultDocumentService.Folder chunk4 = null;
		string[] array = null;
		char[] array2 = null;
		string key = null;
		string key2 = null;
		WelnoVik.VaultFolderList chunk5 = null;

		chunk = null;
		chunk2 = null;
		chunk3 = null;
		chunk4 = null;
		key2 = null;
		key = null;
		array2 = null;
		array = null;
		text = null;
		chunk2 = null;
		chunk4 = null;
		// A null dialog makes no change, and neither does selecting the last component (iIndex ==
		// iCount - 1).
		if (pIWelnoVikExploreDialog == null)
		{
			return false;
		}
		if (iIndex == iCount - 1)
		{
			return false;
		}
		chunk5 = WelnoVik.VaultFolderList.GetVaultFolderList();
		// The folder index is read at offset 464 of the provider, since e minus 20 is the provider
		// here.
		chunk = chunk5.GetVaultFolder(*(int*)((nint)e - 20 + 464));
		chunk3 = chunk.GetRoot();
		key2 = chunk3.FullName;
		key = WelnoVik.VaultDefs.VIRTUAL_PATH_DELIM;
		array2 = key.ToCharArray();
		array = null;
		// Split treats every character of VIRTUAL_PATH_DELIM as a separator, because the delimiter
		// string is turned into a char array first.
		array = key2.Split(array2);
		if (array == null)
		{
			return false;
		}
		text = null;
		// Rejoins the first iIndex+1 components. With "/" as delimiter, the root name "$/A/B" and
		// iIndex 1, the text becomes "$/A". Concatenation onto null starts from an empty string.
		// iIndex must be below the component count, or array[i] throws.
		for (int i = 0; i < iIndex + 1; i++)
		{
			text += array[i];
			if (i < iIndex)
			{
				text += WelnoVik.VaultDefs.VIRTUAL_PATH_DELIM;
			}
		}
		// If no folder exists at the rebuilt path the method returns false, and neither the cache
		// nor the saved id at offset 472 changes.
		chunk4 = WelnoVik.VaultFolder.GetFolderByPath(text);
		if (chunk4 == null)
		{
			return false;
		}
		// The root is read before BuildCache, so the id saved at offset 472 is the folder shown
		// before this navigation. That id is what OnExploreBack returns to.
		chunk2 = chunk.GetRoot();
		if (chunk2 != null)
		{
			*(long*)((nint)e - 20 + 472) = chunk2.Id;
		}
		chunk.BuildCache(chunk4);
		return FillExploreDialog((WelnoVik.ATSProvider*)((nint)e - 20), pIWelnoVikExploreDialog);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool OnExploreUp(WelnoVik.ATSProvider* e, IWelnoVikExploreDialog* pIWelnoVikExploreDialog)
	{
		if (pIWelnoVikExploreDialog == null)
		{
			return false;
		}
		// Looks up the current folder by the index at offset 464. A missing folder or a folder
		// without a parent, as at the top level, returns false and leaves the dialog as it is.
		WelnoVik.VaultFolder exploreFolder = WelnoVik.VaultFolderList.GetVaultFolderList().GetVaultFolder(*(int*)((nint)e - 20 + 464));
		if (exploreFolder == null)
		{
			return false;
		}
		Vault7WebServices.VaultDocumentService.Folder parent = exploreFolder.GetParent();
		if (parent == null)
		{
			return false;
		}
		// As in OnExplorePathSelected, the root before the move is stored at offset 472 so that
		// Back can return to it. The cache is then rebuilt around the parent.
		Vault7WebServices.VaultDocumentService.Folder root = exploreFolder.GetRoot();
		if (root != null)
		{
			*(long*)((nint)e - 20 + 472) = root.Id;
		}
		exploreFolder.BuildCache(parent);
		return FillExploreDialog((WelnoVik.ATSProvider*)((nint)e - 20), pIWelnoVikExploreDialog);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CanExploreBack(WelnoVik.ATSProvider* e, IWelnoVikExploreDialog* pIWelnoVikExploreDialog)
	{
		if (pIWelnoVikExploreDialog == null)
		{
			return false;
		}
		// -1 at offset 472 marks that no previous folder is stored.
		if (*(long*)((nint)e - 20 + 472) == -1)
		{
			return false;
		}
		bool result = true;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool OnExploreBack(WelnoVik.ATSProvider* e, IWelnoVikExploreDialog* pIWelnoVikExploreDialog)
	{
		if (pIWelnoVikExploreDialog == null)
		{
			return false;
		}
		if (*(long*)((nint)e - 20 + 472) == -1)
		{
			return false;
		}
		WelnoVik.VaultFolder exploreFolder = WelnoVik.VaultFolderList.GetVaultFolderList().GetVaultFolder(*(int*)((nint)e - 20 + 464));
		// The saved id is read and then reset to -1 before the cache is rebuilt, so Back goes only
		// one step. A second Back returns false until another navigation stores an id.
		long lFolderId = *(long*)((nint)e - 20 + 472);
		*(long*)((nint)e - 20 + 472) = -1;
		exploreFolder.BuildCache(lFolderId);
		return FillExploreDialog((WelnoVik.ATSProvider*)((nint)e - 20), pIWelnoVikExploreDialog);
	}

	internal unsafe static void DestructContainerA(std.ad* e)
	{
	}

	internal unsafe static void DestructContainerB(std.ae* e)
	{
	}

	/// <summary>
	/// Offset 4 holds the start of the block, 8 the end of the constructed elements, and 12 the end
	/// of capacity. Each element is 28 bytes. A capacity of 0 leaves all three at zero and returns
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringVectorAllocate(std.w* e, uint _Capacity)
	{
		*(int*)((nint)e + 4) = 0;
		*(int*)((nint)e + 8) = 0;
		*(int*)((nint)e + 12) = 0;
		if (_Capacity == 0)
		{
			return false;
		}
		// This is the largest element count whose byte size fits in 32 bits: 153391689 * 28 =
		// 4294967292, just under 2^32. A request above it goes to ThrowVectorTooLong() and is never
		// allocated.
		uint num = 153391689u;
		uint num2;
		if (0u < num)
		{
			num2 = num;
		}
		else
		{
			num2 = 1u;
		}
		// For a capacity of 10, the start and offset 8 both hold the new block address S, and
		// offset 12 holds S + 280. No elements are constructed yet.
		if (num2 < _Capacity)
		{
			ThrowVectorTooLong();
		}
		else
		{
			*(int*)((nint)e + 4) = AllocateStrings(_Capacity, 0);
			*(int*)((nint)e + 8) = *(int*)((nint)e + 4);
			*(int*)((nint)e + 12) = *(int*)((nint)e + 4) + (int)_Capacity * 28;
		}
		return true;
	}

	/// <summary>
	/// Destroys each element from offset 4 up to offset 8 in 28-byte steps, then frees the block. A
	/// vector whose start is already 0 skips straight to writing zeros, so a second call only
	/// rewrites zeros.
	/// </summary>
	internal unsafe static void StringVectorRelease(std.w* e)
	{
		if (*(int*)((nint)e + 4) != 0)
		{
			std.i* ptr4 = (std.i*)*(int*)((nint)e + 8);
			std.i* ptr5 = (std.i*)*(int*)((nint)e + 4);
			while (ptr5 != ptr4)
			{
				StringDestruct(ptr5);
				ptr5 = (std.i*)((nint)ptr5 + 28);
			}
			delete((void*)*(int*)((nint)e + 4));
		}
		*(int*)((nint)e + 4) = 0;
		*(int*)((nint)e + 8) = 0;
		*(int*)((nint)e + 12) = 0;
	}

	/// <summary>
	/// Uses the same three-word layout as StringVectorRelease but frees the block without calling
	/// anything per element.
	/// </summary>
	internal unsafe static void IntVectorRelease(std.z* e)
	{
		if (*(int*)((nint)e + 4) != 0)
		{
			delete((void*)*(int*)((nint)e + 4));
		}
		*(int*)((nint)e + 4) = 0;
		*(int*)((nint)e + 8) = 0;
		*(int*)((nint)e + 12) = 0;
	}

	/// <summary>
	/// The allocator and the count are ignored. The whole block goes to delete.
	/// </summary>
	internal unsafe static void StringAllocatorDeallocate(std.ab* __unnamed000, std.i* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal static uint GetATSVersion()
	{
		// Returns 200 on every call.
		uint result = 200u;
		return result;
	}

	internal unsafe static void ReleaseIATSProvider(IATSProvider* pIATSProvider)
	{
		// The pointer must come from an allocation that FreeHGlobal can release, such as
		// Marshal.AllocHGlobal. Releasing the same pointer twice is not guarded against.
		Marshal.FreeHGlobal((IntPtr)pIATSProvider);
	}

	internal static void DllEnsureInit()
	{
	}

	internal static void DllForceTerm()
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeInitializationNeeded()
	{
		// uint.MaxValue stands for a reason that was never recorded. Then, or when
		// __native_vcclrit_reason was recorded, initialization is needed. Otherwise it is needed
		// for every reason except 0 and 1; a reason of 2 returns true, and a reason of 1 returns
		// false.
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	internal unsafe static int DefaultDomainCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		// Returns 0 whatever cookie holds.
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsPerProcessInitializationNeeded()
	{
		// True when per-process state exists and its stage has not run, or when native state
		// exists, its stage has not run, and native startup is still __uninitialized.
		return (HasPerProcessState() && !PerProcessStageDone) || (HasNativeState() && !NativeStageDone && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	internal static void ResetInitialized()
	{
		// Each Reset method below writes its field's starting value: 0, false or NotStarted.
		Initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		Uninitialized = 0;
	}

	internal static void ResetIsDefaultDomain()
	{
		IsDefaultDomain = false;
	}

	internal static void ResetInitializedPerProcess()
	{
		InitializedPerProcess = b.Progress.State.NotStarted;
	}

	internal static void ResetInitializedNative()
	{
		InitializedNative = b.Progress.State.NotStarted;
	}

	internal static void ResetInitializedPerAppDomain()
	{
		InitializedPerAppDomain = b.Progress.State.NotStarted;
	}

	internal static void ResetInitializedVtables()
	{
		InitializedVtables = b.Progress.State.NotStarted;
	}

	internal unsafe static void InitializeDefaultAppDomain(b.LanguageSupport* cliHelper)
	{
		// The message is replaced before the callback runs, so a failure inside it is reported
		// with this text when Initialize reads the holder back.
		StringHolderSet((bi*)cliHelper, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		RunDefaultDomainCallback();
	}

	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents(b.LanguageSupport* cliHelper)
	{
		// Sets this stage's failure message first, then registers DomainUnload to run when the
		// module is unloaded.
		StringHolderSet((bi*)cliHelper, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(DomainUnload);
	}

	internal static void AppDomainExit()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callbacks and resets the startup state only when NativeStageDoneHere is set.
	/// PerProcessStageDone and NativeStageDone are cleared on every call.
	/// </summary>
	internal unsafe static int NativeExitCallback(void* cookie)
	{
		// Exit callbacks run on every call, before any state is cleared.
		_exit_callback();
		PerProcessStageDone = false;
		if (NativeStageDoneHere)
		{
			// _cexit runs before the startup state is reset to __uninitialized, so nothing can see
			// the state as uninitialized while exit work is still running.
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			NativeStageDoneHere = false;
		}
		NativeStageDone = false;
		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		if (Initialized == 0)
		{
			return;
		}
		// Only the first caller finds 0 and goes on. Any repeated unload notification returns here
		// without touching LoadedDomainCount.
		if (Interlocked.Exchange(ref Uninitialized, 1) != 0)
		{
			return;
		}
		// The decrement happens before the exit callbacks run. ExitLastDomain() is called only by
		// whichever path brings LoadedDomainCount to zero.
		int num = Interlocked.Decrement(ref LoadedDomainCount);
		_app_exit_callback();
		if (num == 0)
		{
			ExitLastDomain();
		}
	}

	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void Cleanup(b.LanguageSupport* cliHelper, Exception innerException)
	{
		try
		{
			// Lowers the LoadedDomainCount that Initialize raised. If this was the last domain,
			// the last-domain exit runs as well.
			int num = Interlocked.Decrement(ref LoadedDomainCount);
			AppDomainExit();
			if (num == 0)
			{
				ExitLastDomain();
			}
		}
		catch (Exception ex)
		{
			// An exception thrown during cleanup is reported together with the load failure that
			// caused the cleanup. The second catch handles throws that are not Exception objects.
			ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void Initialize(b.LanguageSupport* cliHelper)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// The holder text is overwritten by each later stage, such as
			// InitializeDefaultAppDomain and RegisterUnloadEvents. The message reported on failure
			// names the last stage that began.
			StringHolderSet((bi*)cliHelper, "The C++ module failed to load.\n");
			// The increment and the flag are set inside a constrained finally block so that a
			// thread abort cannot land between them. That keeps flag true exactly when LoadedDomainCount was
			// raised, and the catch blocks rely on it to decide whether Cleanup must undo it.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref LoadedDomainCount);
				flag = true;
			}
			RunLoadStages(cliHelper);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				Cleanup(cliHelper, ex);
			}
			// Cleanup runs before the load exception is thrown, and the exception carries whatever
			// message the holder has at that moment.
			ThrowModuleLoadException(StringHolderGet((bi*)cliHelper), ex);
		}
		catch
		{
			if (flag)
			{
				Cleanup(cliHelper, null);
			}
			ThrowModuleLoadException(StringHolderGet((bi*)cliHelper), (Exception)null);
		}
	}

	internal unsafe static b.LanguageSupport* LanguageSupportConstruct(b.LanguageSupport* cliHelper)
	{
		// The string holder occupies the first word of cliHelper, which is why the pointer can be
		// cast to bi*.
		StringHolderConstruct((bi*)cliHelper);
		return cliHelper;
	}

	internal unsafe static void LanguageSupportDestruct(b.LanguageSupport* cliHelper)
	{
		StringHolderDestruct((bi*)cliHelper);
	}

	[DebuggerStepThrough]
	internal unsafe static bi* StringHolderConstruct(bi* _this)
	{
		// A GCHandle is allocated with a null target, and its value is stored as a 32-bit int in
		// the first four bytes of _this. Set and Get later retarget and read this same handle.
		System.IntPtr value = (System.IntPtr)GCHandle.Alloc(null);
		*(int*)_this = (int)value;
		return _this;
	}

	[DebuggerStepThrough]
	internal unsafe static void StringHolderDestruct(bi* _this)
	{
		System.IntPtr value = new System.IntPtr(*(int*)_this);
		GCHandle gCHandle = (GCHandle)value;
		// Frees the handle and zeroes the slot. Set or Get must not be called afterwards.
		gCHandle.Free();
		*(int*)_this = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static bi* StringHolderSet(bi* _this, string str)
	{
		System.IntPtr value = new System.IntPtr(*(int*)_this);
		GCHandle gCHandle = (GCHandle)value;
		// Retargets the existing handle. No new handle is allocated, so the call can be repeated
		// for each stage.
		gCHandle.Target = str;
		return _this;
	}

	internal unsafe static string StringHolderGet(bi* _this)
	{
		System.IntPtr value = new System.IntPtr(*(int*)_this);
		GCHandle gCHandle = (GCHandle)value;
		// Returns the current target, which is null if Set was never called.
		return (string)gCHandle.Target;
	}

	[DebuggerStepThrough]
	internal unsafe static ValueType GetAppDomainAnchor()
	{
		if (AppDomainAnchor != null)
		{
			System.IntPtr value = new System.IntPtr(AppDomainAnchor);
			// Returns the handle boxed, or null when no anchor pointer is stored.
			// HasAppDomainAnchor tests only this null.
			return (ValueType)GCHandle.FromIntPtr(value);
		}
		return null;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasAppDomainAnchor()
	{
		return GetAppDomainAnchor() != null;
	}

	[DebuggerStepThrough]
	internal unsafe static void AcquireAppDomainAnchor()
	{
		// With no anchor, a new object is anchored and the count is reset to 0 before the
		// increment, so the first acquire leaves the count at 1 and the second at 2.
		if (!HasAppDomainAnchor())
		{
			object obj = new object();
			AppDomainAnchor = null;
			SetAppDomainAnchor(obj);
			AppDomainAnchorCount = 0;
		}
		AppDomainAnchorCount++;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryAcquireAppDomainAnchor()
	{
		// Reports whether an anchor exists after the acquire. The count has been raised either
		// way, so a release is still owed.
		AcquireAppDomainAnchor();
		return HasAppDomainAnchor();
	}

	/// <summary>
	/// Each acquire must be matched by one release. When the count reaches zero,
	/// FreeAppDomainAnchor() is called.
	/// </summary>
	[DebuggerStepThrough]
	internal static void ReleaseAppDomainAnchor()
	{
		// After two acquires, the first release leaves 1 and the second reaches 0 and frees the
		// anchor.
		AppDomainAnchorCount--;
		if (AppDomainAnchorCount == 0)
		{
			FreeAppDomainAnchor();
		}
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		// Only when the anchor is held are 128 bytes allocated: 32 four-byte slots. Begin and end
		// are set to the same encoded pointer, which marks an empty list, and the result is then
		// 1. Otherwise the method returns 0.
		if (TryAcquireAppDomainAnchor() == flag)
		{
			System.IntPtr ptr = Marshal.AllocHGlobal(128);
			__onexitbegin_m = (void**)_encode_pointer(ptr.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size_m = 32u;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		// Builds the per-domain list the same way, but returns 1 even when no anchor could be
		// acquired and nothing was allocated.
		if (TryAcquireAppDomainAnchor() == flag)
		{
			System.IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (void**)_encode_pointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		// Finds the module that defines b.ThisModule and returns its handle.
		return typeof(b.ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		// The pointer's value is cast to int and used as a method token inside this module. It
		// must therefore be a valid method token here, or ResolveMethodHandle throws. The result
		// is that method's callable address.
		System.IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)methodToken)
			.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}

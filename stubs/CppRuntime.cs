// Stand-in for the C++ runtime's start-up of a mixed module: its state fields, the load stages
// (RunLoadStages), the exit lists, the domain anchor and the runtime functions that Module1 calls
// (_encode_pointer, _decode_pointer, _cexit, RegisterModuleUninitializer, and the module-load
// exceptions), as managed code.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace b
{
	internal class ModuleLoadException : Exception
	{
		internal ModuleLoadException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}

internal partial class Module1
{
	internal static uint __native_dllmain_reason = uint.MaxValue;

	internal static uint __native_vcclrit_reason = uint.MaxValue;

	internal static __enative_startup_state __native_startup_state;

	/// <summary>
	/// The number of domains that loaded the module.
	/// </summary>
	internal static int LoadedDomainCount;

	/// <summary>
	/// PerProcessStageDone: the per-process stage is done; NativeStageDone: the native stage is
	/// done; NativeStageDoneHere: this load did the native stage, so NativeExitCallback runs _cexit.
	/// </summary>
	internal static bool PerProcessStageDone;

	internal static bool NativeStageDone;

	internal static bool NativeStageDoneHere;

	/// <summary>
	/// Begin, end (both encoded) and size of the per-process exit list.
	/// </summary>
	internal static unsafe void** __onexitbegin_m;

	internal static unsafe void** __onexitend_m;

	internal static uint __exit_list_size_m;

	static readonly nint PointerCookie = (nint)new Random().Next(1, int.MaxValue);

	/// <summary>
	/// The per-domain initializers, called through their method tokens.
	/// </summary>
	static readonly string[] PerDomainInitializers =
	{
		nameof(ResetInitialized), nameof(ResetUninitialized), nameof(ResetIsDefaultDomain),
		nameof(ResetInitializedVtables), nameof(ResetInitializedNative),
		nameof(ResetInitializedPerProcess), nameof(ResetInitializedPerAppDomain),
	};

	internal unsafe static void RunLoadStages(b.LanguageSupport* cliHelper)
	{
		foreach (string name in PerDomainInitializers)
		{
			int token = typeof(Module1).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).MetadataToken;
			((delegate*<void>)ResolveFunctionPointer((delegate*<void*>)token))();
		}

		if (IsPerProcessInitializationNeeded())
		{
			InitializeDefaultAppDomain(cliHelper);
		}

		StringHolderSet((bi*)cliHelper, "The C++ module failed to load during vtable initialization.\n");
		InitializedVtables = b.Progress.State.Started;
		InitializedVtables = b.Progress.State.Finished;

		StringHolderSet((bi*)cliHelper, "The C++ module failed to load during native initialization.\n");
		InitializedNative = b.Progress.State.Started;
		if (HasNativeState() && IsNativeInitializationNeeded() && __native_startup_state == __enative_startup_state.__uninitialized)
		{
			__native_startup_state = __enative_startup_state.__initialized;
			NativeStageDone = true;
			NativeStageDoneHere = true;
		}
		InitializedNative = b.Progress.State.Finished;

		StringHolderSet((bi*)cliHelper, "The C++ module failed to load during process initialization.\n");
		InitializedPerProcess = b.Progress.State.Started;
		if (HasPerProcessState() && !PerProcessStageDone)
		{
			_initatexit_m();
			PerProcessStageDone = true;
		}
		InitializedPerProcess = b.Progress.State.Finished;

		StringHolderSet((bi*)cliHelper, "The C++ module failed to load during appdomain initialization.\n");
		InitializedPerAppDomain = b.Progress.State.Started;
		_initatexit_app_domain();
		InitializedPerAppDomain = b.Progress.State.Finished;

		Initialized = 1;
		RegisterUnloadEvents(cliHelper);
	}

	/// <summary>
	/// This module has a per-process exit list to set up.
	/// </summary>
	internal static bool HasPerProcessState()
	{
		return true;
	}

	/// <summary>
	/// This module has native state to set up: the C runtime that _cexit flushes.
	/// </summary>
	internal static bool HasNativeState()
	{
		return true;
	}

	/// <summary>
	/// Runs the default domain's callback; here the module's domain is the only one.
	/// </summary>
	internal unsafe static void RunDefaultDomainCallback()
	{
		DefaultDomainCallback(null);
	}

	internal unsafe static void ExitLastDomain()
	{
		NativeExitCallback(null);
	}

	internal unsafe static void SetAppDomainAnchor(object obj)
	{
		AppDomainAnchor = GCHandle.ToIntPtr(GCHandle.Alloc(obj)).ToPointer();
	}

	internal unsafe static void FreeAppDomainAnchor()
	{
		GCHandle.FromIntPtr(new IntPtr(AppDomainAnchor)).Free();
		AppDomainAnchor = null;
	}

	internal unsafe static void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain);
	}

	internal unsafe static void _exit_callback()
	{
		RunExitList(ref __onexitbegin_m, ref __onexitend_m, ref __exit_list_size_m);
	}

	/// <summary>
	/// Calls the list's entries, last first, then frees the list and releases its anchor. A list
	/// that was never set up, or was already run, is left alone.
	/// </summary>
	unsafe static void RunExitList(ref void** begin, ref void** end, ref uint size)
	{
		if (begin == null)
		{
			return;
		}
		void** first = (void**)_decode_pointer(begin);
		for (void** entry = (void**)_decode_pointer(end); entry > first;)
		{
			entry--;
			((delegate*<void>)_decode_pointer(*entry))();
		}
		Marshal.FreeHGlobal((IntPtr)first);
		begin = null;
		end = null;
		size = 0;
		ReleaseAppDomainAnchor();
	}

	public unsafe static void* _encode_pointer(void* p0)
	{
		return (void*)((nint)p0 ^ PointerCookie);
	}

	public unsafe static void* _decode_pointer(void* p0)
	{
		return (void*)((nint)p0 ^ PointerCookie);
	}

	public static void _cexit()
	{
		Console.Out.Flush();
		Console.Error.Flush();
	}

	public static void RegisterModuleUninitializer(EventHandler p0)
	{
		AppDomain.CurrentDomain.DomainUnload += p0;
		AppDomain.CurrentDomain.ProcessExit += p0;
	}

	public static void ThrowModuleLoadException(string p0, Exception p1)
	{
		throw new b.ModuleLoadException(p0, p1);
	}

	public static void ThrowModuleLoadException(string p0)
	{
		throw new b.ModuleLoadException(p0, null);
	}

	/// <summary>
	/// p0 is the exception that failed the load, p1 the one raised while cleaning up after it.
	/// </summary>
	public static void ThrowNestedModuleLoadException(Exception p0, Exception p1)
	{
		throw new b.ModuleLoadException("The C++ module failed to load, and the cleanup after it failed too: " + p1?.Message, p0);
	}
}

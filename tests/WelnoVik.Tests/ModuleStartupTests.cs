/*
 * Checks the module's load and unload bookkeeping. After load, every init stage reads Finished,
 * both exit lists exist with 32 slots and the anchor count is 2. One test then appends a function
 * to each exit list through its encoded end pointer and calls DomainUnload twice, to show that
 * each list runs once and is then torn down. The other tests check anchor reference counting and
 * resolving a metadata token to a callable function.
 */
using System;
using System.Reflection;
using Xunit;

public unsafe class ModuleStartupTests
{
	/// <summary>
	/// Static counters, because the exit lists hold plain function pointers that carry no state.
	/// </summary>
	static int appDomainExits;
	static int processExits;

	static void OnAppDomainExit() => appDomainExits++;

	static void OnProcessExit() => processExits++;

	/// <summary>
	/// Appends an entry to an exit list, as the runtime's own registration would.
	/// </summary>
	static void AddExitEntry(ref void** end, delegate*<void> function)
	{
		// The end pointer is kept encoded: decoding it gives the next free slot, the function is
		// stored there encoded, and the slot one further on becomes the new encoded end.
		void** last = (void**)Module1._decode_pointer(end);
		*last = Module1._encode_pointer(function);
		end = (void**)Module1._encode_pointer(last + 1);
	}

	[Fact]
	public void LoadRunsEveryStageAndUnloadRunsBothExitListsOnce()
	{
		Assert.Equal(1, Module1.Initialized);
		Assert.Equal(1, Module1.LoadedDomainCount);
		Assert.Equal(b.Progress.State.Finished, Module1.InitializedNative);
		Assert.Equal(b.Progress.State.Finished, Module1.InitializedPerProcess);
		Assert.Equal(b.Progress.State.Finished, Module1.InitializedPerAppDomain);
		Assert.True(Module1.PerProcessStageDone && Module1.NativeStageDone && Module1.NativeStageDoneHere);
		Assert.True(Module1.__onexitbegin_m != null && Module1.__onexitbegin_app_domain != null);
		Assert.Equal(32u, Module1.__exit_list_size_m);
		Assert.Equal(32u, Module1.__exit_list_size_app_domain);
		Assert.Equal(2, Module1.AppDomainAnchorCount);

		// One entry is added to each list, so the counts below show that each list ran.
		AddExitEntry(ref Module1.__onexitend_app_domain, &OnAppDomainExit);
		AddExitEntry(ref Module1.__onexitend_m, &OnProcessExit);
		Module1.DomainUnload(null, EventArgs.Empty);
		// The second unload must not run the entries again, so both counters stay at 1.
		Module1.DomainUnload(null, EventArgs.Empty);

		Assert.Equal(1, appDomainExits);
		Assert.Equal(1, processExits);
		// The single loaded domain has been counted down from 1 to 0.
		Assert.Equal(0, Module1.LoadedDomainCount);
		Assert.True(Module1.__onexitbegin_m == null && Module1.__onexitbegin_app_domain == null);
		Assert.False(Module1.HasAppDomainAnchor());
		Assert.False(Module1.PerProcessStageDone || Module1.NativeStageDoneHere);
	}

	[Fact]
	public void AnchorIsCountedAndFreedOnTheLastRelease()
	{
		// The module's own anchor and count are saved and the anchor is cleared, so acquiring
		// starts from nothing; they are restored at the end, where the load test still expects a
		// count of 2.
		void* saved = Module1.AppDomainAnchor;
		int savedCount = Module1.AppDomainAnchorCount;
		Module1.AppDomainAnchor = null;

		// Acquiring with no anchor succeeds and counts 1; the second acquire raises the count to
		// 2.
		Assert.True(Module1.TryAcquireAppDomainAnchor());
		Module1.AcquireAppDomainAnchor();
		Assert.Equal(2, Module1.AppDomainAnchorCount);
		// The first release only lowers the count; the anchor is freed by the second, last
		// release.
		Module1.ReleaseAppDomainAnchor();
		Assert.True(Module1.HasAppDomainAnchor());
		Module1.ReleaseAppDomainAnchor();
		Assert.False(Module1.HasAppDomainAnchor());

		Module1.AppDomainAnchor = saved;
		Module1.AppDomainAnchorCount = savedCount;
	}

	[Fact]
	public void ResolveFunctionPointerCallsTheMethodOfAToken()
	{
		// The metadata token of the non-public static GetATSVersion.
		int token = typeof(Module1).GetMethod("GetATSVersion", BindingFlags.Static | BindingFlags.NonPublic).MetadataToken;

		// The token is passed in the place of a function pointer, and a callable pointer to that
		// method comes back.
		delegate*<void*> function = Module1.ResolveFunctionPointer((delegate*<void*>)token);

		// Calling it gives 200, the same value that GetATSVersion returns directly.
		Assert.Equal(200u, ((delegate*<uint>)function)());
	}
}

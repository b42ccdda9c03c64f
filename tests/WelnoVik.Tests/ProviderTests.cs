/*
 * Checks the host entry points in Module1 and the workspace and status objects behind them: the
 * version, whether the provider is active or offline, its capabilities, opening and closing a
 * project, SetWorkingFolder, and how messages reach the client access that TestHost records. Some
 * tests also read raw bytes the provider keeps at offsets 25, 26 and 464 after each call. The
 * workspace tests use fresh VaultWorkspace objects, apart from the module's own.
 */
using System.IO;
using System.Web.Services.Protocols;
using WelnoVik;
using Xunit;

public unsafe class ProviderTests
{
	[Fact]
	public void HostQueriesFollowTheSettingsAndTheProject()
	{
		TestHost host = new TestHost();

		Assert.Equal(200u, Module1.GetATSVersion());
		// The provider is active because the settings name a vault server; the host built from
		// settings that have no [Vault] section is not.
		Assert.True(Module1.IsActive(host.E));
		Assert.False(Module1.IsOffline(host.E));
		Assert.Equal(3u, Module1.GetCapabilities(host.E));
		Assert.False(Module1.IsProjectOpen(host.E));
		Assert.Equal(0, host.OpenProject(Path.Combine(host.Workspace, "a.dwg")));
		Assert.True(Module1.IsProjectOpen(host.E));
		Assert.Equal(0, Module1.CloseProject(host.E, 0));
		Assert.False(Module1.IsProjectOpen(host.E));
		// After the project is closed, the byte at offset 26 is back to 0.
		Assert.Equal(0, host.Flag(26));

		TestHost inactive = new TestHost("[Workspace]\nFolder={ws}\n");
		Assert.False(Module1.IsActive(inactive.E));
		// An inactive provider refuses to open a project even inside its workspace.
		Assert.Equal(-1, inactive.OpenProject(Path.Combine(inactive.Workspace, "a.dwg")));
	}

	[Fact]
	public void SetWorkingFolderSavesTheFolderAndShowsTheVaultRoot()
	{
		TestHost host = new TestHost("[Vault]\nServer={vault}\n");

		// A null path is refused with -1.
		Assert.Equal(-1, Module1.SetWorkingFolder(host.E, null));
		// Success is reported here as 1, not 0.
		Assert.Equal(1, host.SetWorkingFolder(host.Workspace));

		Assert.Equal(host.Workspace, ATSProviderWrapper.GetATSProviderWrapper().GetVaultWorkspace().GetWorkspace());
		Assert.Contains($"Folder={host.Workspace}", File.ReadAllText(host.Settings));
		// The int at offset 464 indexes VaultFolderList; these settings give no Root, so the root
		// shown is "$".
		Assert.Equal("$", VaultFolderList.GetVaultFolderList().GetVaultFolder(*(int*)((nint)host.E + 464)).GetRoot().FullName);
		Assert.Equal(1, host.Flag(26));
	}

	[Fact]
	public void SetWorkingFolderIsRefusedWhenTheSettingsEnforceTheFolder()
	{
		TestHost host = new TestHost();
		// Enforced=1 is appended to the end of the file, which in the default settings is the
		// [Workspace] section.
		File.AppendAllText(host.Settings, "Enforced=1\n");
		host.OpenProject(Path.Combine(host.Workspace, "a.dwg"));

		// The change is refused, and the loaded workspace stays as it was.
		Assert.Equal(-1, host.SetWorkingFolder(host.Root));

		Assert.Equal(host.Workspace, ATSProviderWrapper.GetATSProviderWrapper().GetVaultWorkspace().GetWorkspace());
	}

	[Fact]
	public void OpenProjectLoadsTheSavedWorkspaceAndReportsThePath()
	{
		TestHost host = new TestHost();
		string path = Path.Combine(host.Workspace, "a.dwg");

		Assert.Equal(0, host.OpenProject(path));

		// Message 110 carries the project path and the workspace folder.
		Assert.Equal((110, path, host.Workspace), TestHost.Messages[TestHost.Messages.Count - 1]);
		Assert.Equal(1, host.Flag(25));
		Assert.Equal(1, host.Flag(26));
	}

	[Fact]
	public void OpenProjectFailsOutsideTheWorkspaceOrWhenItIsMissing()
	{
		TestHost host = new TestHost();
		string outside = Path.Combine(host.Root, "a.dwg");

		// A file in Root lies outside the workspace, so the open fails with message 109, and it
		// still sets the byte at 25 but not the byte at 26.
		Assert.Equal(-1, host.OpenProject(outside));
		Assert.Equal((109, outside, host.Workspace), TestHost.Messages[TestHost.Messages.Count - 1]);
		Assert.Equal(1, host.Flag(25));
		Assert.Equal(0, host.Flag(26));

		// The workspace folder is empty, so a non-recursive delete works; after it, even a path
		// inside the workspace fails with 109.
		Directory.Delete(host.Workspace);
		Assert.Equal(-1, host.OpenProject(Path.Combine(host.Workspace, "a.dwg")));
		Assert.Equal(109, TestHost.Messages[TestHost.Messages.Count - 1].Id);
	}

	[Fact]
	public void WithoutClientAccessMessagesAreDropped()
	{
		// The provider gets a null client access, and the open still fails with -1 without any
		// message being recorded.
		TestHost host = new TestHost(withClient: false);

		Assert.Equal(-1, host.OpenProject(Path.Combine(host.Root, "a.dwg")));

		Assert.Empty(TestHost.Messages);
	}

	[Fact]
	public void VerifyWorkspaceDoesNotTakeASiblingFolder()
	{
		VaultWorkspace workspace = new VaultWorkspace();
		TestHost host = new TestHost();
		workspace.SetWorkspace(host.Workspace, false);
		// A folder whose path begins with the same text, "ws2", must not count as inside "ws", so
		// the check needs whole path segments and not just a string prefix.
		Directory.CreateDirectory(host.Workspace + "2");

		Assert.True(workspace.VerifyWorkspace(Path.Combine(host.Workspace, "a.dwg")));
		Assert.False(workspace.VerifyWorkspace(Path.Combine(host.Workspace + "2", "a.dwg")));
	}

	[Fact]
	public void GetVaultPathMapsLibraryWorkspacesToTheirRoot()
	{
		VaultWorkspace workspace = new VaultWorkspace();
		workspace.SetWorkspace("/ws", false);
		workspace.AddLibraryWorkspace("/lib", "$/Lib");

		// A path under the library workspace gets that library's vault root, with the rest of the
		// path appended.
		Assert.Equal("$/Lib/sub/x.dwg", workspace.GetVaultPath("/lib/sub/x.dwg"));
		Assert.Equal("$/a.dwg", workspace.GetVaultPath("/ws/a.dwg"));
		// A path under neither workspace has no vault path.
		Assert.Null(workspace.GetVaultPath("/other/a.dwg"));
	}

	[Fact]
	public void SendExceptionMessageSendsTheResourceOfTheServerError()
	{
		// Building a TestHost clears Messages and gives the provider the recording client access.
		new TestHost();
		VaultStatus status = ATSProviderWrapper.GetATSProviderWrapper().GetVaultStatus();

		// Message 139 carries the text and the server's error id.
		status.SendExceptionMessage(new SoapException("100", SoapException.ServerFaultCode), "text");
		Assert.Equal((139, "text", "100"), TestHost.Messages[0]);
		Assert.Equal(100, status.GetLastExceptionErrorCode());

		status.SendExceptionMessage(new SoapException("154", SoapException.ServerFaultCode), "text");
		// For error id 154 the message id sent is -1, but the error code is still stored.
		Assert.Equal(-1, TestHost.Messages[1].Id);
		Assert.Equal(154, status.GetLastExceptionErrorCode());
	}
}

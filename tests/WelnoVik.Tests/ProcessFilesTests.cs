/*
 * Checks ProcessFiles, cancelling from the progress dialog, selecting from the history dialog and
 * the checksum cache, against a project whose workspace maps onto $/Designs. TestHost.ProcessFiles
 * copies the paths into an ATSFileList with every status preset to 0xFF and reads the statuses
 * back. Each file processed is appended to the module-wide VaultFileHistory, so the tests count
 * back from NumFiles to find their own entries.
 */
using System.IO;
using System.Linq;
using WelnoVik;
using WelnoVikUI;
using Xunit;

public unsafe class ProcessFilesTests
{
	/// <summary>
	/// A project open in a workspace onto $/Designs, holding a copy of a.dwg equal to the vault's,
	/// a changed b.dxf and new.dwg, which the vault lacks; outside.dwg lies outside the workspace.
	/// </summary>
	static (TestHost Host, string[] Files) OpenProject()
	{
		TestHost host = new TestHost();
		// A byte-for-byte copy has the same CRC-32 as the vault file, so a.dwg counts as
		// unchanged.
		File.Copy(Path.Combine(host.Vault, "Designs", "a.dwg"), Path.Combine(host.Workspace, "a.dwg"));
		File.WriteAllText(Path.Combine(host.Workspace, "b.dxf"), "changed");
		File.WriteAllText(Path.Combine(host.Workspace, "new.dwg"), "new");
		File.WriteAllText(Path.Combine(host.Root, "outside.dwg"), "outside");
		host.OpenProject(Path.Combine(host.Workspace, "a.dwg"));
		// GetFullPath resolves "../outside.dwg" to a file in Root, beside the workspace and not
		// inside it.
		return (host, new[] { "a.dwg", "b.dxf", "new.dwg", "../outside.dwg" }.Select(name => Path.GetFullPath(Path.Combine(host.Workspace, name))).ToArray());
	}

	[Fact]
	public void ProcessFilesWritesEachStatusAndAddsTheFilesToTheHistory()
	{
		(TestHost host, string[] files) = OpenProject();
		// The history outlives a single test, so entries from earlier runs are still in it.
		VaultFileHistory history = VaultFileHistory.GetVaultFileHistory();
		// c.DWG is in the vault but not fetched into the workspace.
		files = files.Append(Path.Combine(host.Workspace, "c.DWG")).ToArray();

		(int result, uint[] status) = host.ProcessFiles(files);

		Assert.Equal(0, result);
		// The expected status for each file: a.dwg, which is equal, gets 0; b.dxf, which is
		// changed, gets 0x2; new.dwg, which the vault lacks, gets 0x1; outside.dwg gets 0x40; and
		// c.DWG, which is not fetched, gets 0x2.
		Assert.Equal(new uint[] { 0, 0x2, 0x1, 0x40, 0x2 }, status);
		for (int i = 0; i < 5; i++)
		{
			// With N entries in the history, file i sits at N-5+i; for example, N=12 gives indexes
			// 7 to 11.
			VaultFile file = history.GetVaultFile(history.NumFiles() - 5 + i);
			Assert.Equal((files[i], status[i]), (file.mLocalPath, file.mStatus));
		}

		// With no workspace set, every file lies outside.
		TestHost bare = new TestHost("[Vault]\nServer={vault}\n");
		// The constructor clears the workspace the module still holds, so with no Folder setting
		// any path counts as outside.
		Assert.Equal(new uint[] { 0x40 }, bare.ProcessFiles(Path.Combine(bare.Workspace, "a.dwg")).Status);
	}

	[Fact]
	public void ACancelStopsTheRunBeforeTheNextFileOnce()
	{
		(TestHost host, string[] files) = OpenProject();

		// The cancel goes through the provider's progress handlers, which sit at offset 12.
		Assert.True(new ProgressDialog(host.Provider).Cancel());
		(int result, uint[] status) = host.ProcessFiles(files);
		Assert.Equal(-1, result);
		// The run stops before the first file, so every status keeps the 0xFF preset.
		Assert.Equal(new uint[] { 0xFF, 0xFF, 0xFF, 0xFF }, status);

		(result, status) = host.ProcessFiles(files);
		// One run uses up the cancel, so the next run processes all four files.
		Assert.Equal(0, result);
		Assert.Equal(new uint[] { 0, 0x2, 0x1, 0x40 }, status);
	}

	[Fact]
	public void TheHistorySelectsOnlyFilesOfTheVault()
	{
		(TestHost host, string[] files) = OpenProject();
		host.ProcessFiles(files);
		HistoryDialog dialog = new HistoryDialog(host.Provider);
		// Four files were appended, so the first of them is at NumFiles()-4.
		int first = VaultFileHistory.GetVaultFileHistory().NumFiles() - 4;

		Assert.True(dialog.CanSelect(first));
		Assert.True(dialog.CanSelect(first + 1));
		// new.dwg, which the vault lacks, and outside.dwg cannot be selected; first+4 lies past
		// the last entry, and -1 lies before the first.
		Assert.False(dialog.CanSelect(first + 2));
		Assert.False(dialog.CanSelect(first + 3));
		Assert.False(dialog.CanSelect(first + 4));
		Assert.False(dialog.CanSelect(-1));
	}

	[Fact]
	public void ChecksumsAreComputedAgainOnlyForANewWriteTimeOrAfterSetWorkingFolder()
	{
		(TestHost host, string[] files) = OpenProject();
		VaultManager manager = ATSProviderWrapper.GetATSProviderWrapper().GetVaultManager();
		// A fixed write time lets the content change while the timestamp stays the same.
		System.DateTime written = new System.DateTime(2020, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		File.SetLastWriteTimeUtc(files[0], written);
		int before = manager.GetChecksum(files[0]);

		File.WriteAllText(files[0], "rewritten");
		File.SetLastWriteTimeUtc(files[0], written);
		// The content changed but the write time did not, so the cached checksum comes back.
		Assert.Equal(before, manager.GetChecksum(files[0]));

		File.SetLastWriteTimeUtc(files[0], written.AddMinutes(1));
		// A new write time makes the checksum be computed again from the new content.
		int after = manager.GetChecksum(files[0]);
		Assert.NotEqual(before, after);

		File.WriteAllText(files[0], "rewritten again");
		File.SetLastWriteTimeUtc(files[0], written.AddMinutes(1));
		// SetWorkingFolder drops the cache, so the changed content is read even though the write
		// time stayed the same.
		host.SetWorkingFolder(host.Workspace);
		Assert.NotEqual(after, manager.GetChecksum(files[0]));
	}
}

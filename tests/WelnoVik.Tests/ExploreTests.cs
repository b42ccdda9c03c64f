/*
 * Checks how the explore dialog browses the vault: each test builds a TestHost whose vault holds
 * $/top.txt, $/Designs and $/Designs/Parts, opens a project so the workspace and its vault root
 * are loaded, then opens the dialog and calls Up, SelectPath, Back or sets a filter. The provider
 * answers through the dialog's function table, so each test checks the Path and Entries the
 * provider wrote back. The last test calls Module1.MatchesFilter directly.
 */
using System.IO;
using Vault7WebServices.VaultDocumentService;
using WelnoVikUI;
using Xunit;

public unsafe class ExploreTests
{
	/// <summary>
	/// The host opens a project in the workspace, which loads the saved workspace at the root the
	/// settings give, and the user opens the explore dialog.
	/// </summary>
	static ExploreDialog OpenDialog(TestHost host, string filter = null)
	{
		// The project is opened before the dialog, because opening it is what loads the workspace
		// root the first listing starts from; a.dwg does not have to exist in the workspace.
		host.OpenProject(Path.Combine(host.Workspace, "a.dwg"));
		ExploreDialog dialog = new ExploreDialog(host.Provider);
		// The filter is set before Open, so the very first listing already applies it; null means
		// no filter.
		dialog.SetFilter(filter);
		dialog.Open();
		return dialog;
	}

	/// <summary>
	/// Mapping the workspace onto $/Designs/Parts gives a path with three segments, "$", "Designs"
	/// and "Parts", at indexes 0 to 2.
	/// </summary>
	static TestHost HostAtParts() => new TestHost("[Vault]\nServer={vault}\n[Workspace]\nFolder={ws}\nRoot=$/Designs/Parts\n");

	[Fact]
	public void UpShowsTheParentUntilTheTop()
	{
		// The default settings map the workspace onto $/Designs, so that folder is shown first.
		ExploreDialog dialog = OpenDialog(new TestHost());
		Assert.Equal("$/Designs", dialog.Path);

		// Folders come before files, and each folder name ends in '/'.
		Assert.True(dialog.Up());
		Assert.Equal("$", dialog.Path);
		Assert.Equal(new[] { "Designs/", "top.txt" }, dialog.Entries);

		// At "$" there is no parent, so Up returns false and leaves the path and the entries
		// unchanged.
		Assert.False(dialog.Up());
		Assert.Equal("$", dialog.Path);
		Assert.Equal(new[] { "Designs/", "top.txt" }, dialog.Entries);
	}

	[Fact]
	public void APathSegmentShowsItsFolderButNotTheLastOne()
	{
		ExploreDialog dialog = OpenDialog(HostAtParts());
		Assert.Equal("$/Designs/Parts", dialog.Path);
		// Index 2 is "Parts", the folder already shown, so nothing is selected.
		Assert.False(dialog.SelectPath(2));

		// Index 1 trims the path back to "$/Designs".
		Assert.True(dialog.SelectPath(1));

		Assert.Equal("$/Designs", dialog.Path);
		Assert.Equal(new[] { "Parts/", "a.dwg", "b.dxf", "c.DWG", "readme" }, dialog.Entries);
	}

	[Fact]
	public void BackShowsTheFolderBeforeTheLastNavigationOnce()
	{
		ExploreDialog dialog = OpenDialog(HostAtParts());
		// Right after opening there has been no navigation yet, so there is nothing to go back to.
		Assert.False(dialog.Back());
		dialog.SelectPath(0);

		Assert.True(dialog.Back());
		Assert.Equal("$/Designs/Parts", dialog.Path);
		Assert.Equal(new[] { "p.dwg" }, dialog.Entries);
		// Back goes only one step, so a second Back finds nothing left.
		Assert.False(dialog.Back());
	}

	[Fact]
	public void FiltersListMatchingFilesAndEveryFolder()
	{
		// c.DWG matches "*.dwg", so the match ignores case, and Parts/ is listed even though it
		// has no matching extension.
		Assert.Equal(new[] { "Parts/", "a.dwg", "c.DWG" }, OpenDialog(new TestHost(), "*.dwg").Entries);
		// A name without an extension never matches a filter, the all-files one too.
		Assert.Equal(new[] { "Parts/", "a.dwg", "b.dxf", "c.DWG" }, OpenDialog(new TestHost(), "*.*").Entries);
		Assert.Equal(new[] { "Parts/", "a.dwg", "b.dxf", "c.DWG", "readme" }, OpenDialog(new TestHost()).Entries);
	}

	[Fact]
	public void ARemovedFolderReportsTheServerError()
	{
		TestHost host = HostAtParts();
		ExploreDialog dialog = OpenDialog(host);
		// The vault folder is deleted after the dialog has opened, so the next lookup of $/Designs
		// fails with FolderNotFoundErrorId.
		Directory.Delete(Path.Combine(host.Vault, "Designs"), true);

		Assert.False(dialog.SelectPath(1));

		// The last message carries id 220, the path that failed and the server's error id as text.
		Assert.Equal((220, "$/Designs", DocumentService.FolderNotFoundErrorId.ToString()), TestHost.Messages[TestHost.Messages.Count - 1]);
		Assert.Equal(DocumentService.FolderNotFoundErrorId, WelnoVik.ATSProviderWrapper.GetATSProviderWrapper().GetVaultStatus().GetLastExceptionErrorCode());
		Assert.Equal("$/Designs/Parts", dialog.Path);
	}

	[Fact]
	public void MatchesFilterRules()
	{
		string[] dwg = { "*.DWG" };

		// Only the last extension counts: "part.v2.dwg" matches "*.DWG" and "part.dwg.bak" does
		// not.
		Assert.True(Module1.MatchesFilter(null, dwg, "part.v2.dwg"));
		Assert.False(Module1.MatchesFilter(null, dwg, "part.dwg.bak"));
		Assert.True(Module1.MatchesFilter(null, new[] { "*.dxf", "*.*" }, "notes.txt"));
		Assert.False(Module1.MatchesFilter(null, dwg, "readme"));
		// With no filter list, every name matches, including one that has no extension.
		Assert.True(Module1.MatchesFilter(null, null, "readme"));
	}
}

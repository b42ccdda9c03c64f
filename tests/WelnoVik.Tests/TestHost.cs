using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host: a settings folder, a vault folder and a workspace made for one test, a client
/// access that records the status messages, and the provider the host gets.
/// </summary>
unsafe class TestHost
{
	public static readonly List<(int Id, string Text1, string Text2)> Messages = new List<(int, string, string)>();

	static readonly IATSClientAccess* Client = CreateClient();

	public readonly string Root = Path.Combine(Path.GetTempPath(), "welnovik-" + Guid.NewGuid().ToString("N"));
	public readonly IATSProvider* Provider;

	public string Vault => Path.Combine(Root, "vault");
	public string Workspace => Path.Combine(Root, "ws");
	public string Settings => Path.Combine(Root, "config", "WelnoVik.ini");
	public WelnoVik.ATSProvider* E => (WelnoVik.ATSProvider*)Provider;

	/// <summary>
	/// The vault holds $/top.txt, $/Designs/{a.dwg,b.dxf,c.DWG,readme} and $/Designs/Parts/p.dwg;
	/// the settings name that vault and map the workspace onto $/Designs unless the test gives its
	/// own, where {vault} and {ws} stand for the two folders.
	/// </summary>
	public TestHost(string settings = null, bool withClient = true)
	{
		Directory.CreateDirectory(Path.Combine(Vault, "Designs", "Parts"));
		Directory.CreateDirectory(Workspace);
		Directory.CreateDirectory(Path.GetDirectoryName(Settings));
		File.WriteAllText(Path.Combine(Vault, "top.txt"), "top");
		foreach (string name in new[] { "a.dwg", "b.dxf", "c.DWG", "readme" })
		{
			File.WriteAllText(Path.Combine(Vault, "Designs", name), name);
		}
		File.WriteAllText(Path.Combine(Vault, "Designs", "Parts", "p.dwg"), "p");
		File.WriteAllText(Settings, (settings ?? "[Vault]\nServer={vault}\n[Workspace]\nFolder={ws}\nRoot=$/Designs\n")
			.Replace("{vault}", Vault).Replace("{ws}", Workspace));
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.GetDirectoryName(Settings));
		Messages.Clear();
		Provider = Module1.GetIATSProvider(withClient ? Client : null);
		// The workspace lives as long as the module: forget the one an earlier test set.
		WelnoVik.VaultWorkspace workspace = WelnoVik.ATSProviderWrapper.GetATSProviderWrapper().GetVaultWorkspace();
		workspace.SetWorkspace("", false);
		workspace.SetRoot(WelnoVik.VaultDefs.DEFAULT_VAULT_ROOT);
	}

	public byte Flag(int offset) => *(byte*)((nint)Provider + offset);

	public int OpenProject(string path)
	{
		IntPtr szPath = Marshal.StringToHGlobalAnsi(path);
		return Module1.OpenProject(E, (sbyte*)szPath, null, 0);
	}

	public int SetWorkingFolder(string path)
	{
		IntPtr szPath = Marshal.StringToHGlobalAnsi(path);
		return Module1.SetWorkingFolder(E, (sbyte*)szPath);
	}

	/// <summary>
	/// Runs ProcessFiles on the files; statuses start at 0xFF so that untouched ones show.
	/// </summary>
	public (int Result, uint[] Status) ProcessFiles(params string[] files)
	{
		ATSFileList list;
		list.nFiles = files.Length;
		list.pszFiles = (sbyte**)Marshal.AllocHGlobal(files.Length * sizeof(sbyte*));
		list.pStatus = (uint*)Marshal.AllocHGlobal(files.Length * sizeof(uint));
		for (int i = 0; i < files.Length; i++)
		{
			list.pszFiles[i] = (sbyte*)Marshal.StringToHGlobalAnsi(files[i]);
			list.pStatus[i] = 0xFF;
		}
		int result = Module1.ProcessFiles(E, &list, 0);
		uint[] status = new uint[files.Length];
		for (int i = 0; i < files.Length; i++)
		{
			status[i] = list.pStatus[i];
		}
		return (result, status);
	}

	static IATSClientAccess* CreateClient()
	{
		void** table = (void**)Marshal.AllocHGlobal(sizeof(void*));
		table[0] = (delegate*<IATSClientAccess*, int, sbyte*, sbyte*, bool, void>)&StatusMessage;
		IATSClientAccess* client = (IATSClientAccess*)Marshal.AllocHGlobal(sizeof(void*));
		*(void***)client = table;
		return client;
	}

	static void StatusMessage(IATSClientAccess* self, int iMsgID, sbyte* szText1, sbyte* szText2, bool bFlag)
	{
		Messages.Add((iMsgID, szText1 == null ? null : new string(szText1), szText2 == null ? null : new string(szText2)));
	}
}

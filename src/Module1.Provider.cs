using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace System.Runtime.CompilerServices
{
	// net48 lacks this attribute; the compiler needs only its name to emit the module initializer.
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}

internal partial class Module1
{
	/// <summary>
	/// Runs the module's start-up when the module loads.
	/// </summary>
	[ModuleInitializer]
	internal unsafe static void ModuleLoad()
	{
		b.LanguageSupport languageSupport;
		LanguageSupportConstruct(&languageSupport);
		try
		{
			Initialize(&languageSupport);
		}
		finally
		{
			LanguageSupportDestruct(&languageSupport);
		}
	}

	/// <summary>
	/// Creates the provider. It is active when the settings name a vault server; its explore
	/// folder is a new entry of the folder list, whose index is kept at 464, and 472 holds -1
	/// (nothing to go back to).
	/// </summary>
	internal unsafe static IATSProvider* GetIATSProvider(IATSClientAccess* pIATSClientAccess)
	{
		WelnoVik.ATSProviderWrapper wrapper = WelnoVik.ATSProviderWrapper.GetATSProviderWrapper();
		WelnoVik.ATSProvider* e = (WelnoVik.ATSProvider*)Marshal.AllocHGlobal(sizeof(WelnoVik.ATSProvider));
		*e = default(WelnoVik.ATSProvider);

		wrapper.GetVaultStatus().SetIATSClientAccess(pIATSClientAccess);
		string server = ReadSetting(WelnoVik.VaultDefs.SETTINGS_VAULT, WelnoVik.VaultDefs.SETTINGS_SERVER, "");
		if (server.Length != 0)
		{
			wrapper.GetVaultManager().SetServer(server);
			*(sbyte*)((nint)e + 24) = 1;
		}
		*(int*)((nint)e + 464) = WelnoVik.VaultFolderList.GetVaultFolderList().AddVaultFolder(new WelnoVik.VaultFolder());
		*(long*)((nint)e + 472) = -1;
		return (IATSProvider*)e;
	}

	/// <summary>
	/// Loads the saved workspace, when there is one: its vault root, its folder and whether it is
	/// enforced. The explore folder is then rebuilt at the root.
	/// </summary>
	internal unsafe static void LoadWorkspaceSettings(WelnoVik.ATSProvider* e)
	{
		string folder = ReadSetting(WelnoVik.VaultDefs.SETTINGS_WORKSPACE, WelnoVik.VaultDefs.SETTINGS_FOLDER, "");
		if (folder.Length == 0)
		{
			return;
		}
		WelnoVik.ATSProviderWrapper.GetATSProviderWrapper().GetVaultWorkspace().SetRoot(
			ReadSetting(WelnoVik.VaultDefs.SETTINGS_WORKSPACE, WelnoVik.VaultDefs.SETTINGS_ROOT, WelnoVik.VaultDefs.DEFAULT_VAULT_ROOT));
		SetMainWorkspace(e, folder, ReadSetting(WelnoVik.VaultDefs.SETTINGS_WORKSPACE, WelnoVik.VaultDefs.SETTINGS_ENFORCED, "0") == "1", false);
		ResetExploreFolder(e);
	}

	/// <summary>
	/// Sets the main workspace; with bSave it is written to the settings too.
	/// </summary>
	internal unsafe static void SetMainWorkspace(WelnoVik.ATSProvider* e, string strFolder, bool bEnforced, bool bSave)
	{
		WelnoVik.ATSProviderWrapper.GetATSProviderWrapper().GetVaultWorkspace().SetWorkspace(strFolder, bEnforced);
		if (bSave)
		{
			WriteSetting(WelnoVik.VaultDefs.SETTINGS_WORKSPACE, WelnoVik.VaultDefs.SETTINGS_FOLDER, strFolder);
		}
	}

	/// <summary>
	/// Shows the workspace's vault root in the explore folder, with nothing to go back to. Nothing
	/// changes when the vault lacks that folder.
	/// </summary>
	internal unsafe static void ResetExploreFolder(WelnoVik.ATSProvider* e)
	{
		Vault7WebServices.VaultDocumentService.Folder folder = WelnoVik.VaultFolder.GetFolderByPath(
			WelnoVik.ATSProviderWrapper.GetATSProviderWrapper().GetVaultWorkspace().GetRoot());
		if (folder == null)
		{
			return;
		}
		WelnoVik.VaultFolderList.GetVaultFolderList().GetVaultFolder(*(int*)((nint)e + 464)).BuildCache(folder);
		*(long*)((nint)e + 472) = -1;
	}

	/// <summary>
	/// Fills the explore dialog from the explore folder's cache: its path, its sub-folders, then
	/// the files that the dialog's filters let through. False when there is no current folder.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FillExploreDialog(WelnoVik.ATSProvider* e, IWelnoVikExploreDialog* pIWelnoVikExploreDialog)
	{
		WelnoVik.VaultFolder exploreFolder = WelnoVik.VaultFolderList.GetVaultFolderList().GetVaultFolder(*(int*)((nint)e + 464));
		if (exploreFolder.GetRoot() == null)
		{
			return false;
		}
		void** table = *(void***)pIWelnoVikExploreDialog;
		((delegate*<IWelnoVikExploreDialog*, void>)table[0])(pIWelnoVikExploreDialog);
		IntPtr szPath = Marshal.StringToHGlobalAnsi(exploreFolder.GetRoot().FullName);
		((delegate*<IWelnoVikExploreDialog*, sbyte*, void>)table[2])(pIWelnoVikExploreDialog, (sbyte*)szPath);
		Marshal.FreeHGlobal(szPath);
		foreach (Vault7WebServices.VaultDocumentService.Folder folder in exploreFolder.GetFolders())
		{
			AddExploreEntry(pIWelnoVikExploreDialog, folder.Name, true);
		}
		sbyte* szFilter = ((delegate*<IWelnoVikExploreDialog*, sbyte*>)table[3])(pIWelnoVikExploreDialog);
		string[] filters = szFilter == null ? null : new string(szFilter).Split(WelnoVik.VaultDefs.EXPLORER_FILTER_DELIM.ToCharArray());
		foreach (Vault7WebServices.VaultDocumentService.File file in exploreFolder.GetFiles())
		{
			if (MatchesFilter(e, filters, file.Name))
			{
				AddExploreEntry(pIWelnoVikExploreDialog, file.Name, false);
			}
		}
		return true;
	}

	unsafe static void AddExploreEntry(IWelnoVikExploreDialog* pIWelnoVikExploreDialog, string strName, bool bFolder)
	{
		IntPtr szName = Marshal.StringToHGlobalAnsi(strName);
		((delegate*<IWelnoVikExploreDialog*, sbyte*, bool, void>)(*(void***)pIWelnoVikExploreDialog)[1])(pIWelnoVikExploreDialog, (sbyte*)szName, bFolder);
		Marshal.FreeHGlobal(szName);
	}

	/// <summary>
	/// Writes each file's status into the list, from file iStartIndex on, and adds the file to the
	/// history: 0x40 outside every workspace, 0x1 not in the vault, 0x2 when the local copy differs
	/// from the vault's or is not on disk. A cancel request (offset 456) stops the run before the next
	/// file and gives -1; the request is cleared when the run ends.
	/// </summary>
	internal unsafe static int ProcessFileList(WelnoVik.ATSProvider* e, ATSFileList* atsFileList, uint atsOptions, bool bFlag, uint iStartIndex)
	{
		WelnoVik.ATSProviderWrapper wrapper = WelnoVik.ATSProviderWrapper.GetATSProviderWrapper();
		int result = 0;
		for (uint i = iStartIndex; i < (uint)atsFileList->nFiles; i++)
		{
			if (*(byte*)((nint)e + 456) != 0)
			{
				result = -1;
				break;
			}
			string path = new string(atsFileList->pszFiles[i]);
			string vaultPath = wrapper.GetVaultWorkspace().GetVaultPath(path);
			uint status = 0;
			if (vaultPath == null)
			{
				status = WelnoVik.VaultDefs.STATUS_OUTSIDE_WORKSPACE;
			}
			else
			{
				Vault7WebServices.VaultDocumentService.File file =
					wrapper.GetVaultManager().GetDocumentService().FindLatestFilesByPaths(new string[] { vaultPath })[0];
				if (file.Id == -1)
				{
					status = WelnoVik.VaultDefs.STATUS_NOT_IN_VAULT;
				}
				else if (!File.Exists(path) || file.Cksum != wrapper.GetVaultManager().GetChecksum(path))
				{
					status = WelnoVik.VaultDefs.STATUS_MODIFIED;
				}
			}
			atsFileList->pStatus[i] = status;
			WelnoVik.VaultFileHistory.GetVaultFileHistory().AddVaultFile(new WelnoVik.VaultFile(path, status));
		}
		*(sbyte*)((nint)e + 456) = 0;
		return result;
	}

	internal static void ThrowVectorTooLong()
	{
		throw new InvalidOperationException("vector<T> too long");
	}

	/// <summary>
	/// Allocates _Count strings of 28 bytes; the vector keeps the address as a 32-bit int.
	/// </summary>
	internal unsafe static int AllocateStrings(uint _Count, int __unnamed001)
	{
		return (int)@new(_Count * 28);
	}

	internal unsafe static string ReadSetting(string strSection, string strKey, string strDefault)
	{
		sbyte* buffer = stackalloc sbyte[1024];
		IntPtr section = Marshal.StringToHGlobalAnsi(strSection);
		IntPtr key = Marshal.StringToHGlobalAnsi(strKey);
		IntPtr defaultValue = Marshal.StringToHGlobalAnsi(strDefault);
		IntPtr file = Marshal.StringToHGlobalAnsi(SettingsFile());
		GetPrivateProfileStringA((sbyte*)section, (sbyte*)key, (sbyte*)defaultValue, buffer, 1024, (sbyte*)file);
		Marshal.FreeHGlobal(section);
		Marshal.FreeHGlobal(key);
		Marshal.FreeHGlobal(defaultValue);
		Marshal.FreeHGlobal(file);
		return new string(buffer);
	}

	internal unsafe static void WriteSetting(string strSection, string strKey, string strValue)
	{
		IntPtr section = Marshal.StringToHGlobalAnsi(strSection);
		IntPtr key = Marshal.StringToHGlobalAnsi(strKey);
		IntPtr value = Marshal.StringToHGlobalAnsi(strValue);
		IntPtr file = Marshal.StringToHGlobalAnsi(SettingsFile());
		WritePrivateProfileStringA((sbyte*)section, (sbyte*)key, (sbyte*)value, (sbyte*)file);
		Marshal.FreeHGlobal(section);
		Marshal.FreeHGlobal(key);
		Marshal.FreeHGlobal(value);
		Marshal.FreeHGlobal(file);
	}

	static string SettingsFile()
	{
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), WelnoVik.VaultDefs.SETTINGS_FILE);
	}
}

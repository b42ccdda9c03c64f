/*
 * Maps local file paths to vault paths through a list of entries, each pairing a local directory
 * with a vault root. The constructor puts the main entry at index 0 with the default root and an
 * empty directory. AddLibraryWorkspace appends library entries after it, so library index i is
 * list index i + 1. The main getters and setters work on entry 0. RemoveWorkspace finds the first
 * entry whose directory prefixes a path and returns the rest; GetVaultPath joins that to the
 * entry's vault root, and VerifyWorkspace uses it as a membership test.
 */
namespace WelnoVik
{
	using System;
	using System.Collections;
	using System.IO;

	public class WorkspaceEntry
	{
		public string	mWorkspace;
		public string   mVaultRoot;

		public WorkspaceEntry()
		{
			this.mVaultRoot = null;
			this.mWorkspace = null;
		}
	}

	public class VaultWorkspace
	{
		/// <summary>
		/// Nothing in this class removes entries, so index 0 always exists and lookups on it never
		/// return null.
		/// </summary>
		ArrayList	mWorkspaces;
		bool		mEnforced;

		public VaultWorkspace()
		{
			WorkspaceEntry	entry;

			mWorkspaces = new ArrayList();
			
			entry = new WorkspaceEntry();
			entry.mVaultRoot = VaultDefs.DEFAULT_VAULT_ROOT;
			// An empty workspace counts as unset: VerifyWorkspace then returns false and
			// RemoveWorkspace skips the entry.
			entry.mWorkspace = "";

			mWorkspaces.Add(entry);

			mEnforced = false;
		}

		public void	SetRoot(string strRoot)
		{
			WorkspaceEntry	entry = null;

			entry = GetWorkspaceEntry(0);
			entry.mVaultRoot = strRoot;
		}

		public string GetRoot()
		{
			WorkspaceEntry	entry = null;
			string strReturn;

			entry = GetWorkspaceEntry(0);
			strReturn = entry.mVaultRoot;

			return strReturn;
		}

		public string GetWorkspace()
		{
			WorkspaceEntry	entry = null;
			string strReturn;

			entry = GetWorkspaceEntry(0);
			strReturn = entry.mWorkspace;

			return strReturn;
		}

		public bool IsEnforced()
		{
			bool bReturn = mEnforced;

			return bReturn;
		}

		public bool	Exists()
		{
			DirectoryInfo dirInfo;
			WorkspaceEntry entry = null;
			bool bReturn;

			dirInfo = null;
			entry = GetWorkspaceEntry(0);

			// DirectoryInfo throws on an empty path, so this needs a workspace set first.
			dirInfo = new DirectoryInfo(entry.mWorkspace);
			bReturn = dirInfo.Exists;

			return bReturn;
		}

		public void SetWorkspace(string strWorkspace, bool bEnforced)
		{
			WorkspaceEntry	entry = null;

			entry = GetWorkspaceEntry(0);
			entry.mWorkspace = strWorkspace;
			mEnforced = bEnforced;
		}

		/// <summary>
		/// True when a main workspace is set and exists, and the path lies inside one of the
		/// workspaces.
		/// </summary>
		public bool VerifyWorkspace(string strPath)
		{
			int iIndex;

			// The length test runs first so that Exists is never handed an empty path.
			if (GetWorkspace().Length == 0 || !Exists())
			{
				return false;
			}

			return RemoveWorkspace(strPath, out iIndex) != null;
		}

		/// <summary>
		/// Maps a local path to its vault path: the vault root of the workspace that holds it, then
		/// the rest of the path with virtual delimiters. Null outside every workspace.
		/// </summary>
		public string GetVaultPath(string strLocalPath)
		{
			int iIndex;
			string strReturn = RemoveWorkspace(strLocalPath, out iIndex);

			if (strReturn != null)
			{
				// RemoveWorkspace cuts at the directory length, so the remainder keeps its leading
				// delimiter, and after Replace the root is joined to a part that starts with the
				// virtual delimiter.
				strReturn = GetWorkspaceEntry(iIndex).mVaultRoot +
					strReturn.Replace(VaultDefs.PATH_DELIM, VaultDefs.VIRTUAL_PATH_DELIM);
			}

			return strReturn;
		}

		public bool AddLibraryWorkspace(string strWorkspace, string strVaultRoot)
		{
			WorkspaceEntry	entry;
			bool			bReturn;
			
			if (strWorkspace == null || strVaultRoot == null)
			{
				bReturn = false;
			}
			else
			{
				entry = new WorkspaceEntry();
				entry.mVaultRoot = strVaultRoot;
				entry.mWorkspace = strWorkspace;

				// Duplicates are not checked; RemoveWorkspace stops at the first match, so a later
				// entry with the same directory is never used.
				mWorkspaces.Add(entry);
				bReturn = true;
			}


			return bReturn;
		}

		public int NumLibraryWorkspaces()
		{
			int nInt = mWorkspaces.Count - 1;

			return nInt;
		}

		public WorkspaceEntry GetLibraryWorkspace(int iIndex)
		{
			// Library index 0 is list index 1; out-of-range indexes give null.
			WorkspaceEntry entLibWS = GetWorkspaceEntry(iIndex + 1);

			return entLibWS;
		}

		public string RemoveFileFromPath(string strFilename)
		{
			string strReturn = null;		

			strReturn = strFilename;

			// Cuts at the last real delimiter, or at the last virtual one when there is none,
			// dropping the delimiter itself; a bare name gives the main vault root.
			int	iLastSlash = strReturn.LastIndexOf(VaultDefs.PATH_DELIM);
			if(iLastSlash == -1)
			{
				iLastSlash = strReturn.LastIndexOf(VaultDefs.VIRTUAL_PATH_DELIM);
			}

			if (iLastSlash > -1)
			{
				strReturn = strReturn.Substring(0, iLastSlash);
			}
			else
			{
				strReturn = GetRoot();
			}

			return strReturn;
		}

		WorkspaceEntry  GetWorkspaceEntry(int iIndex)
		{
			WorkspaceEntry	entry;

			if (iIndex < 0 || iIndex >= mWorkspaces.Count)
			{
				entry = null;
			}
			else
			{
				entry = (WorkspaceEntry) mWorkspaces[iIndex];
			}


			return entry;
		}

		string RemoveWorkspace(string strFilename, out int iIndex)
		{
			string strTempFilename = null;
			string strReturn = null;
			int iCurIndex;
			string strWorkspace = null;
			WorkspaceEntry entry = null;

			iIndex = -1;

			// Lowercased only for matching; the remainder below is cut from the original, so its
			// case is kept.
			strTempFilename = strFilename.ToLower();

			// Runs from index 0, so the main workspace wins over a library workspace nested inside
			// it.
			for (iCurIndex = 0; iCurIndex < mWorkspaces.Count; ++iCurIndex)
			{
				entry = GetWorkspaceEntry(iCurIndex);
				// Adds the delimiter so that "c:\ws" does not match "c:\ws2\file". Matching
				// ignores case. An entry with no workspace set matches nothing.
				strWorkspace = entry.mWorkspace.ToLower() + VaultDefs.PATH_DELIM;

				if (entry.mWorkspace.Length != 0 && strTempFilename.StartsWith(strWorkspace))
				{
					iIndex = iCurIndex;
					break;
				}
			}

			if (iIndex == -1)
			{
				strReturn = null;
			}
			else
			{
				int iWorkspaceLength = GetWorkspaceEntry(iIndex).mWorkspace.Length;
				strTempFilename = strFilename.Substring(iWorkspaceLength);
				strReturn = strTempFilename;
			}

			return strReturn;
		}

		string RemoveVaultRoot(string strFilename, out int iIndex)
		{
			string strReturn = null;
			string strVaultRoot = null;
			string strTempFilename = null;
			WorkspaceEntry entry = null;

			iIndex = -1;
			strReturn = null;
			strTempFilename = null;

			strTempFilename = strFilename.ToLower();

			// Runs from the last entry back, so library roots are tried before the main one; no
			// delimiter is added, so a root also matches a longer name that begins with it.
			for (int iCurIndex = mWorkspaces.Count - 1; iCurIndex >= 0; iCurIndex--)
			{
				entry = GetWorkspaceEntry(iCurIndex);
				strVaultRoot = entry.mVaultRoot.ToLower();

				if (strTempFilename.StartsWith(strVaultRoot))
				{
					iIndex = iCurIndex;
					break;
				}
			}

			if (iIndex == -1)
			{
				strReturn = null;
			}
			else
			{
				strTempFilename = strFilename.Substring(strVaultRoot.Length);
				strReturn = strTempFilename;
			}

			return strReturn;
		}
	}
}

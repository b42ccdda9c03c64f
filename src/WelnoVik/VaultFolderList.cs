namespace WelnoVik
{
	using System.Collections;

	/// <summary>
	/// The folder views in use; a provider keeps the index of its own.
	/// </summary>
	public class VaultFolderList
	{
		static VaultFolderList	mInstance;

		ArrayList	mFolders = new ArrayList();

		public static VaultFolderList GetVaultFolderList()
		{
			if (mInstance == null)
			{
				mInstance = new VaultFolderList();
			}

			return mInstance;
		}

		public int AddVaultFolder(VaultFolder folder)
		{
			return mFolders.Add(folder);
		}

		/// <summary>
		/// Out-of-range indexes return null.
		/// </summary>
		public VaultFolder GetVaultFolder(int iIndex)
		{
			VaultFolder folder = null;

			if (iIndex >= 0 && iIndex < mFolders.Count)
			{
				folder = (VaultFolder) mFolders[iIndex];
			}

			return folder;
		}
	}
}

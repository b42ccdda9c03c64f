namespace WelnoVik
{
	using System;
	using Vault7WebServices.VaultDocumentService;

	/// <summary>
	/// One folder of the vault as the explore dialog shows it: the folder itself and, cached, its
	/// sub-folders and latest files. Errors from the server are reported through VaultStatus.
	/// </summary>
	public class VaultFolder
	{
		Folder		mRoot;
		Folder[]	mFolders;
		File[]		mFiles;

		public VaultFolder()
		{
			mRoot = null;
			mFolders = new Folder[0];
			mFiles = new File[0];
		}

		public Folder GetRoot()
		{
			return mRoot;
		}

		public Folder[] GetFolders()
		{
			return mFolders;
		}

		public File[] GetFiles()
		{
			return mFiles;
		}

		/// <summary>
		/// The parent of the current folder, or null at the top or when there is no current folder.
		/// </summary>
		public Folder GetParent()
		{
			Folder parent = null;

			if (mRoot != null && mRoot.ParId != -1)
			{
				parent = CallServer(service => service.GetFolderById(mRoot.ParId), mRoot.FullName);
			}

			return parent;
		}

		/// <summary>
		/// Makes the folder current and loads its sub-folders and files. The cache stays as it was
		/// when the server refuses.
		/// </summary>
		public void BuildCache(Folder folder)
		{
			Folder[] folders = CallServer(service => service.GetFoldersByParentId(folder.Id), folder.FullName);
			File[] files = folders == null ? null : CallServer(service => service.GetLatestFilesByFolderId(folder.Id), folder.FullName);

			if (files != null)
			{
				mRoot = folder;
				mFolders = folders;
				mFiles = files;
			}
		}

		public void BuildCache(long lFolderId)
		{
			Folder folder = CallServer(service => service.GetFolderById(lFolderId), null);

			if (folder != null)
			{
				BuildCache(folder);
			}
		}

		/// <summary>
		/// Returns null when the server does not know the path.
		/// </summary>
		public static Folder GetFolderByPath(string strPath)
		{
			return CallServer(service => service.GetFolderByPath(strPath), strPath);
		}

		static T CallServer<T>(Func<DocumentService, T> call, string strText) where T : class
		{
			ATSProviderWrapper wrapper = ATSProviderWrapper.GetATSProviderWrapper();
			T result = null;

			try
			{
				result = call(wrapper.GetVaultManager().GetDocumentService());
			}
			catch (Exception exception)
			{
				wrapper.GetVaultStatus().SendExceptionMessage(exception, strText);
			}

			return result;
		}
	}
}

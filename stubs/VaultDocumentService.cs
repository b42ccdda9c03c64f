// Stand-in for the vault's document web service. It serves the folder on disk that Url names:
// "$" is that folder, its sub-folders and files are the vault's, each vault path gets an id the
// first time it is seen, and a file's Cksum is the CRC-32 of its contents. A file not found comes
// back with Id -1; a folder not found raises a SoapException whose message is FolderNotFoundErrorId.
namespace Vault7WebServices.VaultDocumentService
{
	using System.Collections.Generic;
	using System.IO;
	using System.IO.Hashing;
	using System.Linq;
	using System.Web.Services.Protocols;

	public class Folder
	{
		public long Id;
		public string Name;
		public string FullName;
		public long ParId;
	}

	public class File
	{
		public long Id;
		public string Name;
		public int Cksum;
	}

	public class DocumentService
	{
		public const long FolderNotFoundErrorId = 1013;

		public string Url;

		List<string> mPaths = new List<string>();

		public Folder GetFolderById(long folderId)
		{
			return GetFolderByPath(folderId >= 0 && folderId < mPaths.Count ? mPaths[(int)folderId] : "");
		}

		public Folder GetFolderByPath(string path)
		{
			int slash = path.LastIndexOf('/');

			if (!path.StartsWith("$") || !Directory.Exists(LocalPath(path)))
			{
				throw new SoapException(FolderNotFoundErrorId.ToString(), SoapException.ServerFaultCode);
			}

			return new Folder
			{
				Id = GetId(path),
				Name = path.Substring(slash + 1),
				FullName = path,
				ParId = slash < 0 ? -1 : GetId(path.Substring(0, slash)),
			};
		}

		public Folder[] GetFoldersByParentId(long parentFolderId)
		{
			string parent = GetFolderById(parentFolderId).FullName;

			return Directory.GetDirectories(LocalPath(parent)).OrderBy(name => name)
				.Select(name => GetFolderByPath(parent + "/" + Path.GetFileName(name))).ToArray();
		}

		public File[] GetLatestFilesByFolderId(long folderId)
		{
			string folder = GetFolderById(folderId).FullName;

			return FindLatestFilesByPaths(Directory.GetFiles(LocalPath(folder)).OrderBy(name => name)
				.Select(name => folder + "/" + Path.GetFileName(name)).ToArray());
		}

		public File[] FindLatestFilesByPaths(string[] filePaths)
		{
			return filePaths.Select(path => System.IO.File.Exists(LocalPath(path))
				? new File
				{
					Id = GetId(path),
					Name = path.Substring(path.LastIndexOf('/') + 1),
					Cksum = (int)Crc32.HashToUInt32(System.IO.File.ReadAllBytes(LocalPath(path))),
				}
				: new File { Id = -1 }).ToArray();
		}

		string LocalPath(string path)
		{
			return Url + path.Substring(1);
		}

		long GetId(string path)
		{
			if (!mPaths.Contains(path))
			{
				mPaths.Add(path);
			}

			return mPaths.IndexOf(path);
		}
	}
}

namespace WelnoVik
{
	using System.Collections;
	using System.IO.Hashing;
	using Vault7WebServices.VaultDocumentService;

	/// <summary>
	/// Holds the vault's document service and the checksums of local files, by local path.
	/// </summary>
	public class VaultManager
	{
		DocumentService	mDocumentService;
		Hashtable		mChecksumCache;

		public VaultManager()
		{
			mDocumentService = new DocumentService();
			mChecksumCache = new Hashtable();
		}

		public void SetServer(string strServer)
		{
			mDocumentService.Url = strServer;
		}

		public DocumentService GetDocumentService()
		{
			return mDocumentService;
		}

		/// <summary>
		/// Returns the CRC-32 of the local file. It is computed again only when the file's write
		/// time differs from the one recorded with the cached checksum.
		/// </summary>
		public int GetChecksum(string strLocalPath)
		{
			ChecksumCacheEntry entry = (ChecksumCacheEntry) mChecksumCache[strLocalPath];
			long lModifiedDate = System.IO.File.GetLastWriteTimeUtc(strLocalPath).Ticks;

			if (entry == null)
			{
				entry = new ChecksumCacheEntry();
				mChecksumCache[strLocalPath] = entry;
			}

			if (entry.mChecksumModifiedDate != lModifiedDate)
			{
				entry.mChecksum = (int) Crc32.HashToUInt32(System.IO.File.ReadAllBytes(strLocalPath));
				entry.mChecksumModifiedDate = lModifiedDate;
			}

			return entry.mChecksum;
		}

		public void EmptyCache()
		{
			mChecksumCache.Clear();
		}
	}
}

/*
 * Keeps one shared list of the VaultFile records added so far, created on first use. Records are
 * only appended, counted and read back by position, never removed.
 */
namespace WelnoVik
{
	using System.Collections;

	/// <summary>
	/// The files processed so far, oldest first.
	/// </summary>
	public class VaultFileHistory
	{
		static VaultFileHistory	mInstance;

		ArrayList	mFiles = new ArrayList();

		public static VaultFileHistory GetVaultFileHistory()
		{
			if (mInstance == null)
			{
				mInstance = new VaultFileHistory();
			}

			return mInstance;
		}

		public void AddVaultFile(VaultFile file)
		{
			mFiles.Add(file);
		}

		public int NumFiles()
		{
			return mFiles.Count;
		}

		/// <summary>
		/// Valid indexes run from 0 to NumFiles() - 1; others make ArrayList throw. The cast holds
		/// because AddVaultFile accepts only VaultFile.
		/// </summary>
		public VaultFile GetVaultFile(int iIndex)
		{
			return (VaultFile) mFiles[iIndex];
		}
	}
}

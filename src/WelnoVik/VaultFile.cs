namespace WelnoVik
{
	/// <summary>
	/// A file that ProcessFiles looked at, with the status it wrote for it.
	/// </summary>
	public class VaultFile
	{
		public string	mLocalPath;
		public uint		mStatus;

		public VaultFile(string strLocalPath, uint iStatus)
		{
			mLocalPath = strLocalPath;
			mStatus = iStatus;
		}
	}
}

/*
 * Serializable checksum record with its modified-date stamp and touched flag, starting at -1, 0
 * and false.
 */
using System;

namespace WelnoVik
{
	[Serializable()]
	public class ChecksumCacheEntry
	{
		public ChecksumCacheEntry()
		{
			mChecksum = -1;
			mChecksumModifiedDate = 0;
			mTouched = false;
		}

		public int mChecksum;
		public long mChecksumModifiedDate;

		public bool	mTouched;
	}

}

/*
 * Creates one shared wrapper on the first GetATSProviderWrapper call and reuses it afterwards. It
 * hands out the same manager, status and workspace to every caller, so a server set through the
 * manager or a client access set through the status is seen everywhere.
 */
namespace WelnoVik
{
	/// <summary>
	/// The one object that owns the provider's manager, status and workspace.
	/// </summary>
	public class ATSProviderWrapper
	{
		static ATSProviderWrapper	mInstance;

		VaultManager	mVaultManager;
		VaultStatus		mVaultStatus;
		VaultWorkspace	mVaultWorkspace;

		/// <summary>
		/// Private, so the only way to get an instance is GetATSProviderWrapper.
		/// </summary>
		ATSProviderWrapper()
		{
			mVaultManager = new VaultManager();
			mVaultStatus = new VaultStatus();
			mVaultWorkspace = new VaultWorkspace();
		}

		public static ATSProviderWrapper GetATSProviderWrapper()
		{
			if (mInstance == null)
			{
				mInstance = new ATSProviderWrapper();
			}

			return mInstance;
		}

		public VaultManager GetVaultManager()
		{
			return mVaultManager;
		}

		public VaultStatus GetVaultStatus()
		{
			return mVaultStatus;
		}

		public VaultWorkspace GetVaultWorkspace()
		{
			return mVaultWorkspace;
		}
	}
}

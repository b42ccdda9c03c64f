namespace WelnoVik
{
	using System.IO;

	public class VaultDefs
	{
		public const string DEFAULT_VAULT_ROOT = "$";
		public static readonly string PATH_DELIM = Path.DirectorySeparatorChar.ToString();
		public const string VIRTUAL_PATH_DELIM = "/";

		public const string EXPLORER_FILTER_EXT = ".";
		public const string EXPLORER_FILTER_PREFIX = "*";
		public const string EXPLORER_FILTER_ALL_FILES = "*.*";
		public const string EXPLORER_FILTER_DELIM = ";";

		// The settings file, in the user's application data folder, and its sections and keys.
		public const string SETTINGS_FILE = "WelnoVik.ini";
		public const string SETTINGS_VAULT = "Vault";
		public const string SETTINGS_SERVER = "Server";
		public const string SETTINGS_WORKSPACE = "Workspace";
		public const string SETTINGS_FOLDER = "Folder";
		public const string SETTINGS_ROOT = "Root";
		public const string SETTINGS_ENFORCED = "Enforced";

		// The status bits that ProcessFiles writes for each file.
		public const uint STATUS_NOT_IN_VAULT = 0x1;
		public const uint STATUS_MODIFIED = 0x2;
		public const uint STATUS_OUTSIDE_WORKSPACE = 0x40;
	}
}

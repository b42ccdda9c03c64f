// An example host: it loads the provider as the host program does, hands it a client access that
// prints each status message, and passes one command a line from standard input to the provider
// or to one of its dialogs, printing what comes back.
using System;
using System.Runtime.InteropServices;
using WelnoVikUI;

unsafe class Program
{
	/// <summary>
	/// Reached through slot 0 of the table that Main builds, so its signature must match the
	/// function pointer type stored there; null texts print as "(none)".
	/// </summary>
	static void StatusMessage(IATSClientAccess* self, int iMsgID, sbyte* szText1, sbyte* szText2, bool bFlag)
	{
		Console.WriteLine($"status {iMsgID}: {Text(szText1)} | {Text(szText2)} | {bFlag}");
	}

	static string Text(sbyte* sz) => sz == null ? "(none)" : new string(sz);

	/// <summary>
	/// Copies the text into unmanaged ANSI memory, the sbyte* form that the Module1 calls read.
	/// </summary>
	static sbyte* Ansi(string text) => (sbyte*)Marshal.StringToHGlobalAnsi(text);

	static void Show(ExploreDialog dialog, string result)
	{
		Console.WriteLine($"{result} {dialog.Path}: {string.Join(" ", dialog.Entries)}");
	}

	static void Main()
	{
		// Lays out a client access as IATSClientAccess describes: its first word points to a
		// one-slot table of function pointers, and slot 0 holds StatusMessage.
		void** table = (void**)Marshal.AllocHGlobal(sizeof(void*));
		table[0] = (delegate*<IATSClientAccess*, int, sbyte*, sbyte*, bool, void>)&StatusMessage;
		IATSClientAccess* client = (IATSClientAccess*)Marshal.AllocHGlobal(sizeof(void*));
		*(void***)client = table;

		Console.WriteLine($"version {Module1.GetATSVersion()}");
		IATSProvider* provider = Module1.GetIATSProvider(client);
		// GetIATSProvider hands back its ATSProvider allocation cast to IATSProvider*, so casting
		// it back gives the Module1 calls the pointer they take.
		WelnoVik.ATSProvider* e = (WelnoVik.ATSProvider*)provider;
		ExploreDialog explore = new ExploreDialog(provider);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splits at the first space only, so "open my file.prj" gives the command "open" and
			// the argument "my file.prj"; a line with no space leaves the argument null.
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1] : null;
			Console.WriteLine("> " + line);
			switch (words[0])
			{
				case "state":
					Console.WriteLine($"active {Module1.IsActive(e)}, project open {Module1.IsProjectOpen(e)}, " +
						$"offline {Module1.IsOffline(e)}, capabilities {Module1.GetCapabilities(e)}");
					break;
				case "folder":
					// Without an argument, null is passed instead of a string.
					Console.WriteLine(Module1.SetWorkingFolder(e, argument == null ? null : Ansi(argument)));
					break;
				case "open":
					Console.WriteLine(Module1.OpenProject(e, Ansi(argument), null, 0));
					break;
				case "close":
					Console.WriteLine(Module1.CloseProject(e, 0));
					break;
				case "process":
					// Every file's status starts at uint.MaxValue, so a file whose status is never
					// written prints 0xFFFFFFFF.
					string[] files = argument.Split(' ');
					ATSFileList list;
					list.nFiles = files.Length;
					list.pszFiles = (sbyte**)Marshal.AllocHGlobal(files.Length * sizeof(sbyte*));
					list.pStatus = (uint*)Marshal.AllocHGlobal(files.Length * sizeof(uint));
					for (int i = 0; i < files.Length; i++)
					{
						list.pszFiles[i] = Ansi(files[i]);
						list.pStatus[i] = uint.MaxValue;
					}
					int result = Module1.ProcessFiles(e, &list, 0);
					for (int i = 0; i < files.Length; i++)
					{
						Console.WriteLine($"{files[i]}: 0x{list.pStatus[i]:X}");
					}
					Console.WriteLine(result);
					break;
				case "cancel":
					Console.WriteLine(new ProgressDialog(provider).Cancel());
					break;
				case "history":
					Console.WriteLine(new HistoryDialog(provider).CanSelect(int.Parse(argument)));
					break;
				case "explore-open":
					explore.Open();
					Show(explore, "shown");
					break;
				case "explore-filter":
					explore.SetFilter(argument);
					// Reopens the dialog after the filter changes, because the filter is read only
					// when the dialog is filled.
					explore.Open();
					Show(explore, "shown");
					break;
				case "explore-up":
					Show(explore, explore.Up().ToString());
					break;
				case "explore-path":
					Show(explore, explore.SelectPath(int.Parse(argument)).ToString());
					break;
				case "explore-back":
					Show(explore, explore.Back().ToString());
					break;
				default:
					Console.WriteLine("unknown command");
					break;
			}
		}
		// Runs once standard input ends, after the last command.
		Module1.ReleaseIATSProvider(provider);
	}
}

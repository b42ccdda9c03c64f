// Stand-in for the dialog module's side of the provider's dialogs (WelnoVikUI.dll): each dialog
// passes a user's actions to the provider's handlers with the provider's address plus the offset
// of the events it stands for (progress 12, history 16, explore 20).
namespace WelnoVikUI
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	public unsafe class ProgressDialog
	{
		readonly WelnoVik.ATSProvider* mProvider;

		public ProgressDialog(IATSProvider* provider)
		{
			mProvider = (WelnoVik.ATSProvider*)provider;
		}

		public bool Cancel()
		{
			return Module1.OnProgressCancel((WelnoVik.ATSProvider*)((nint)mProvider + 12), null);
		}
	}

	public unsafe class HistoryDialog
	{
		readonly WelnoVik.ATSProvider* mProvider;

		public HistoryDialog(IATSProvider* provider)
		{
			mProvider = (WelnoVik.ATSProvider*)provider;
		}

		public bool CanSelect(int index)
		{
			return Module1.CanSelectHistoryEntry((WelnoVik.ATSProvider*)((nint)mProvider + 16), index, null);
		}
	}

	/// <summary>
	/// Implements IWelnoVikExploreDialog: a native block holding the table of its functions and a
	/// handle to this object. It keeps the path and the entries the provider gives it (folders
	/// end with '/') and the filters the user chose.
	/// </summary>
	public unsafe class ExploreDialog
	{
		static readonly void** Table = CreateTable();

		readonly WelnoVik.ATSProvider* mEvents;
		readonly IWelnoVikExploreDialog* mSelf;
		IntPtr mFilter;

		public string Path;
		public readonly List<string> Entries = new List<string>();

		public ExploreDialog(IATSProvider* provider)
		{
			mEvents = (WelnoVik.ATSProvider*)((nint)provider + 20);
			mSelf = (IWelnoVikExploreDialog*)Marshal.AllocHGlobal(2 * sizeof(void*));
			((void**)mSelf)[0] = Table;
			((IntPtr*)mSelf)[1] = GCHandle.ToIntPtr(GCHandle.Alloc(this));
		}

		/// <summary>
		/// Filters such as "*.dwg;*.dxf"; null for none.
		/// </summary>
		public void SetFilter(string filter)
		{
			Marshal.FreeHGlobal(mFilter);
			mFilter = filter == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(filter);
		}

		public void Open()
		{
			Module1.OnExploreDialogInit(mEvents, mSelf);
		}

		/// <summary>
		/// A click on segment index of the path shown.
		/// </summary>
		public bool SelectPath(int index)
		{
			return Module1.OnExplorePathSelected(mEvents, mSelf, index, Path.Split('/').Length);
		}

		public bool Up()
		{
			return Module1.OnExploreUp(mEvents, mSelf);
		}

		public bool Back()
		{
			return Module1.CanExploreBack(mEvents, mSelf) && Module1.OnExploreBack(mEvents, mSelf);
		}

		static void** CreateTable()
		{
			void** table = (void**)Marshal.AllocHGlobal(4 * sizeof(void*));
			table[0] = (delegate*<IWelnoVikExploreDialog*, void>)&ClearEntries;
			table[1] = (delegate*<IWelnoVikExploreDialog*, sbyte*, bool, void>)&AddEntry;
			table[2] = (delegate*<IWelnoVikExploreDialog*, sbyte*, void>)&SetPath;
			table[3] = (delegate*<IWelnoVikExploreDialog*, sbyte*>)&GetFilter;
			return table;
		}

		static ExploreDialog Of(IWelnoVikExploreDialog* self)
		{
			return (ExploreDialog)GCHandle.FromIntPtr(((IntPtr*)self)[1]).Target;
		}

		static void ClearEntries(IWelnoVikExploreDialog* self)
		{
			Of(self).Entries.Clear();
		}

		static void AddEntry(IWelnoVikExploreDialog* self, sbyte* szName, bool bFolder)
		{
			Of(self).Entries.Add(new string(szName) + (bFolder ? "/" : ""));
		}

		static void SetPath(IWelnoVikExploreDialog* self, sbyte* szPath)
		{
			Of(self).Path = new string(szPath);
		}

		static sbyte* GetFilter(IWelnoVikExploreDialog* self)
		{
			return (sbyte*)Of(self).mFilter;
		}
	}
}

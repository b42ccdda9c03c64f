// Stand-in for the Win32 profile functions GetPrivateProfileStringA and WritePrivateProfileStringA:
// they read and write "Key=Value" lines under "[Section]" headers of an INI file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Copies the value of p1 in section p0 of file p5 (or the default p2) into the buffer p3 of
	/// p4 bytes, cut to fit with its terminating zero, and returns the bytes copied.
	/// </summary>
	public unsafe static uint GetPrivateProfileStringA(
		sbyte* p0,
		sbyte* p1,
		sbyte* p2,
		sbyte* p3,
		uint p4,
		sbyte* p5)
	{
		List<string> lines = ReadProfile(new string(p5));
		int index = FindProfileKey(lines, new string(p0), new string(p1));
		string value = index < 0 ? new string(p2) : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
		byte[] bytes = System.Text.Encoding.Default.GetBytes(value);
		int count = Math.Min(bytes.Length, (int)p4 - 1);
		Marshal.Copy(bytes, 0, (IntPtr)p3, count);
		p3[count] = 0;
		return (uint)count;
	}

	/// <summary>
	/// Sets key p1 of section p0 in file p3 to p2, adding the section or the key where missing.
	/// </summary>
	public unsafe static int WritePrivateProfileStringA(
		sbyte* p0,
		sbyte* p1,
		sbyte* p2,
		sbyte* p3)
	{
		string file = new string(p3);
		string section = new string(p0);
		string line = new string(p1) + "=" + new string(p2);
		List<string> lines = ReadProfile(file);
		int index = FindProfileKey(lines, section, new string(p1));
		if (index >= 0)
		{
			lines[index] = line;
		}
		else
		{
			index = lines.FindIndex(text => IsProfileSection(text, section));
			if (index < 0)
			{
				lines.Add("[" + section + "]");
				index = lines.Count - 1;
			}
			lines.Insert(index + 1, line);
		}
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllLines(file, lines);
		return 1;
	}

	static List<string> ReadProfile(string file)
	{
		return File.Exists(file) ? new List<string>(File.ReadAllLines(file)) : new List<string>();
	}

	static bool IsProfileSection(string line, string section)
	{
		return string.Compare(line.Trim(), "[" + section + "]", true) == 0;
	}

	/// <summary>
	/// The index of the line that holds the key in the section, or -1. Names ignore case.
	/// </summary>
	static int FindProfileKey(List<string> lines, string section, string key)
	{
		bool inSection = false;
		for (int i = 0; i < lines.Count; i++)
		{
			string line = lines[i].Trim();
			if (line.StartsWith("["))
			{
				inSection = IsProfileSection(line, section);
			}
			else if (inSection && line.Contains("=") && string.Compare(line.Substring(0, line.IndexOf('=')).Trim(), key, true) == 0)
			{
				return i;
			}
		}
		return -1;
	}
}

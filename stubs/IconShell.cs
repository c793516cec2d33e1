// Stand-in for the shell's SHGetFileInfo and user32's DestroyIcon (Windows' own): hIcon gets the
// file's associated icon as System.Drawing gives it on this machine, until it is destroyed.
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SpeechStudio
{
	[Flags]
	public enum SHGFI : uint
	{
		LargeIcon = 0x0,
		SmallIcon = 0x1,
		Icon = 0x100
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}

	public class IconShell
	{
		// The icons are kept until DestroyIcon, so their handles stay valid for Icon.FromHandle.
		private static ArrayList icons = new ArrayList();

		public static IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags)
		{
			Icon icon = Icon.ExtractAssociatedIcon(pszPath);
			lock(icons) icons.Add(icon);
			psfi.hIcon = icon.Handle;
			psfi.szDisplayName = System.IO.Path.GetFileName(pszPath);
			return new IntPtr(1);
		}

		public static bool DestroyIcon(IntPtr hIcon)
		{
			lock(icons)
			{
				foreach(Icon icon in icons)
				{
					if(icon.Handle != hIcon) continue;
					icons.Remove(icon);
					icon.Dispose();
					return true;
				}
			}
			return false;
		}
	}
}

/*
 * Win32 window style bits as an unsigned enum; the values follow the Windows API constants, some
 * names alias the same bits, and the last entries are combinations of others.
 */
namespace TalriTia
{
	public enum Win32WS: uint
	{
		WS_OVERLAPPED       = 0x00000000,
		WS_POPUP            = 0x80000000,
		WS_CHILD            = 0x40000000,
		WS_MINIMIZE         = 0x20000000,
		WS_VISIBLE          = 0x10000000,
		WS_DISABLED         = 0x08000000,
		WS_CLIPSIBLINGS     = 0x04000000,
		WS_CLIPCHILDREN     = 0x02000000,
		WS_MAXIMIZE         = 0x01000000,
		WS_CAPTION          = 0x00C00000,
		WS_BORDER           = 0x00800000,
		WS_DLGFRAME         = 0x00400000,
		WS_VSCROLL          = 0x00200000,
		WS_HSCROLL          = 0x00100000,
		WS_SYSMENU          = 0x00080000,
		WS_THICKFRAME       = 0x00040000,
		WS_GROUP            = 0x00020000,
		WS_TABSTOP          = 0x00010000,

		/// <summary>
		/// These reuse the bits of WS_GROUP and WS_TABSTOP; C# allows duplicate enum values, so
		/// they compare equal.
		/// </summary>
		WS_MINIMIZEBOX      = 0x00020000,
		WS_MAXIMIZEBOX      = 0x00010000,

		WS_TILED            = 0x00000000,
		WS_ICONIC           = 0x20000000,
		WS_SIZEBOX          = 0x00040000,
		/// <summary>
		/// Refers forward to WS_OVERLAPPEDWINDOW; C# resolves enum members whatever their order.
		/// </summary>
		WS_TILEDWINDOW      = WS_OVERLAPPEDWINDOW,

		/// <summary>
		/// 0x00C00000 | 0x00080000 | 0x00040000 | 0x00020000 | 0x00010000 gives 0x00CF0000.
		/// </summary>
		WS_OVERLAPPEDWINDOW = (WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX),
		/// <summary>
		/// 0x80000000 | 0x00800000 | 0x00080000 gives 0x80880000.
		/// </summary>
		WS_POPUPWINDOW      = (WS_POPUP | WS_BORDER | WS_SYSMENU),
		WS_CHILDWINDOW      = (WS_CHILD)
	}
}

/*
 * A few Win32 window message identifiers, whose values follow the Windows API constants.
 */
namespace TalriTia
{
	public enum Win32WM: uint
	{
		WM_PAINT         = 0x000F,
		WM_ERASEBKGND    = 0x0014,
		WM_MOUSEMOVE     = 0x0200,
		WM_MOUSEWHEEL    = 0x020A,
	}
}

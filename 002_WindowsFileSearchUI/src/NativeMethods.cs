using System.Runtime.InteropServices;

namespace WindowsFileSearch.UI;

internal static class NativeMethods
{
    private const int WM_SETREDRAW = 0x000B;

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    /// <summary>Turns painting of the control off or back on while it is being filled.</summary>
    public static void SetRedraw(Control control, bool enabled)
        => SendMessage(control.Handle, WM_SETREDRAW, enabled ? (IntPtr)1 : IntPtr.Zero, IntPtr.Zero);
}

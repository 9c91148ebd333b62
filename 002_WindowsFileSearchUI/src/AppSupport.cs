/*
 * Opens the support page from the menu by starting Explorer with the page address. If the process
 * cannot be started, the error is shown in a message box owned by the calling window rather than
 * thrown.
 */
using WindowsFileSearch.UI.Shell;

namespace WindowsFileSearch.UI;

internal static class AppSupport
{
    private const string BuyMeACoffeeUrl = "https://coffee.example/sampledev";

    /// <summary>Opens the support page in the browser through Explorer.</summary>
    public static void OpenBuyMeACoffee(IWin32Window owner)
    {
        try
        {
            ShellHelper.Start("explorer.exe", BuyMeACoffeeUrl);
        }
        catch (Exception ex)
        {
            MessageBox.Show(owner, "Could not open the support page: " + ex.Message, AppInfo.AppTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

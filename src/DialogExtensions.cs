using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Confirmation and toast for any script: this.Confirm(text, title) waits for the user's answer,
/// this.ShortToast(text) shows the global tip briefly.
/// </summary>
public static class DialogExtensions
{
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    static extern int MessageBox(IntPtr hWnd, string text, string caption, uint type);

    /// <summary>
    /// The caller needs the answer at once, so the project's dialogs (answered by callback) can't
    /// serve: the Windows player asks with the system's OK/Cancel box (MB_OKCANCEL | MB_ICONQUESTION)
    /// and OK (IDOK) confirms. Where the system has no such box the console asks, "y" confirms.
    /// </summary>
    public static bool Confirm(this MonoBehaviour self, string text, string title)
    {
        try
        {
            return MessageBox(IntPtr.Zero, text, title, 0x21) == 1;
        }
        catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
        {
            Console.Write(title + ": " + text + " (y/n) ");
            string answer = Console.ReadLine();
            return answer != null && answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase);
        }
    }

    public static void ShortToast(this MonoBehaviour self, string text)
    {
        if (AlertGlobalTipPanel.Instance != null)
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(text, 1.5f);
    }
}

/*
 * Keeps the auto-save timer state in static fields and writes the design JSON as UTF-8 to the PC
 * temporary path.
 */
using System.IO;
using System.Text;

/// <summary>
/// PC 设计自动保存：计时在 ShareMethods.FixedUpdate 中进行，到时保存设计 JSON 到暂存文件
/// </summary>
public static class AutoSave
{
    //进入设计后开始计时
    public static bool beginAutoSaveTime = false;
    //正在自动保存
    public static bool autoSaving = false;
    //当前计数（FixedUpdate 次数）
    public static int autoSaveCurTimer = 0;
    //自动保存间隔：3分钟（每秒50次 FixedUpdate）
    public static int autoSaveTimer = 9000;

    /// <summary>
    /// 写入暂存文件，下次启动时提示恢复
    /// </summary>
    public static void autoSave(string json)
    {
        try
        {
            string path = PCController.pcController.pcTemporaryPath;
            // Creates the folder if needed; an existing folder is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json, Encoding.UTF8);
            if (ShareMethods.shareMethods != null)
                ShareMethods.shareMethods.AddLogStrMessage("autoSave " + path, false);
        }
        finally
        {
            // Runs in finally, so the flag and counter reset even when the write throws; the
            // exception still reaches the caller.
            autoSaving = false;
            autoSaveCurTimer = 0;
        }
    }
}

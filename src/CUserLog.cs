/*
 * Reports the first error or exception Unity logs as a JSON error record. Start registers two log
 * callbacks when isIOSandAndroid is true: the main-thread one uploads at once, while the threaded
 * one parks its strings in a lock-guarded pending pair that Update sends on the main thread.
 * isGameOver stops both callbacks after the first report. UpLoadException builds a LogData from
 * the message, system info and ShareMethods.currentUpLoadLog, serializes it with LitJson, appends
 * it to the shared log, writes it to a platform-specific errorLog.txt and, outside debug mode,
 * notifies the controller.
 */
using UnityEngine;
using LitJson;

public class CUserLog : MonoBehaviour {

    /// <summary>
    /// Set once an error or exception has been handled; both callbacks return early afterwards, so
    /// later errors are ignored.
    /// </summary>
    private bool isGameOver;
    /// <summary>
    /// Guards the pending pair shared between the threaded log callback and Update.
    /// </summary>
    private readonly object pendingLock = new object();
    private string pendingModule;
    private string pendingAffair;

    /// <summary>
    /// The pending report is copied and cleared inside the lock, then uploaded outside it, so the
    /// callback thread never waits on the file work in UpLoadException.
    /// </summary>
    private void Update()
    {
        string module = null;
        string affair = null;
        lock (pendingLock)
        {
            if (pendingModule != null)
            {
                module = pendingModule;
                affair = pendingAffair;
                pendingModule = null;
                pendingAffair = null;
            }
        }
        // module is non-null only when the threaded callback queued a report since the last frame.
        if (module != null)
            UpLoadException(module, "error", affair);
    }

    private void Start()
    {
        // Callbacks are registered only when isIOSandAndroid is true; otherwise this component
        // reports nothing.
        if (ShareMethods.isIOSandAndroid())
        {
            Application.RegisterLogCallback(ProgressExceptionReport);
            Application.RegisterLogCallbackThreaded(ProgressThreadExceptionReport);
        }
    }

    /// <summary>
    /// 进行异常捕获
    /// </summary>
    public void ProgressExceptionReport(string condtion, string statckTracr, LogType type)
    {
        if (isGameOver)
            return;

        if (type == LogType.Error || type == LogType.Exception)
        {
            // Here the stack trace becomes the module and the condition becomes the affair.
            statckTracr = statckTracr.Replace(" ", "_");
            condtion = condtion.Replace(" ", "_");
                UpLoadException(statckTracr, "error", condtion);
            isGameOver = true;
        }
    }

    /// <summary>
    /// 异常捕获，协程就出错
    /// </summary>
    public void ProgressThreadExceptionReport(string condtion, string statckTracr, LogType type)
    {
        if (isGameOver)
            return;

        if (type == LogType.Error || type == LogType.Exception)
        {
            statckTracr = statckTracr.Replace(" ", "_");
            condtion = condtion.Replace(" ", "_");
            // The report is handed to Update, which sends it on the main thread; here the
            // condition is stored as module and the stack trace as affair.
            lock (pendingLock)
            {
                pendingModule = condtion;
                pendingAffair = statckTracr;
            }
            isGameOver = true;
        }
    }

    /// <summary>
    /// module and affair must be non-null, since Replace is called on them; spaces become
    /// underscores again, which leaves text already converted by a callback unchanged.
    /// </summary>
    public void UpLoadException(string module, string affairType, string affair)
    {
        module = module.Replace(" ", "_");
        affair = affair.Replace(" ", "_");
        //异常数据
        LogData log = new LogData();
        log.module = module;
        log.affairType = affairType;
        log.affair = affair;

        log.Browser = SystemInfo.operatingSystem;
        log.CPU = SystemInfo.processorType;
        log.GPU = SystemInfo.graphicsDeviceName + " 显卡着色器级别:" + SystemInfo.graphicsShaderLevel + " 显卡版本:" + SystemInfo.graphicsDeviceVersion + " 当前现存:" + SystemInfo.graphicsDeviceName;

        log.Memory = SystemInfo.systemMemorySize.ToString();

        // CurrentOperation and Memo come from ShareMethods.currentUpLoadLog, so it must be set
        // before any error is reported.
        log.CurrentOperation = ShareMethods.currentUpLoadLog.OperateType;

        log.Memo = ShareMethods.currentUpLoadLog.OperateMessage;

        log.logtime = System.DateTime.Now.ToString();

        string json = JsonMapper.ToJson(log);
        ShareMethods.shareMethods.AddLogStrMessage("end Operation Log Tmer:" + System.DateTime.Now.ToString() + " Cur Memory = " + ShareMethods.useMemoryInPadValue + "M");

        ShareMethods.shareMethods.AddLogStrMessage("\n\nError Message:" + json);

        ShareMethods.shareMethods.exceptionWriteAllLog();

        // The default path is under persistentDataPath/APP; Android replaces it with
        // strAndroidPath followed directly by errorLog.txt, and Windows uses the APP/Ultimate
        // folder.
        string path = Application.persistentDataPath + "/APP/errorLog.txt";
        if (ShareMethods.curDeviceType == MyDeviceType.Android)
        {
            path = CSencesController.strAndroidPath + "errorLog.txt";
        }
        if (ShareMethods.curDeviceType == MyDeviceType.Windows)
        {
            path = Application.persistentDataPath + "/APP/Ultimate/errorLog.txt";
        }
        ShareMethods.CreateU3dLogFile(path, json);
        // ListeningLogMessage is called only outside debug mode.
        if (!ShareMethods.shareMethods.isDebugModel)
        {
            CSencesController.Instance.ListeningLogMessage(string.Empty);
        }
    }

    /// <summary>
    /// 用于有特殊目的存储异常日志
    /// </summary>
    private void fnWriteLogOnU3d(string strLogMessage)
    {
        if (string.IsNullOrEmpty(strLogMessage))
            return;
        // The file name carries a yyyyMMddHHmmss stamp, so two logs written in the same second
        // share a name.
        string strFilePath = ShareMethods.ReturnChoosePath("LogError_u3d_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt");
        string strDocmentsPath = strFilePath.Replace("file://", string.Empty).Replace("/Furnitures/", "/U3dWriterLog/");
        ShareMethods.CreateU3dLogFile(strDocmentsPath, strLogMessage);
    }
}

/// <summary>
/// Serialized by JsonMapper.ToJson, so renaming a property changes its key in the written error
/// record.
/// </summary>
public class LogData
{
    public string module { get; set; }
    public string affairType { get; set; }
    public string affair { get; set; }

    public string Browser { get; set; }
    public string CPU { get; set; }
    public string GPU { get; set; }
    public string Memory { get; set; }
    public string CurrentOperation { get; set; }
    public string Memo { get; set; }
    public string logtime { get; set; }
}

public class UploadLog
{
    public string OperateType { get; set; }
    public string OperateMessage { get; set; }
}

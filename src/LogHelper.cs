using System;

/// <summary>
/// 日志帮助类
/// </summary>
public static class LogHelper
{
    public const int InformationLevel = 30;
    public const int DebugLevl = 20;
    public const int WarningLevel = 10;
    public const int ErrorLevel = 5;
    public const int NONE = -1;

    /// <summary>
    /// LogLevel starts at NONE (-1), which is below every threshold, so each check fails until some
    /// code raises LogLevel.
    /// </summary>
    static LogHelper()
    {
        LogLevel = NONE;
    }

    /// <summary>
    /// 日志等级
    /// </summary>
    public static int LogLevel { get; set; }

    /// <summary>
    /// 信息
    /// </summary>
    public static void I(string referencreCode, string message)
    {
        // Runs only when LogLevel is 30 or more. WriteToTextFile then prefixes the message with
        // the current time, formatted as yyyy-MM-dd HH:mm:ss, and with the reference code.
        if (LogLevel >= InformationLevel)
        {
            WriteToTextFile(referencreCode, message);
        }
    }

    /// <summary>
    /// 调试
    /// </summary>
    public static void D(string referencreCode, string message)
    {
        if (LogLevel >= DebugLevl)
        {
        }
    }

    /// <summary>
    /// 警告
    /// </summary>
    public static void W(string referencreCode, string messasge)
    {
        if (LogLevel >= WarningLevel)
        {
        }
    }

    /// <summary>
    /// 错误
    /// </summary>
    public static void E(string referencreCode, string messasge)
    {
        if (LogLevel >= ErrorLevel)
        {

        }
    }

    //创建写入文件的线程锁对象
    static object lockObject = new object();
    static void WriteToTextFile(string referencreCode, string message)
    {
        message = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + referencreCode + " " + message;
        // Every caller shares the one static lockObject, so the timestamped text is handled by one
        // thread at a time.
        lock (lockObject) //lock为线程锁，同一时间只有一个进程可以进入lock语句块
        {
        }
    }
}

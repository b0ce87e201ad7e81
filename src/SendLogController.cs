/*
 * Collects timing logs for five operations, each with at most one pending SendLogToServerRequest
 * in its own field. A CallerStartTime stamp creates the request if none exists, and later stamps
 * fill in its other times and parameters. The CallerEndTime stamp hands it to UnityToService, and
 * once the send reports back, or when sending is off, the field is reset to null so the next
 * CallerStartTime begins a fresh log.
 */
using System;

public class SendLogController
{
    private SendLogToServerRequest openSolutionTimeLogToServerRequest;

    private SendLogToServerRequest U3DOpenHouseJsonLogToServerRequest;

    private SendLogToServerRequest U3DSaveProgramDataToJsonLogToServerRequest;

    private SendLogToServerRequest U3DSingleRoomGo3DTimeLogToServerRequest;

    private SendLogToServerRequest U3DBirdEyeViewTimeLogToServerRequest;

    /// <summary>
    /// Each key names one log when its request is created; clearDataByUserInfo matches the returned
    /// user info against these same strings to decide which field to reset.
    /// </summary>
    private string openSolutionTimeKeyStr = "OpenSolutionTime";

    private string U3DOpenHouseJsonKeyStr = "U3DOpenHouseJson";

    private string U3DSaveProgramDataToJsonKeyStr = "U3DSaveProgramDataToJson";

    private string U3DSingleRoomGo3DTimeKeyStr = "U3DGoSingleRoom";

    private string U3DBirdEyeViewTimeKeyStr = "U3DBirdEyeView";

    public SendLogController()
    {

    }

    public void createOpenSolutionTimeLog(sendLogCheckNum type, string Parameters = null)
    {
        // Unlike the house-JSON and save-JSON logs, this log also starts the download manager's
        // save timer on every CallerStartTime, even when a request is already pending.
        if (type == sendLogCheckNum.CallerStartTime)
        {
            DownloadManage.downloadManage.beginSaveTimer();
        }

        // Only CallerStartTime may create the request; any other stamp while the field is null
        // passes null on and is ignored. A repeated CallerStartTime reuses the pending request and
        // overwrites its start time.
        if (openSolutionTimeLogToServerRequest == null && type == sendLogCheckNum.CallerStartTime)
        {
            openSolutionTimeLogToServerRequest = SendLogToServerRequest.CreateRequest(openSolutionTimeKeyStr);
        }
        setLogDate(openSolutionTimeLogToServerRequest, type, Parameters);
    }

    public void createU3DOpenHouseJsonLog(sendLogCheckNum type, string Parameters = null)
    {
        if (U3DOpenHouseJsonLogToServerRequest == null && type == sendLogCheckNum.CallerStartTime)
        {
            U3DOpenHouseJsonLogToServerRequest = SendLogToServerRequest.CreateRequest(U3DOpenHouseJsonKeyStr);
        }
        setLogDate(U3DOpenHouseJsonLogToServerRequest, type, Parameters);
    }

    public void createU3DSaveProgramDataToJsonLog(sendLogCheckNum type, string Parameters = null)
    {
        if (U3DSaveProgramDataToJsonLogToServerRequest == null && type == sendLogCheckNum.CallerStartTime)
        {
            U3DSaveProgramDataToJsonLogToServerRequest = SendLogToServerRequest.CreateRequest(U3DSaveProgramDataToJsonKeyStr);
        }
        setLogDate(U3DSaveProgramDataToJsonLogToServerRequest, type, Parameters);
    }

    public void createU3DSingleRoomGo3DTimeLog(sendLogCheckNum type, string Parameters = null)
    {
        if (type == sendLogCheckNum.CallerStartTime)
        {
            DownloadManage.downloadManage.beginSaveTimer();
        }

        if (U3DSingleRoomGo3DTimeLogToServerRequest == null && type == sendLogCheckNum.CallerStartTime)
        {
            U3DSingleRoomGo3DTimeLogToServerRequest = SendLogToServerRequest.CreateRequest(U3DSingleRoomGo3DTimeKeyStr);
        }
        setLogDate(U3DSingleRoomGo3DTimeLogToServerRequest, type, Parameters);
    }

    public void createU3DBirdEyeViewTimeLog(sendLogCheckNum type, string Parameters = null)
    {
        if (type == sendLogCheckNum.CallerStartTime)
        {
            DownloadManage.downloadManage.beginSaveTimer();
        }

        if (U3DBirdEyeViewTimeLogToServerRequest == null && type == sendLogCheckNum.CallerStartTime)
        {
            U3DBirdEyeViewTimeLogToServerRequest = SendLogToServerRequest.CreateRequest(U3DBirdEyeViewTimeKeyStr);
        }
        setLogDate(U3DBirdEyeViewTimeLogToServerRequest, type, Parameters);
    }

    /// <summary>
    /// Stamps the local DateTime.Now into the one time field matching the stage type; a null
    /// request means that log was never started, so nothing is recorded.
    /// </summary>
    public void setLogDate(SendLogToServerRequest request, sendLogCheckNum type, string Parameters)
    {
        if (request == null)
        {
            return;
        }

        switch (type)
        {
            case sendLogCheckNum.CallerStartTime:
                request.CallerStartTime = DateTime.Now;
                break;
            case sendLogCheckNum.StartTime:
                request.StartTime = DateTime.Now;
                break;
            case sendLogCheckNum.CheckOne:
                request.CheckOne = DateTime.Now;
                break;
            case sendLogCheckNum.CheckTwo:
                request.CheckTwo = DateTime.Now;
                break;
            case sendLogCheckNum.CheckThree:
                request.CheckThree = DateTime.Now;
                break;
            case sendLogCheckNum.EndTime:
                request.EndTime = DateTime.Now;
                break;
            case sendLogCheckNum.CallerEndTime:
                request.CallerEndTime = DateTime.Now;
                break;
        }
        // Parameters accumulate across calls, each prefixed by a space: starting from null, adding
        // "a" then "b" gives " a b".
        if (!string.IsNullOrEmpty(Parameters))
        {
            request.Parameters = request.Parameters + " " + Parameters;
        }

        // CallerEndTime closes the log. With no UnityToService instance or with sending switched
        // off, the data is dropped at once instead of sent, so the next CallerStartTime still
        // creates a new request.
        if (type == sendLogCheckNum.CallerEndTime)
        {
            if (UnityToService.unityToService != null && UnityToService.callAPISendLog)
            {
                // MethodName travels as the user info that the callbacks return; the field is
                // reset only if it equals one of the key strings.
                UnityToService.unityToService.SendLogToServer(request, SendLogToServerSuccessCallback, SendLogToServerFailCallback, request.MethodName);
            }
            else
            {
                clearDataByUserInfo(request.MethodName);
            }
        }
    }

    /// <summary>
    /// Success and failure are handled alike: either way the pending request is discarded, not
    /// retried, and an empty user info leaves every field unchanged.
    /// </summary>
    private void SendLogToServerSuccessCallback(string callBackStr, string userInfoStr = "")
    {
        if (!string.IsNullOrEmpty(userInfoStr))
        {
            clearDataByUserInfo(userInfoStr);
        }
    }

    private void SendLogToServerFailCallback(string callBackStr, string userInfoStr = "")
    {
        if (!string.IsNullOrEmpty(userInfoStr))
        {
            clearDataByUserInfo(userInfoStr);
        }
    }

    /// <summary>
    /// Resets only the field whose key equals the given string; an unknown string changes nothing.
    /// </summary>
    private void clearDataByUserInfo(string userInfoStr)
    {
        if (userInfoStr == openSolutionTimeKeyStr)
        {
            openSolutionTimeLogToServerRequest = null;
        }
        else if (userInfoStr == U3DOpenHouseJsonKeyStr)
        {
            U3DOpenHouseJsonLogToServerRequest = null;
        }
        else if (userInfoStr == U3DSaveProgramDataToJsonKeyStr)
        {
            U3DSaveProgramDataToJsonLogToServerRequest = null;
        }
        else if (userInfoStr == U3DSingleRoomGo3DTimeKeyStr)
        {
            U3DSingleRoomGo3DTimeLogToServerRequest = null;
        }
        else if (userInfoStr == U3DBirdEyeViewTimeKeyStr)
        {
            U3DBirdEyeViewTimeLogToServerRequest = null;
        }
    }
}

/// <summary>
/// The time stamps of a timing log, in the order a call passes them.
/// </summary>
public enum sendLogCheckNum
{
    CallerStartTime,
    StartTime,
    CheckOne,
    CheckTwo,
    CheckThree,
    EndTime,
    CallerEndTime
}

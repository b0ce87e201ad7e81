/// <summary>
/// Mode of the designer (DrawRoomScript.AppCurrentMode).
/// </summary>
public enum AppMode
{
    NormalMode,
    HomeMode,
    RoomMode,
    ModelMode,
    DrawMode,
    DrawRoom,
    DrawRoomMode
}

/// <summary>
/// Mode of the designer (DrawRoomScript.AppCurrentMode): the whole house (HomeMode) or one room. The code names the
/// one-room mode in several ways, and only NormalMode and HomeMode are ever set: the others are the same mode.
/// </summary>
public enum AppMode
{
    NormalMode,
    HomeMode,
    RoomMode = NormalMode,
    ModelMode = NormalMode,
    DrawMode = NormalMode,
    DrawRoom = NormalMode,
    DrawRoomMode = NormalMode
}

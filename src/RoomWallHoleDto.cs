/// <summary>
/// Wall hole record that adds only a shallow MemberwiseClone to its base type.
/// </summary>
public class RoomWallHoleDto : RoomWallDoorWinHoleBasicDto
{
    public RoomWallHoleDto()
    {

    }

    public RoomWallHoleDto Clone()
    {
        return (RoomWallHoleDto)this.MemberwiseClone();
    }
}

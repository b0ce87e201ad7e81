/// <summary>
/// A group of a room (RoomDto.Groups); the plan keeps its groups in HouseLayoutSolutionDto.groupProductList.
/// </summary>
public class GroupDto
{
    public GroupDto()
    {
    }
}

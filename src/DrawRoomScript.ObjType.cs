using UnityEngine;

public partial class DrawRoomScript : MonoBehaviour
{
    /// <summary>
    /// Kind of an item on a wall, as FurnitureInfo3D.myType: 1 door.
    /// </summary>
    public enum ObjType
    {
        Door = 1
    }
}

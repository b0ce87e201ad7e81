using UnityEngine;

public partial class Athena2DFingerScript : MonoBehaviour
{
    /// <summary>
    /// Line through two points as N·p + c = 0, N being the unit normal, the same form as VectorN
    /// and d of the dragged wall. For a wall from (0,0) to (10,0), N = (0,1) and c = 0.
    /// </summary>
    private void GetLineABC(Vector2 startPoint, Vector2 endPoint, out Vector2 N, out float c)
    {
        N = new Vector2(startPoint.y - endPoint.y, endPoint.x - startPoint.x);
        N.Normalize();
        c = -(startPoint.x * N.x) - (startPoint.y * N.y);
    }
}

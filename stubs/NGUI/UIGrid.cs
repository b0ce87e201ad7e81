// Stand-in for NGUI's UIGrid; the code only holds a reference to one.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
}

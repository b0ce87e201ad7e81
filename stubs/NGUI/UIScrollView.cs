// Stand-in for NGUI's UIScrollView; the code only holds a reference to one.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}

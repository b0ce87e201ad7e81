using System.Collections.Generic;
using UnityEngine;

public partial class CHouse3D : MonoBehaviour
{
    // methodType → handler number of Modification3DHouseParams, built on its first call.
    private static Dictionary<string, int> methodTypeHandlers;
}

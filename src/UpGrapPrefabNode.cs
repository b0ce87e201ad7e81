/*
 * Holds a toggle, image and two labels for one prefab node.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpGrapPrefabNode : MonoBehaviour {
    public Toggle toggle;
    public Image image;
    public Text PropText, CoinText;
}

/*
 * Carries a GUID and a product ID, both held as strings.
 */
using UnityEngine;

public class ClickSubTexture
{
    public ClickSubTexture()
    {
    }

    public string gUID { get; set; }

    public string productID { get; set; }
}

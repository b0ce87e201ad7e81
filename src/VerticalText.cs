using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the Text on the same object top to bottom: one character a line, whatever text is set.
/// </summary>
public class VerticalText : MonoBehaviour
{
    Text text;
    string applied;

    void LateUpdate()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
            if (text == null)
            {
                return;
            }
        }
        if (text.text == applied)
        {
            return;
        }
        string plain = (text.text ?? string.Empty).Replace("\n", string.Empty);
        applied = string.Join("\n", System.Array.ConvertAll(plain.ToCharArray(), c => c.ToString()));
        text.text = applied;
    }
}

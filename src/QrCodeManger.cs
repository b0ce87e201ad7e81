using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// Shows a QR code of a link (a render, a panorama, a tour) so a phone can open it.
/// </summary>
public class QrCodeManger : MonoBehaviour
{
    static QrCodeManger instance;
    public RawImage qrImage;
    public Text urlText;
    public Button closeBtn;
    public int size = 256;

    public static QrCodeManger Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = Instantiate(Resources.Load<GameObject>("PC/3D/QrCodePanel"));
                instance = go.GetComponent<QrCodeManger>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
        closeBtn.onClick.AddListener(() => gameObject.SetActive(false));
    }

    /// <summary>
    /// Encodes the link and opens the panel with its code.
    /// </summary>
    public void InitializeQC(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        if (qrImage.texture != null)
        {
            Destroy(qrImage.texture);
        }
        qrImage.texture = Encode(url, size);
        urlText.text = url;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// A size×size black-on-white QR image of text (UTF-8, medium error correction, 1 module
    /// margin).
    /// </summary>
    public static Texture2D Encode(string text, int size)
    {
        var hints = new Dictionary<EncodeHintType, object>
        {
            { EncodeHintType.CHARACTER_SET, "UTF-8" },
            { EncodeHintType.MARGIN, 1 },
            { EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.M }
        };
        BitMatrix matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, size, size, hints);
        Texture2D tex = new Texture2D(matrix.Width, matrix.Height, TextureFormat.RGB24, false);
        Color32[] pixels = new Color32[matrix.Width * matrix.Height];
        Color32 black = new Color32(0, 0, 0, 255), white = new Color32(255, 255, 255, 255);
        for (int y = 0; y < matrix.Height; y++)
        {
            for (int x = 0; x < matrix.Width; x++)
            {
                // Texture rows run bottom-up, the matrix top-down.
                pixels[(matrix.Height - 1 - y) * matrix.Width + x] = matrix[x, y] ? black : white;
            }
        }
        tex.SetPixels32(pixels);
        tex.Apply();
        return tex;
    }
}

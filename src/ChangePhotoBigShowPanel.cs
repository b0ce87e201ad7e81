/*
 * Shows an image in a zoomable full-size view. Instance creates the panel from a Resources prefab
 * on first use. ShowImage sets the texture at its natural size, and the zoom buttons and mouse
 * wheel then scale it in 10% steps between bounds taken from the texture width, keeping the scroll
 * content the same size as the image. While the content is large, Update swaps the cursor to
 * CursorTex over the image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 上传图片大图显示
/// </summary>
public class ChangePhotoBigShowPanel : MonoBehaviour
{
    private static ChangePhotoBigShowPanel instance;
    public Button CloseBtn;
    public Button BiggerBtn;
    public Button SmallerBtn;    
    public RawImage ImageShow;
    public RectTransform imageTrans;
    public RectTransform ContentTrans;
    private int imageWidth, imageHeight;
    private float CompareValue;   
    public Texture2D CursorTex;
    Vector2 imageScale=new Vector2();
    public static ChangePhotoBigShowPanel Instance
    {
        get
        {
            // Created on first access under PCCanvas in the Scene_HouseLayout scene, otherwise
            // under Canvas; the canvas with that name must exist.
            if (instance == null)
            {
                GameObject go = new GameObject();
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene() == UnityEngine.SceneManagement.SceneManager.GetSceneByName("Scene_HouseLayout"))
                {
                    go = GameObject.Instantiate(Resources.Load<GameObject>("PC/3D/BigShowPanel"), GameObject.Find("PCCanvas").transform);
                }
                else
                {
                    go = GameObject.Instantiate(Resources.Load<GameObject>("PC/3D/BigShowPanel"), GameObject.Find("Canvas").transform);
                }
                instance = go.GetComponent<ChangePhotoBigShowPanel>();
            }
            return instance;
        }
    }
    public void Awake()
    {        
        CloseBtn.onClick.AddListener(() =>
        {
            Close();          
        });
        BiggerBtn.onClick.AddListener(() =>
        {
            BiggerImage();
        });
        SmallerBtn.onClick.AddListener(() =>
        {
            SmallerImage();
        });
    }
    /// <summary>
    /// 设置光标样式
    /// </summary>
    public void Update()
    {       
        // Update runs only while the panel is active, so the wheel zooms only the image on show.
        if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            SmallerImage();
        }
        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            BiggerImage();
        }
        // The cursor changes only once the content is larger than 1300 by 1000, and only while the
        // topmost UI under the mouse is named RawImage.
        if (ContentTrans.sizeDelta.x > 1300 || ContentTrans.sizeDelta.y > 1000)
        {
            if (ClickUIname == "RawImage")
            {
                Cursor.SetCursor(CursorTex, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
        }
        else
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }
    /// <summary>
    /// 获取点中的UI对象
    /// </summary>
    public string ClickUIname
    {
        get
        {
            // Raycasts all UI at the mouse position and returns the topmost hit's name, falling
            // back to the selected object's name, or null.
            PointerEventData pe = new PointerEventData(EventSystem.current);
            Vector2 po = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            pe.position = po;
            List<RaycastResult> hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pe, hits);
            if (hits.Count > 0)
            {
                if (hits[0].gameObject != null)
                {
                    return hits[0].gameObject.name;
                }
            }
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                return EventSystem.current.currentSelectedGameObject.name;
            }
            return null;
        }
    }
    /// <summary>
    /// 图片放大
    /// </summary>
    public void BiggerImage()
    {
        // The limit is tested before the step, so the last step can go past 50*CompareValue, which
        // is five times the texture width.
        if (imageTrans.sizeDelta.x < CompareValue * 50)
        {            
            // Scaling both axes by the same factor keeps the aspect ratio; for example, width 1000
            // becomes 1100, then 1210.
            imageScale = imageScale + imageScale * 0.1f;
            imageTrans.sizeDelta = imageScale;
            ContentTrans.sizeDelta = imageTrans.sizeDelta;
            CheckEnable();
        }
    }
    /// <summary>
    /// 图片缩小
    /// </summary>
    public void SmallerImage()
    {
        // The lower bound is CompareValue, one tenth of the texture width.
        if (imageTrans.sizeDelta.x > CompareValue)
        {            
            // This is not an exact inverse of growing: 1100 shrinks to 990, not 1000.
            imageScale = imageScale - imageScale * 0.1f;
            imageTrans.sizeDelta = imageScale;
            ContentTrans.sizeDelta = imageTrans.sizeDelta;
            CheckEnable();
        }
    }
    /// <summary>
    /// 设置按钮状态
    /// </summary>
    public void CheckEnable()
    {
        // Disables each button at its bound; wheel zooming is limited only by the checks inside
        // BiggerImage and SmallerImage.
        if (imageTrans.sizeDelta.x >= CompareValue * 50)
        {
            BiggerBtn.interactable = false;
        }
        else
        {
            BiggerBtn.interactable = true;
        }
        if (imageTrans.sizeDelta.x <= CompareValue)
        {
            SmallerBtn.interactable = false;
        }
        else
        {
            SmallerBtn.interactable = true;
        }
    }
    /// <summary>
    /// 设置显示图片
    /// </summary>
    public void ShowImage(Texture texture)
    {
        if (texture == null)
        {
            // A null texture leaves the panel as it was and does not show it.
            return;
        }
        ImageShow.texture = texture;
        imageWidth = texture.width;
        imageHeight = texture.height;
        imageScale = new Vector2(imageWidth, imageHeight);
        // The bounds come from the width alone: a 1000-wide texture can shrink to about 100 and
        // grow to about 5000.
        CompareValue = imageWidth * 0.1f;//设置缩放比较值
        imageTrans.sizeDelta= imageScale;
        ContentTrans.sizeDelta = imageTrans.sizeDelta;
        CheckEnable();
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        // The cursor is reset here because Update stops running once the panel is inactive.
        this.gameObject.SetActive(false);        
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        ImageShow.texture = null;
    }
}

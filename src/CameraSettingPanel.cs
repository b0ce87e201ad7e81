/*
 * Lets the user set the 3D camera's field of view, near clip and distance with three sliders. Each
 * slider change goes to CSencesController.fnSetCloudPerspective as "index_value", with index 0, 1
 * or 2, and the reset button sends index 3 and then restores the default slider values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CameraSettingPanel : UIBase
{
    public Text fovText;
    public Text clipText;
    public Text disText;
    public Slider fovSlider;
    public Slider clipSlider;
    public Slider disSlider;
    /// <summary>
    /// 重置
    /// </summary>
    public Button resetBtn;
    /// <summary>
    /// Defaults that ResetValue restores: 60, 0.3 and 1.4.
    /// </summary>
    private float fov = 60;
    private float clip = 0.3f;
    private float dis = 1.4f;
    public override void Init()
    {
        resetBtn.onClick.AddListener(() =>
        {
            CSencesController.Instance.fnSetCloudPerspective(string.Format("{0}_{1}", 3, 0));
            // After Open the slider listeners are attached, so these assignments also send the
            // default values to the scene.
            ResetValue();
        });
        ResetValue();
    }
    private void ResetValue()
    {
        fovSlider.value = fov;
        clipSlider.value = clip;
        disSlider.value = dis;
    }
    public override void Open(string str)
    {
        base.Open(str);
        // Listeners are removed before the sliders are filled from the camera, so reading the
        // current values sends no commands back. Removing them first also stops duplicates from
        // piling up when the panel is opened again.
        fovSlider.onValueChanged.RemoveAllListeners();
        clipSlider.onValueChanged.RemoveAllListeners();
        disSlider.onValueChanged.RemoveAllListeners();
        // The camera's field of view is multiplied by 1.33333 before it is shown on the slider.
        fovSlider.value = GlobalObject.camera3D.fieldOfView * 1.33333f;
        clipSlider.minValue = 0.1f;
        clipSlider.value = GlobalObject.camera3D.nearClipPlane;
        disSlider.value = GlobalObject.camera3D.gameObject.transform.localPosition.y;
        fovSlider.onValueChanged.AddListener((float value) =>
        {
            string va = string.Format("{0}_{1}", 0, value);
            CSencesController.Instance.fnSetCloudPerspective(va);
            fovText.text = string.Format("{0:F0}°", value);
        });
        clipSlider.onValueChanged.AddListener((float value) =>
        {
            string va = string.Format("{0}_{1}", 1, value);
            CSencesController.Instance.fnSetCloudPerspective(va);
            clipText.text = string.Format("{0:F1}m", value);
        });
        disSlider.onValueChanged.AddListener((float value) =>
        {
            string va = string.Format("{0}_{1}", 2, value);
            CSencesController.Instance.fnSetCloudPerspective(va);
            disText.text = string.Format("{0:F1}m", value);
        });
    }
}

/*
 * Zoom slider panel that reacts only while the pointer is over it. In 2D the value goes to
 * DrawRoomScript; in 3D it sets the camera's orthographic size and TBOrbit distance. The plus and
 * minus buttons step the slider by 0.5, and leaving the panel tells DrawRoomScript the scaling has
 * ended.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SetCameraScalePanel : UIBase, IPointerEnterHandler, IPointerExitHandler
{
    float currentValue;
    float minValue;
    float maxValue;

    public Slider slider;

    public Button BiggerBtn;

    public Button SmallerBtn;

    bool isclick;
    public override void Init()
    {
        base.Init();
        isclick = false;
        slider.onValueChanged.AddListener((a) =>
        {
            // Changes made while the pointer is outside the panel, such as by SetInitValue, do not
            // move the camera.
            if (!isclick)
            {
                return;
            }
            if (!ShareMethods.is3D)
            {
                DrawRoomScript.drawRoomScript.SlidersetCur2DDisplayScalebegin(slider.value);
            }
            else
            {
                // Size is 20 minus the value, floored at 1: value 5 gives 15, value 19.5 gives 1;
                // the orbit distance is maxValue minus the value.
                GlobalObject.camera3D.GetComponent<Camera>().orthographicSize =20 -slider.value > 1 ? 20-slider.value : 1;
                GlobalObject.camera3D.GetComponent<TBOrbit>().IdealDistance = maxValue-slider.value;
            }
        });
        BiggerBtn.onClick.AddListener(() =>
        {
            slider.value = slider.value + 0.5f;
        });
        SmallerBtn.onClick.AddListener(() =>
        {
            slider.value = slider.value - 0.5f;
        });
    }

    public void SetInitValue(float current, float min, float max)
    {
        currentValue = current;
        minValue = min;
        maxValue = max;
        // The range is set before the value, so the Slider clamps it against the new range only.
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = current;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isclick = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isclick = false;
        DrawRoomScript.drawRoomScript.SlidersetCur2DDisplayScaleEnd();
    }
}

/*
 * Hover and slide animations built on DOTween. The two pointer classes record an object's resting
 * position on the first enter or exit event and tween relative to that stored value afterwards.
 * Repeated hovers therefore return to the same spot instead of drifting. The two panel classes
 * snap a panel to a start coordinate and slide it in whenever it is enabled, then slide it back
 * before deactivating it. A flag that OnEnable sets again keeps a panel reopened during its close
 * tween from being hidden.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ImageButtonAnimiEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Transform LeftObj;
    public Transform RightObj;
    float Leftx;
    float rightx;
    public float limit = 1.0f;
    public float speed = 0.3f;
    /// <summary>
    /// True until the first pointer event. Whichever handler runs first records the rest positions,
    /// and every later event reuses them.
    /// </summary>
    bool firstin = true;
    public void OnPointerEnter(PointerEventData eventData)
    {
        if(LeftObj != null)
        {
            if(firstin)
			{
                Leftx = LeftObj.localPosition.x;
			}
            // Example: with a rest x of 10 and limit 1, LeftObj tweens to 9 while RightObj tweens
            // to its rest x plus 1, so the two parts spread apart.
            LeftObj.DOLocalMoveX(Leftx - limit,speed).SetEase(Ease.InOutFlash);
        }
        if(RightObj != null)
        {
            if (firstin)
            {
                rightx = RightObj.localPosition.x;
            }
            RightObj.DOLocalMoveX(rightx + limit, speed).SetEase(Ease.InOutFlash);
        }
        if (firstin)
            firstin = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (LeftObj != null)
        {
            if (firstin)
            {
                Leftx = LeftObj.localPosition.x;
            }
            // If exit comes first, the items stay at their rest positions.
            LeftObj.DOLocalMoveX(Leftx, speed).SetEase(Ease.InOutFlash);
        }
        if (RightObj != null)
        {
            if (firstin)
            {
                rightx = RightObj.localPosition.x;
            }
            RightObj.DOLocalMoveX(rightx, speed).SetEase(Ease.InOutFlash);
        }
        if (firstin)
            firstin = false;
    }
}

public class ImageButtonAnimiYEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Transform LeftObj;
    float Leftx;
    public float limit = 1.0f;
    public float Scale = 1.1f;
    /// <summary>
    /// Stays Vector3.one until the first pointer event copies LeftObj's real scale.
    /// </summary>
    Vector3 firstScale = Vector3.one;
    bool firstin = true;	
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (LeftObj != null)
        {
            if (firstin)
            {
                Leftx = LeftObj.localPosition.y;
                firstScale = LeftObj.localScale;
                firstin = false;
            }
            // Raises LeftObj by limit and scales it uniformly to Scale over 0.1 s. The exit
            // handler restores the recorded y and scale.
            LeftObj.DOLocalMoveY(Leftx + limit, 0.1f).SetEase(Ease.InOutFlash);
            LeftObj.DOScale(new Vector3(Scale,Scale,Scale),0.1f);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (LeftObj != null)
        {
            if (firstin)
            {
                Leftx = LeftObj.localPosition.y;
                firstScale = LeftObj.localScale;
                firstin = false;
            }
            LeftObj.DOLocalMoveY(Leftx, 0.1f).SetEase(Ease.InOutFlash);
            LeftObj.DOScale(firstScale, 0.1f);
        }
    }
}

public class PanelMoveXEvent : MonoBehaviour
{
    public float moveX;
    public float X;
    bool IsOpen;
    public float time = 0.2f;
    public Ease inease = Ease.InFlash;
    public Ease outease = Ease.OutFlash;
    public void OnEnable()
    {
        // Set here so that a close callback still pending from CloseWithAnmi finds true and leaves
        // the reopened panel active.
        IsOpen = true;
        // Snaps to X before tweening to moveX, so each enable replays the full slide wherever the
        // panel was left.
        transform.localPosition = new Vector3(X, transform.localPosition.y, transform.localPosition.z);
        transform.DOLocalMoveX(moveX, time).SetEase(inease);
    }

    public void CloseWithAnmi()
    {
        IsOpen = false;
        Tweener mTweening = gameObject.transform.DOLocalMoveX(X, time).SetEase(outease);
        mTweening.OnComplete(() =>
        {
            if (IsOpen == false)
                gameObject.SetActive(false);
        });
    }


}

public class PanelMoveYEvent : MonoBehaviour
{
    public float moveY;
    public float Y;
    bool IsOpen;
    public float time = 0.2f;
    public void OnEnable()
    {
        IsOpen = true;
        transform.localPosition = new Vector3(transform.localPosition.x, Y, transform.localPosition.z);
        transform.DOLocalMoveY(moveY, time).SetEase(Ease.Flash);
    }

    public void CloseWithAnmi()
    {
        IsOpen = false;

        // An inactive panel skips the tween and is simply deactivated.
        if (gameObject.activeSelf)
        {
            Tweener mTweening = gameObject.transform.DOLocalMoveY(Y, time).SetEase(Ease.OutCubic);
            mTweening.OnComplete(() =>
            {
                if (IsOpen == false)
                    gameObject.SetActive(false);
            });
        }
        else
            gameObject.SetActive(false);
            
    }


}

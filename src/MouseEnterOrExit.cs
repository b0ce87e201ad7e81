/*
 * Shows a shared hover tooltip for a list item. SetObj caches references into the ShowObject
 * hierarchy and stores the texts. OnPointerEnter fills in the tooltip and positions it, and
 * OnPointerExit hides it half a second later unless the pointer is still over the item or the
 * tooltip. SetObj must run before the first pointer enter, because the text fields it caches are
 * used without null checks. The EnterIn and EnterInTip flags on BigShowEnterOrExit are the state
 * this script shares with the tooltip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

public class MouseEnterOrExit : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public GameObject ShowObject;
	public BigShowEnterOrExit ShowObjectListener;
	public string imageUrl;
	Image image;
	RawImage logo;
	Text NameText;
	Text BrandText;
	Text PriceText;
    Text SizeText;
    Text MatText;
    public RectTransform MatView;
    string Namestring,Brandstring,Pricestring,SizeString,MatString,ID;
	GameObject Loading;

    /// <summary>
    /// Every Find path must exist under ShowObject and ShowObject must be assigned, or this throws
    /// a NullReferenceException.
    /// </summary>
    public void SetObj(string id ,string name,string brand,string price,string size,string mat)
    {
        ShowObjectListener = ShowObject.GetComponent<BigShowEnterOrExit>();

		Loading = ShowObject.transform.Find ("Image").Find ("Loading").gameObject;
		image = ShowObject.transform.Find("Image").GetComponent<Image>();
		logo = ShowObject.transform.Find("Image").Find("logo").Find("logo").GetComponent<RawImage>();
		NameText = ShowObject.transform.Find("TextPar").Find("NameText").GetComponent<Text>();
		BrandText = ShowObject.transform.Find("TextPar").Find("BrandText").GetComponent<Text>();
		PriceText = ShowObject.transform.Find("PricePar").Find("PriceText").GetComponent<Text>();
        SizeText = ShowObject.transform.Find("TextPar").Find("SizeText").GetComponent<Text>();
        MatText = ShowObject.transform.Find("TextPar").Find("MatTextView").Find("Viewport").Find("Content").Find("MatText").GetComponent<Text>();
        MatView = ShowObject.transform.Find("TextPar").Find("MatTextView").GetComponent<RectTransform>();
		ID =id;
		// The shown name is prefixed with the id: id "A12" and name "Sofa" give "A12/Sofa".
		Namestring = id + "/" + name;
        Brandstring = brand;
        Pricestring = price;
        SizeString = size;
        MatString = mat;

    }
	public void OnPointerEnter(PointerEventData eventData)
    {
		if (ShowObject != null) {
			if (ShowObjectListener != null) {
				ShowObjectListener.EnterInTip = true;
			}
			if (image != null) {
				// The remote image is loaded only when imageUrl and ID are both set; otherwise the
				// sprite is copied from the parent's first child.
				if (!string.IsNullOrEmpty (imageUrl) && !string.IsNullOrEmpty (ID) && Loading != null) {
					Loading.SetActive (true);
					DownLoadUIManger.Instance.DownLoadTexture (imageUrl, image, ID,true,Loading);
				} else if (this.transform.parent.GetChild (0) != null && this.transform.parent.GetChild (0).GetComponent<Image> () != null) {
					image.sprite = this.transform.parent.GetChild (0).GetComponent<Image> ().sprite;
				}
			}
			if (logo != null) {
				if (this.transform.parent.GetChild (1) != null && this.transform.parent.GetChild (1).Find("logo") != null &&this.transform.parent.GetChild (1).Find("logo").GetComponent<RawImage>() != null && this.transform.parent.GetChild (1).Find("logo").GetComponent<RawImage>().texture != null) {
					logo.transform.parent.gameObject.SetActive(true);
					logo.texture =  this.transform.parent.GetChild (1).Find("logo").GetComponent<RawImage>().texture;
					int w = logo.texture.width;
					int h = logo.texture.height;
					logo.texture.filterMode = FilterMode.Trilinear;
					float maxW = 120;
					float maxH = 25;
					// Fits the logo inside 120 by 25 and keeps its aspect ratio. A 400 by 100
					// texture scaled to width 120 would be 30 high, which is over 25, so it
					// becomes 25/100*400 = 100 wide by 25 high.
					if (maxW / w * h > maxH) {
						logo.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (maxH / h * w, maxH);
					} else {
						logo.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (maxW, maxW / w * h);
					}
				}
				else
				{
					logo.transform.parent.gameObject.SetActive(false);
				}
			}
			NameText.text = Namestring;
			BrandText.text = Brandstring;
			PriceText.text = Pricestring;
			SizeText.text = SizeString;
			MatText.text = MatString;
            // Line count is the number of newlines plus one, capped at 5, at 20 units each; text
            // with two newlines gives a 60-high view.
            int num = Regex.Matches(MatString, "\\n").Count + 1;
            num = num < 5 ? num : 5;
            MatView.sizeDelta=new Vector2(380, 20*num);
            ShowObject.SetActive(true);
			// The tooltip is anchored at this item's first child, with z forced to 0.
			ShowObject.transform.position = new Vector3 (this.transform.GetChild (0).position.x, this.transform.GetChild (0).position.y, 0);
			// Rebuilding the inner text group before the outer panel lets the panel size itself
			// from the updated text in the same frame.
			LayoutRebuilder.ForceRebuildLayoutImmediate (ShowObject.transform.Find ("TextPar").GetComponent<RectTransform> ());
			LayoutRebuilder.ForceRebuildLayoutImmediate (ShowObject.transform.GetComponent<RectTransform> ());
		}
    }

    public void OnPointerExit(PointerEventData eventData)
    {
		if (ShowObjectListener != null) {
			ShowObjectListener.EnterInTip = false;
		}
		// The delay gives the pointer time to reach the tooltip and set EnterInTip; if
		// ShowObjectListener is null, the tooltip is never hidden here.
		StartCoroutine (waitClose ());
    }

	public IEnumerator waitClose(){
		yield return new WaitForSeconds (0.5f);
		if (ShowObjectListener != null && !ShowObjectListener.EnterIn && !ShowObjectListener.EnterInTip) {
			if (ShowObject != null) {
				ShowObject.SetActive (false);
			}
			if (Loading != null) {
				Loading.SetActive (false);
			}
			// Clearing the sprite keeps the previous picture from showing when the tooltip next
			// opens.
			if (image != null) {
				image.sprite = null;
			}
		}
	}
}

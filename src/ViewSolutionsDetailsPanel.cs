/*
 * Shows the details of one saved room solution: a pager over its screenshots, a list of its
 * products, and buttons to favourite, delete, edit, enlarge or open it in the 3D scene. Initialize
 * must run before Open. It stores the response, sets the favourite display and registers the
 * screenshot URLs in insetsTextureList with empty slots. Open then downloads the screenshots,
 * fills those slots, redraws the current page as they arrive, and fills pooled product rows. Close
 * or CloseWithActive stops downloads, empties the texture caches and resets paging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewSolutionsDetailsPanel : UIView {
	public Button closeBtn, to3DBtn, favrioutnBtn, enterBtn, saveAsBtn;
	public RawImage solutionImage;
	public Button leftBtn, rightBtn;
	public GameObject furPrefab;
	public Button showImageBtn;
	public Transform parent;
	public GameObject mask;

	/// <summary>
	/// Maps screenshot URLs to downloaded textures, where a null value means registered but not yet
	/// loaded. PageIndex draws only pages whose URL is a key here.
	/// </summary>
	private Dictionary<string, Texture2D> insetsTextureList = new Dictionary<string, Texture2D>();
	public List<BuildingImages> imagesList;
	private int solutionID;
	private string jsonValue;
	List<ProductNode> _nodeList;
	bool editorState;
	public Sprite favrioutSprite, unFavrioutSprite;
	public Text NameText, ProductNum;
	public Button EditBtn, BiggerBtn, DeleteBtn;
	private Image favrioutImage;
	public Image FavrioutImage {
		get {
			if(favrioutImage == null) {
				favrioutImage = favrioutnBtn.transform.Find("Image").GetComponent<Image>();
			}
			return favrioutImage;
		}
	}
	private GetHouseLayoutSolutionDetailReponseData Result { get; set; }

	/// <summary>
	/// The box the screenshot is fitted into while keeping its aspect ratio.
	/// </summary>
	private Vector2 maxVec = new Vector2(983, 740.48f);

	[HideInInspector]
	public int PageIndex {
		get { return pageIndex; }
		// Clamps the index and shows each arrow only when a page exists on that side; it also
		// copies the index to TempIndex. With PageCount 3, index 0 hides the left arrow and index
		// 2 hides the right one.
		private set {
			solutionImage.texture = null;
			if(value >= PageCount) value = PageCount;
			if(value <= 0) value = 0;
			ButtonState(value > 0, value + 1 < PageCount);
			pageIndex = value;
			TempIndex = value;
			if(imagesList.Count > 0) {
				if(imagesList.Count > value) {
					if(insetsTextureList.ContainsKey(imagesList[value].ImageURL) || insetsTextureList.ContainsKey(imagesList[value].SmallImageURL)) {
						// A page without a small URL shows its full-size image instead.
						string smallURL = string.IsNullOrEmpty(imagesList[value].SmallImageURL) ? imagesList[value].ImageURL : imagesList[value].SmallImageURL;
						Texture2D smallTex = null;
						if(!string.IsNullOrEmpty(smallURL))
							insetsTextureList.TryGetValue(smallURL, out smallTex);
						// The mask stays visible until the page's texture has been downloaded.
						if(smallTex == null) {
							mask.SetActive(true);
						} else {
							mask.SetActive(false);
						}
						solutionImage.texture = smallTex;

						RectTransform rt = solutionImage.transform.GetComponent<RectTransform>();
						if(solutionImage.texture != null) {
							// Fits the longer side to maxVec: a 2000×1000 texture becomes
							// 983×491.5, and an 800×1200 one becomes about 493.7×740.48.
							if(solutionImage.texture.width > solutionImage.texture.height) {
								rt.sizeDelta = new Vector2(maxVec.x, solutionImage.texture.height * (maxVec.x / solutionImage.texture.width));
							} else {
								rt.sizeDelta = new Vector2(solutionImage.texture.width * (maxVec.y / solutionImage.texture.height), maxVec.y);
							}
						}

					}
				}
			} else {
				mask.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 收藏状态
	/// </summary>
	public bool FavrioutState {
		get { return favrioutSate; }
		// The flag flips at once, while the icon and label change only when ZFTools reports
		// success for this solution's GUID. Result must already be set by Initialize.
		private set {
			if(value == favrioutSate) return;
			ZFTools.RoomSolutionState(value, Result.GUID, (n) => {
				if(n) {
					FavrioutImage.sprite = value ? favrioutSprite : unFavrioutSprite;
					favrioutnBtn.GetComponentInChildren<Text>().text = value ? "已收藏" : "收藏";
				} else return;
			});
			favrioutSate = value;
		}
	}
	int pageIndex;
	public int PageCount = 0;
	bool favrioutSate;
	public override void Init() {
		closeBtn.onClick.AddListener(() => {
			if(UIManger.Instance.OpenPanel<CustomDetailsPanel>().gameObject.activeSelf)
				UIManger.Instance.OpenPanel<CustomDetailsPanel>().Open();
			Close();
		});
		// Enter and save-as both open the design in 3D and differ only in the state passed on, 0
		// or 1.
		enterBtn.onClick.AddListener(() => To3DScenceClick(0));
		saveAsBtn.onClick.AddListener(() => To3DScenceClick(1));
		favrioutnBtn.onClick.AddListener(() => {
			FavrioutState = !FavrioutState;
		});
		leftBtn.onClick.AddListener(() => {
			PageIndex--;
		});
		rightBtn.onClick.AddListener(() => {
			PageIndex++;
		});
		showImageBtn.onClick.AddListener(() => {
		});
		EditBtn.onClick.AddListener(() => {
			UIManger.Instance.OpenPanel<SaveWithSolutionPanel>().Result = Result;
			UIManger.Instance.OpenPanel<SaveWithSolutionPanel>().Open();
		});
		BiggerBtn.onClick.AddListener(() => {
			ZFTools.OpenLoadingPanel("下载大图,请稍后...");
			// Downloads the full-size image of the current page rather than the cached small one.
			StartCoroutine(ZFTools.LoadWWW(imagesList[pageIndex].ImageURL, www => {
				Texture2D img = www.texture;
				ChangePhotoBigShowPanel.Instance.ShowImage(img);

			}));
		});

		DeleteBtn.onClick.AddListener(() => {
			GlobalAlterPanel.Instance.Open("是否删除当前样板间?", "取消", "确定", string.Empty, (n) => {
				if(n) {
					// Deletion happens only after confirmation, and DeleteCallBack handles the
					// result.
					PCController.pcController.personDeleteHouseLayoutSolution(ZFTools.GetCustomerID(), Result.GUID, DeleteCallBack);
				} else return;
			});
		});
		editorState = false;
		// Prebuilds three hidden product rows; Open grows the pool as needed.
		CreatePool(3);
		mask.SetActive(false);
	}

	private void DeleteCallBack(bool state, DeleteHouseLayoutSolutionReponseResultData data) {
		// On success, the open details list and the personal solution page are refreshed before
		// this panel closes. Otherwise the server's error message is shown for three seconds.
		if(data.IsOperationSuccess) {
			if(UIManger.Instance.OpenPanel<CustomDetailsPanel>().gameObject.activeSelf) {
				UIManger.Instance.OpenPanel<CustomDetailsPanel>().solutionBtn.onClick.Invoke();
			}

			UIManger.Instance.OpenPanel<PersonHomePanel>().personSolutionGameObject.transform.GetComponent<PersonSoluionPanel>().RefreshCurrentPage();
			ZFTools.AlertTips("删除成功", 1f);
			Close();
		} else {
			PCController.pcController.showAlertMessage(data.ErrorMessage, 3f);
		}
	}

	int TempIndex;
	public Texture2D defalutTex;

	public void Initialize(GetHouseLayoutSolutionDetailReponseData result, int id, bool state = false) {
		if(result == null) return;
		// The backing field is set directly, because assigning FavrioutState would send the state
		// to ZFTools.
		favrioutSate = result.IsCustomerFavourite;
		Result = result;
		FavrioutImage.sprite = result.IsCustomerFavourite ? favrioutSprite : unFavrioutSprite;
		favrioutnBtn.GetComponentInChildren<Text>(true).text = result.IsCustomerFavourite ? "已收藏" : "收藏";
		NameText.text = result.Name;
		ProductNum.text = "共" + result.Products.Count + "件";

		// Dictionary.Add throws on a duplicate URL. The empty catch then skips the remaining
		// registrations and the location insert, and the method carries on.
		try {
			imagesList = Result.Images;
			PageCount = imagesList.Count;
			if(result.Images.Count > 0) {
				PCDatabase.pcDatabase.insertD3ProductScreenshotRelationshipDto(Result.Images, Result.GUID);
				for(int i = 0; i < imagesList.Count; i++) {
					if(!string.IsNullOrEmpty(imagesList[i].SmallImageURL)) {
						insetsTextureList.Add(imagesList[i].SmallImageURL, null);
					}
					if(!string.IsNullOrEmpty(imagesList[i].ImageURL)) {
						insetsTextureList.Add(imagesList[i].ImageURL, null);
					}
				}
			}
			PCDatabase.pcDatabase.InsertLocation(result.SolutionArea);
		} catch(Exception) {
		}
		// Set after the URLs are registered, so the first page's mask and arrows reflect them.
		PageIndex = 0;
		solutionID = id;
	}

	IEnumerator GetSmallTextrue(string str) {
		WWW www = new WWW(str);
		yield return www;
		if(string.IsNullOrEmpty(www.error) && www.isDone) {
			Texture2D image = www.texture;
			// The texture is stored only into a registered slot that is still empty, so a URL
			// cleared by CloseWithActive is not added back.
			if(insetsTextureList.ContainsKey(str) && insetsTextureList[str] == null) {
				insetsTextureList[str] = image;
			}
			// Reassigning PageIndex redraws the current page once its small or full texture is
			// loaded.
			if(insetsTextureList.ContainsKey(imagesList[PageIndex].ImageURL) && (insetsTextureList[imagesList[PageIndex].ImageURL] != null && TempIndex == PageIndex) ||
				(!string.IsNullOrEmpty(imagesList[PageIndex].SmallImageURL) && insetsTextureList.ContainsKey(imagesList[PageIndex].SmallImageURL) && insetsTextureList[imagesList[PageIndex].SmallImageURL] != null && TempIndex == PageIndex)) {
				PageIndex = TempIndex;
			}
		}
	}

	public override void Open() {
		base.Open();
		ZFTools.CloseLoadingPanel();
		if(imagesList.Count > 0 && imagesList != null) {
			for(int i = 0; i < imagesList.Count; i++) {
				// Coroutines can start only on an active GameObject, hence the activeSelf check.
				// Each page downloads its small image, or its full image if it has no small one.
				if(!string.IsNullOrEmpty(imagesList[i].ImageURL) && gameObject.activeSelf) {
					StartCoroutine(GetSmallTextrue(string.IsNullOrEmpty(imagesList[i].SmallImageURL) ? imagesList[i].ImageURL : imagesList[i].SmallImageURL));
				}
			}
		}
		// CreatePool only adds missing rows and hides all of them. Rows are then shown and filled
		// for each product, and while the panel is active each thumbnail URL is recorded so
		// CloseWithActive can release it.
		if(CreatePool(Result.Products.Count)) {
			if(Result.Products.Count > 0) {
				for(int i = 0; i < Result.Products.Count; i++) {
					_nodeList[i].item.SetActive(true);

					_nodeList[i].topText.text = string.Format("{0}/{1}", Result.Products[i].ProductID, Result.Products[i].Product.Name);
					if(!string.IsNullOrEmpty(Result.Products[i].Product.BrandName)) {
						_nodeList[i].infoText.text = string.Format("品牌:" + Result.Products[i].Product.BrandName);
					} else {
						_nodeList[i].infoText.text = null;
					}
					if(gameObject.activeSelf) {
						if(!loadedSmallImage.Contains(Result.Products[i].Product.SmallImageURL)) {
							loadedSmallImage.Add(Result.Products[i].Product.SmallImageURL);
						}
						UnityDownloadTexture.unityDownloadTexture.DownloadTextureByURL(Result.Products[i].Product.SmallImageURL, _nodeList[i].image.gameObject, downloadTextureByURLCallback);
					}
				}
			}
		}
	}
	private void downloadTextureByURLCallback(string url, bool isError, Texture2D tex, GameObject textureGObj) {
		if(!isError) {
			if(textureGObj != null) {
				if(textureGObj.GetComponent<Image>() != null) {
					// Wraps the whole texture in a sprite with a centred pivot; failed downloads
					// leave the row image unchanged.
					Sprite tempSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					textureGObj.GetComponent<Image>().sprite = tempSprite;
				}
			}
		}
	}

	void To3DScenceClick(int stateID) {
		if(Result.SummaryItem != null) {
			// If the summary names a client ID and the selected client is missing or has a
			// different GUID, that client is built from the summary and made current before the
			// design opens.
			if(Result.SummaryItem.ClientID.HasValue) {
				ClientsResponseData pindd = ZFTools.GetCurSelectClientDataJsonStr();
				if(pindd == null
					|| pindd.GUID != Result.SummaryItem.ClientGUID) {
					string clientGUID = Result.SummaryItem.ClientGUID;
					int clientID = Result.SummaryItem.ClientID.Value;
					string clientName = Result.SummaryItem.ClientName;
					string clientPhone = Result.SummaryItem.ClientPhoneNumber;
					ClientsResponseData data = new ClientsResponseData() {
						GUID = clientGUID,
						ID = clientID,
						Name = clientName,
						PhoneNumber = clientPhone,
						CustomerID = ZFTools.GetCustomerID()
					};
					ZFTools.SetCurSelectClientDataJsonStr(data);
				}
			}
		}
		PCController.pcController.OpenExistingDesign(Result, solutionID, stateID);
	}

	void SingleImageClick() {
		if(imagesList == null) return;
		if(imagesList[pageIndex] == null) return;
		if(string.IsNullOrEmpty(imagesList[pageIndex].ImageURL)) return;
		if(!insetsTextureList.ContainsKey(imagesList[pageIndex].ImageURL)) return;
		string ImageURL = imagesList[pageIndex].ImageURL;
		string ImageBoolkey = imagesList[pageIndex].RoomGUID;
		string SshotGUID = imagesList[pageIndex].GUID;
		int sshotCRenderID = imagesList[pageIndex].CloudRenderID.Value;
		string solutionGUIDStr = Result.SummaryItem.SolutionGUID;
		int SshotType = imagesList[pageIndex].Type;
		Texture2D tex = null;
		if(insetsTextureList[imagesList[pageIndex].ImageURL] != null)
			tex = insetsTextureList[imagesList[pageIndex].ImageURL];
		// Pages with a Type above zero, other than 3 and 5, go to ChangePhotoPanel. The rest open
		// in LoadSolutionImagePanel with the cached texture, which may be null.
		if(imagesList[pageIndex].Type > 0 && imagesList[pageIndex].Type != 3 && imagesList[pageIndex].Type != 5) {
			ChangePhotoPanel.Instance.SetTexture(ImageURL, SshotGUID, sshotCRenderID, solutionGUIDStr, solutionID);
		} else {
			LoadSolutionImagePanel info = UIManger.Instance.OpenPanel<LoadSolutionImagePanel>();
			info.Open();
			info.ViewFullImage(ImageURL, ImageBoolkey, solutionGUIDStr, SshotGUID, SshotType, tex);
		}
	}

	void ButtonState(bool left, bool right) {
		leftBtn.gameObject.SetActive(left);
		rightBtn.gameObject.SetActive(right);
	}

	public override void Close() {
		// An active panel closes through its slide animation and an inactive one through the base
		// class; both then reset state.
		if(gameObject.activeSelf) {
			transform.GetComponent<PanelMoveXEvent>().CloseWithAnmi();
		} else {
			base.Close();
		}
		CloseWithActive();
	}
	public void CloseWithActive() {
		if(insetsTextureList.Count > 0 && insetsTextureList != null) {
			insetsTextureList.Clear();
		}
		if(loadedSmallImage.Count > 0) {
			foreach(var str in loadedSmallImage) {
				UnityDownloadTexture.unityDownloadTexture.clearTextureByURL(str);
			}
			loadedSmallImage.Clear();
		}

		// Runs after the caches are cleared, so the released textures can be unloaded.
		Resources.UnloadUnusedAssets();

		pageIndex = 0;
		// Stops pending screenshot downloads so they cannot redraw a page after the reset.
		StopAllCoroutines();
		TempIndex = 0;
		PageCount = 0;
		if(_nodeList != null) {
			foreach(ProductNode node in _nodeList)
				node.item.SetActive(false);
		}
	}

	public class ProductNode {
		public GameObject item;
		public Image image;
		public Text topText;
		public Text infoText;
	}

	/// <summary>
	/// Grows the pool to count rows, never shrinks it, and hides every row; with 3 rows and a count
	/// of 5 it adds rows named 3 and 4. It returns false when there is no prefab, in which case
	/// Open shows no products.
	/// </summary>
	bool CreatePool(int count) {
		if(furPrefab == null) return false;
		if(_nodeList == null) {
			_nodeList = new List<ProductNode>();
		}
		for(int i = _nodeList.Count; i < count; i++) {
			GameObject go = Instantiate(furPrefab);
			go.name = i.ToString();
			go.transform.SetParent(parent);
			go.transform.localEulerAngles = Vector3.zero;
			go.transform.localScale = Vector3.one;
			ProductNode node = new ProductNode();
			node.item = go;
			// The prefab must have children named TitleText, BrandText and Image.
			node.topText = go.transform.Find("TitleText").GetComponent<Text>();
			node.infoText = go.transform.Find("BrandText").GetComponent<Text>();
			node.image = go.transform.Find("Image").GetComponent<Image>();
			_nodeList.Add(node);
		}
		for(int i = 0; i < _nodeList.Count; i++)
			_nodeList[i].item.SetActive(false);
		return true;
	}

	/// <summary>
	/// Product thumbnail URLs requested by Open and released by CloseWithActive.
	/// </summary>
	List<string> loadedSmallImage = new List<string>();
}

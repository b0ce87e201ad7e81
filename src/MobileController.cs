/*
 * Wraps the service calls for communities, solutions, material categories, materials, file uploads
 * and favourites so callers get parsed response objects instead of raw strings. Each public
 * request method first stores the caller's delegate in a per-request field, then hands a private
 * success/fail pair to UnityToService. When the service answers, the matching handler parses the
 * reply with LitJson into that request's response type and passes it on, with true for success and
 * false for failure. UploadImage is a coroutine that resizes a local image, writes it under a new
 * GUID name and sends it through the upload request.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;

public class MobileController
{
    /// <summary>
    /// Every callback pairs a success flag with the reply parsed into that request's own response
    /// type.
    /// </summary>
    public delegate void PersonGetSELVELORCommunityCallBack(bool isSuccess, GetCommunityReponseResultData resultData);
    public delegate void PersonGetSolutionCallBack(bool isSuccess, SolutionJsonsReponseResultData resultData);
    public delegate void PersonGetMaterialCategoriesCallBack(bool isSuccess, MaterialCategoryReponseResultData resultData);
    public delegate void PersonMaterialCallBack(bool isSuccess, MaterialsReponseResultData resultData);
    public delegate void PersonUploadFilesCallBack(bool isSuccess, UploadFilesReponseData resultData);
    public delegate void personAddFavoriteCallback(bool isSuceess, defaultData data);
    public delegate void personDelFavoriteCallback(bool isSuceess, DelFavoriteResponeData data);

	/// <summary>
	/// Each request kind has one slot, so a second call of the same kind before the first reply
	/// arrives replaces the stored delegate, and both replies then go to the newer caller.
	/// </summary>
	private PersonGetSELVELORCommunityCallBack myPersonGetSELVELORCommunityCallBack;
    private PersonGetSolutionCallBack myPersonGetSolutionCallBack;
    private PersonGetMaterialCategoriesCallBack myPersonGetMaterialCategoriesCallBack;
    private PersonMaterialCallBack myPersonMaterialCallBack;
    private PersonUploadFilesCallBack myPersonUploadFilesCallBack;

    private personAddFavoriteCallback mypersonAddFavoriteCallback;
    private personDelFavoriteCallback mypersonDelFavoriteCallback;
    /// <summary>
    /// Created on the first read of Instance; because the field is public it can be read before
    /// that, and then it is null.
    /// </summary>
    public static MobileController instance;

    public MobileController()
    { }

    public static MobileController Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new MobileController();
            }
            return instance;
        }
    }


	/// <summary>
	/// Stores the callback before calling the service, so the handlers below find it however soon
	/// the reply comes.
	/// </summary>
	public void personalCommunityNames(string  names, string country, PersonGetSELVELORCommunityCallBack callBack)
	{
		myPersonGetSELVELORCommunityCallBack = callBack;
		UnityToService.unityToService.GetSELVELORCommunityNames(names, country, PersonalGetSELVELORCommunitySuccessCallback, PersonalGetSELVELORCommunityFailCallback);
	}

	/// <summary>
	/// Does nothing if no callback was ever stored; otherwise it parses the reply text and reports
	/// success.
	/// </summary>
	public void PersonalGetSELVELORCommunitySuccessCallback(string str,  string userInfoStr = "")
	{
		if (myPersonGetSELVELORCommunityCallBack != null)
		{
			GetCommunityReponseResultData data = JsonMapper.ToObject<GetCommunityReponseResultData>(str);
			myPersonGetSELVELORCommunityCallBack(true, data);
		}
	}

	/// <summary>
	/// The failure text is parsed into the same response type as a success, so callers read the
	/// result fields for both outcomes.
	/// </summary>
	public void PersonalGetSELVELORCommunityFailCallback(string str, string userInfoStr = "")
	{
		if (myPersonGetSELVELORCommunityCallBack != null)
		{
			GetCommunityReponseResultData data = JsonMapper.ToObject<GetCommunityReponseResultData>(str);
			myPersonGetSELVELORCommunityCallBack(false, data);
		}
	}

    /// <summary>
    /// The page index and page size are forwarded unchanged; any paging rules belong to the
    /// service.
    /// </summary>
    public void personalSolutionJson(string names, string commitPos, int index, int pagesize, PersonGetSolutionCallBack callBack)
    {
        myPersonGetSolutionCallBack = callBack;
        UnityToService.unityToService.GetSELVELORSolutionJsonData(names, commitPos, index, pagesize, PersonalSolutionJsonSuccessCallback, PersonalSolutionJsonFailCallback);
    }

    public void PersonalSolutionJsonSuccessCallback(string str, string userInfoStr = "")
    {
        if (myPersonGetSolutionCallBack != null)
        {
            SolutionJsonsReponseResultData data = JsonMapper.ToObject<SolutionJsonsReponseResultData>(str);
            myPersonGetSolutionCallBack(true, data);
        }
    }

    public void PersonalSolutionJsonFailCallback(string str, string userInfoStr = "")
    {
        if (myPersonGetSolutionCallBack != null)
        {
            SolutionJsonsReponseResultData data = JsonMapper.ToObject<SolutionJsonsReponseResultData>(str);
            myPersonGetSolutionCallBack(false, data);
        }
    }

    /// <summary>
    /// diplayall defaults to false and is passed straight through with the nullable product ID.
    /// </summary>
    public void personGetMaterialCategories(long? productID,PersonGetMaterialCategoriesCallBack callBack,bool diplayall = false)
    {
        myPersonGetMaterialCategoriesCallBack = callBack;
        UnityToService.unityToService.GetMaterialCategory(productID, PersonalGetMaterialCategorySuccessCallback, PersonalGetMaterialCategoryFailCallback, diplayall);
    }

    void PersonalGetMaterialCategorySuccessCallback(string str, string userInfoStr = "")
    {
        if (myPersonGetMaterialCategoriesCallBack != null)
        {
            MaterialCategoryReponseResultData data = JsonMapper.ToObject<MaterialCategoryReponseResultData>(str);
            myPersonGetMaterialCategoriesCallBack(true, data);
        }
    }

    void PersonalGetMaterialCategoryFailCallback(string str, string userInfoStr = "")
    {
        if (myPersonGetMaterialCategoriesCallBack != null)
        {
            MaterialCategoryReponseResultData data = JsonMapper.ToObject<MaterialCategoryReponseResultData>(str);
            myPersonGetMaterialCategoriesCallBack(false, data);
        }
    }

    public void personGetMaterials(int categoryID, int pageIndex, int pageSize, int type, string searchchar, PersonMaterialCallBack callBack)
    {
        myPersonMaterialCallBack = callBack;
        UnityToService.unityToService.GetMaterialByCategoryID(categoryID, pageIndex, pageSize, type, searchchar, PersonalMaterialsSuccessCallback, PersonalMaterialsFailCallback);
    }

    void PersonalMaterialsSuccessCallback(string str, string userInfoStr = "")
    {
        if (myPersonMaterialCallBack != null)
        {
            MaterialsReponseResultData data = JsonMapper.ToObject<MaterialsReponseResultData>(str);
            myPersonMaterialCallBack(true, data);
        }
    }

    void PersonalMaterialsFailCallback(string str, string userInfoStr = "")
    {
        if (myPersonMaterialCallBack != null)
        {
            MaterialsReponseResultData data = JsonMapper.ToObject<MaterialsReponseResultData>(str);
            myPersonMaterialCallBack(false, data);
        }
    }

	/// <summary>
	/// url is the local file path and name is the file name sent with it; the parsed reply lists
	/// the uploaded files.
	/// </summary>
	public void personUploadFiles(string url, string name, PersonUploadFilesCallBack callBack)
	{
		myPersonUploadFilesCallBack = callBack;
		UnityToService.unityToService.UploadFiles(url, name, PersonalUploadFilesSuccessCallback, PersonalUploadFilesFailCallback);
	}

	void PersonalUploadFilesSuccessCallback(string str, string userInfoStr = "")
	{
		if (myPersonUploadFilesCallBack != null)
		{
			UploadFilesReponseData data = JsonMapper.ToObject<UploadFilesReponseData>(str);
			myPersonUploadFilesCallBack(true, data);
		}
	}

	void PersonalUploadFilesFailCallback(string str, string userInfoStr = "")
	{
		if (myPersonUploadFilesCallBack != null)
		{
			UploadFilesReponseData data = JsonMapper.ToObject<UploadFilesReponseData>(str);
			myPersonUploadFilesCallBack(false, data);
		}
	}

	/// <summary>
	/// Returns an IEnumerator, so it runs as a Unity coroutine that a MonoBehaviour must start,
	/// because this class is not one.
	/// </summary>
	public IEnumerator UploadImage(string json)
	{
		FacsimileRealScaleEndReturnData data = JsonMapper.ToObject<FacsimileRealScaleEndReturnData>(json);
		string str = System.IO.Path.GetExtension(data.url);
		// Resolves the URL to a local path, then swaps the "/Furnitures/" folder segment for
		// "/LinMo/" before reading the bytes.
		string localPath = ShareMethods.ReturnChoosePath(data.url, null);
		localPath = localPath.Replace("/Furnitures/", "/LinMo/"); 
		byte[] bytes = System.IO.File.ReadAllBytes(localPath.Replace("file://", string.Empty));

		// The requested width and height are cast to int, and the size set here is replaced by the
		// decoded image once LoadImage runs.
		Texture2D tex2d = new Texture2D((int)data.width, (int)data.height);
		tex2d.LoadImage(bytes);
		// Scales the decoded image to the requested size before it is re-encoded.
		Texture2D _newImage = ShareMethods.shareMethods.ScaleTexture(tex2d, (int)data.width, (int)data.height);
		string guid = Guid.NewGuid().ToString();
		// The extension is lower-cased first, so ".JPEG" and ".jpeg" both encode as JPG, ".png" as
		// PNG, and any other extension such as ".gif" also falls back to JPG.
		if (str.ToLower().Contains(".jpg") || str.ToLower().Contains(".jpeg")) 
		{
			bytes = 	_newImage.EncodeToJPG();
		} 
		else if (str.ToLower().Contains(".png"))
		{
			bytes = _newImage.EncodeToPNG();
		}
		else
		{
			bytes = _newImage.EncodeToJPG();
		}
		// The new name keeps the original extension, even where that extension fell back to JPG
		// encoding.
		guid += str;

		string name = System.IO.Path.GetFileName(data.url);
		// Replaces every match of the old file name in the path, e.g. ".../LinMo/a.png" becomes
		// ".../LinMo/<guid>.png".
		localPath = localPath.Replace(name, guid);
		ShareMethods.CreateAssetsFile(localPath.Replace("file://", string.Empty), bytes,bytes.Length);
		// Polls every 0.1 s until the file exists, taking Time.deltaTime off a 5-unit budget on
		// each pass, and moves on once the file appears or the budget reaches zero.
		float currTime = 5f;
		while (!System.IO.File.Exists(localPath.Replace("file://", string.Empty)) && currTime>0) 
		{
			yield return new WaitForSeconds(0.1f);
			currTime -= Time.deltaTime;
		}

		bytes = null;
		// The upload still sends the original file name, not the GUID name written to disk.
		MobileController.Instance.personUploadFiles(localPath, name, (n,tempData) =>
		{

			// Both the transport flag and the server's IsOperationSuccess must be true before the
			// result is used.
			if (n && tempData.IsOperationSuccess) 
			{
				// Only the first uploaded file's URL is used, and an empty result list leaves the
				// picture unchanged.
				if (tempData.Result.Count > 0)
				{
					string url = tempData.Result[0].FileUrl;

					CUserInterface.userInterface.fnSetFasimilePicture(url);
				}
			}
			else
			{
			} } );
	}

    /// <summary>
    /// The customer, type and object IDs go to the service as they are, and the reply parses into
    /// defaultData.
    /// </summary>
    public void personAddFavorite(int customerID,int type,int objectID, personAddFavoriteCallback callback)
    {
        mypersonAddFavoriteCallback = callback;
        UnityToService.unityToService.personAddFavoriteSerivice(customerID,type,objectID, AddFavoriteSuccessCallback, AddFavoriteFailCallback);
    }
    /// <summary>
    /// 添加收藏成功执行
    /// </summary>
    /// <param name="str"></param>
    /// <param name="userInfoStr"></param>
    void AddFavoriteSuccessCallback(string str, string userInfoStr = "")
    {
        if (mypersonAddFavoriteCallback != null)
        {
            defaultData data = JsonMapper.ToObject<defaultData>(str);
            mypersonAddFavoriteCallback(true, data);
        }
    }

    void AddFavoriteFailCallback(string str, string userInfoStr = "")
    {
        if (mypersonAddFavoriteCallback != null)
        {
            defaultData data = JsonMapper.ToObject<defaultData>(str);
            mypersonAddFavoriteCallback(false, data);
        }
    }

    /// <summary>
    /// Mirrors personAddFavorite, but its reply parses into DelFavoriteResponeData.
    /// </summary>
    public void personDelFavorite(int customerID, int type, int objectID, personDelFavoriteCallback callback)
    {
        mypersonDelFavoriteCallback = callback;
        UnityToService.unityToService.personDelFavoriteSerivice(customerID, type, objectID, DelFavoriteSuccessCallback, DelFavoriteFailCallback);
    }
    void DelFavoriteSuccessCallback(string str, string userInfoStr = "")
    {
        if (mypersonDelFavoriteCallback != null)
        {
            DelFavoriteResponeData data = JsonMapper.ToObject<DelFavoriteResponeData>(str);
            mypersonDelFavoriteCallback(true, data);
        }
    }
    /// <summary>
    /// As with the other failure handlers, the error text is parsed as the delete response type
    /// before the callback is told false.
    /// </summary>
    void DelFavoriteFailCallback(string str, string userInfoStr = "")
    {
        if (mypersonDelFavoriteCallback != null)
        {
            DelFavoriteResponeData data = JsonMapper.ToObject<DelFavoriteResponeData>(str);
            mypersonDelFavoriteCallback(false, data);
        }
    }
}

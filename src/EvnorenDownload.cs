/*
 * Downloads and caches 3D assets for the scene from a request dictionary, running as Unity
 * coroutines. downloadByDownloadDic reads the URL and a UserInfo dictionary. It then either maps a
 * shader key to a preloaded material or fetches the file through _downloadWithTryCount and
 * _download_unityWebRequest, which fill one shared DownloadResult. Successful files are written to
 * a local path chosen by getLocalPath and decrypted on a background thread through Loom. They are
 * then handed back to the main thread, where AESFile loads asset bundles or textures into
 * ShareMethods' caches. Each finished path ends by calling the caller's callback with the request
 * dictionary and a success flag.
 */
using System; 
using System.IO; 
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;



public class EvnorenDownload : MonoBehaviour 
  { 
	/// <summary>
	/// Running total of downloadedBytes across successful requests only; nothing here resets it.
	/// </summary>
	public  ulong allDownloadByteLength=0;

	/// <summary>
	/// Gets one line per downloaded file with its size in MB and elapsed seconds; beginSaveTimer
	/// clears it and returnDownloadTimerSecondStr reads it.
	/// </summary>
	private string  downloadTimerSecond=string.Empty;
	
	/// <summary>
	/// Cancelled is the default value, so a DownloadResult keeps it if no attempt runs, for example
	/// when tryCount is 0.
	/// </summary>
	private enum DownloadStatus 
	{ 
		Cancelled, 
		Error, 
		RecourseSizeNOTMatch,
		Successed 
	} 
	
	/// <summary>
	/// One instance is shared by every retry of a download; each attempt overwrites Status, and the
	/// request and texture handler are stored only on success.
	/// </summary>
	private class DownloadResult 
	{ 
		public DownloadStatus Status { get; set; } 
		public string ErrorMessage { get; set; } 
		public WWW WWW{get;set;}

		public UnityEngine.Networking.UnityWebRequest unityWebRequest { get; set; }
        public UnityEngine.Networking.DownloadHandlerTexture downloadHandlerTex { get; set; }
	} 

	/// <summary>
	/// 文件下载完成调用函数
	/// </summary>
	public delegate void DownloadByDownloadDicEndCallBack(Dictionary<string,object> downloadDic,bool isSuccess);
	
	public void beginSaveTimer()
	{
		downloadTimerSecond=string.Empty;
	}
	public string returnDownloadTimerSecondStr()
	{
		return downloadTimerSecond;
	}
	/// <summary>
	/// Expects downloadDic to hold "URLStr" and "UserInfo", and UserInfo to hold "UrlStr" and
	/// "FunctionType"; a missing key makes the dictionary indexer throw before any callback.
	/// Non-shader downloads also read "ResourceSize", and after success "UrlType".
	/// </summary>
	public  IEnumerator downloadByDownloadDic(Dictionary<string,object> downloadDic
	                                           ,DownloadByDownloadDicEndCallBack callBack
	                                           )
	{
		
		ShareMethods.shareMethods.AddLogStrMessage("downloadByURL start");
		string url=downloadDic["URLStr"]as string;
		Dictionary<string,object> userInfoDic=downloadDic["UserInfo"]as Dictionary<string,object>;
		string keyUrl=userInfoDic["UrlStr"]as string;
		string functionType=userInfoDic["FunctionType"]as string;
		bool isSuccess=false;
		ShareMethods.shareMethods.AddLogStrMessage("downloadByURL url = "+url+" functionType = "+functionType);
		// The shader branch does no network work: a nonempty keyUrl is mapped once to a preloaded
		// material picked by substrings of the lowercased key, tested in order with the first
		// match winning, and a key that is already mapped is left as it is.
		if(functionType =="downloadShaderAsset")
		{
			if(!string.IsNullOrEmpty(keyUrl))
			{
				isSuccess=true;
				if(!ShareMethods.loadedMaterial.ContainsKey(keyUrl))
				{
					if(keyUrl.ToLower().Contains("lvzhi") || keyUrl.ToLower().Contains("toutie02") || keyUrl.ToLower().Contains("toutie"))
					{
						ShareMethods.loadedMaterial.Add(keyUrl,ShareMethods.shareMethods.lvZhiMat);
					}
					else if(keyUrl.ToLower().Contains("buxiugang"))
					{
						ShareMethods.loadedMaterial.Add(keyUrl,ShareMethods.shareMethods.buXiuGangMat);
					}
					else if(keyUrl.ToLower().Contains("boli"))
					{
						ShareMethods.loadedMaterial.Add(keyUrl,ShareMethods.shareMethods.BoLiMat);
					}
					else
					{
						ShareMethods.loadedMaterial.Add(keyUrl,ShareMethods.shareMethods.furnitureDefMat);	
					}
				}
			}
			// Waits one frame, so the callback runs after the caller's StartCoroutine has
			// returned.
			yield return 0;
			//下载shader
			ShareMethods.shareMethods.AddLogStrMessage("downloadByURL shader end");
			callBack (downloadDic,isSuccess);
		}
		else
		{
			if(!string.IsNullOrEmpty(url))
			{
				//下载文件
				object resourceSizeStr=userInfoDic["ResourceSize"];
				// ResourceSize must format as an integer, otherwise int.Parse throws; 0 or less
				// means the size is unknown and skips the size checks below.
				int resourceSize=int.Parse(resourceSizeStr.ToString());
				DownloadResult downloadResult = new DownloadResult();
				// Three attempts with a size-based timeout by default; button images get one
				// attempt with a fixed 10 second timeout.
				int tryCount = 3;
				int timeoutSeconds = GetTimeoutSeconds(resourceSize);
				if(functionType =="downloadButtonImageUrl")//下载按钮图片需要设置一下
				{
					tryCount = 1;
					timeoutSeconds = 10;
				}

				DownloadManage.downloadManage.addDownloadTimerStr("begin downloadByURL url = "+url+" timer = "+ShareMethods.GetCurTime());
				DateTime _beginTimer = DateTime.Now;
				yield return _downloadWithTryCount(url, tryCount, timeoutSeconds,resourceSize > 0 ? (ulong)resourceSize : 0UL,downloadResult);

				DateTime _endTimer = DateTime.Now;
				// Ticks divided by 10,000,000 gives seconds; e.g. a 2,097,152-byte file taking
				// 35,000,000 ticks adds " resourceSize=2M 3.5".
				TimeSpan ts1 = _endTimer.Subtract(_beginTimer);
				// One second is 10,000,000 ticks.
				downloadTimerSecond+=" resourceSize="+resourceSize/(1024*1024f)+"M "+ts1.Ticks/(10000*1000.0)+" \r\n";
				if (downloadResult.Status == DownloadStatus.Successed) 
				{
					if(functionType =="downloadButtonImageUrl")
					{
						UnityWebRequest tempData=downloadResult.unityWebRequest;
						downLoadThreeDListImageEndSaveFile(tempData,userInfoDic,downloadDic);
						isSuccess=true;
						callBack (downloadDic,isSuccess);
					}
					else
					{
					// UrlType decides decryption later: "1" always decrypts, "2" decrypts only
					// .unity3d URLs, and any other value is not decrypted.
					string UrlType=userInfoDic["UrlType"]as string;
					string downloadURL=downloadResult.unityWebRequest.url;

					string localURL=getLocalPath(functionType,url,userInfoDic);
					string originalLocalURL=null;
					// For panoramas of a plan with an originalGUID, a second copy path is built
					// under the original layout's ID, but only when that ID is nonzero and differs
					// from this request's FangAnID.
					if(functionType =="downloadPanoramaAsset" && ShareMethods.currentProgramData.originalGUID!=null 
						  && ShareMethods.currentProgramData.originalGUID!=string.Empty && ShareMethods.currentProgramData.originalGUID.Length>0)
					{
						int lastHouseLayoutID = CSencesController.Instance.GetHouseLayoutIDByGUID(ShareMethods.currentProgramData.originalGUID);
						string FangAnID=userInfoDic["FangAnID"]as string;
						int tempFangAnID=0;
						int.TryParse(FangAnID,out tempFangAnID);
						if(lastHouseLayoutID!=0 && lastHouseLayoutID!=tempFangAnID)
						{
							originalLocalURL=ShareMethods.ReturnPanoramaChoosePath(url,lastHouseLayoutID+string.Empty);
						}
					}
					ShareMethods.shareMethods.AddLogStrMessage("downloadByURL localURL = "+localURL+" originalLocalURL = "+originalLocalURL);
					FileInfo fileInfo = new FileInfo(localURL.Replace("file://",string.Empty));
					long fileLength = 0;
					if( fileInfo.Exists )
					{
						fileLength=fileInfo.Length;
					}
					byte[] encryptedData=downloadResult.unityWebRequest.downloadHandler.data;


					// With a known size that matches the data, the file is written when missing or
					// when its length differs; with an unknown size it is written only when
					// missing. E.g. size 5000, data 5000 and an existing file of 4000 bytes: the
					// file is rewritten.
					if(resourceSize > 0 && resourceSize == encryptedData.Length && !fileInfo.Exists)
					{
						ShareMethods.CreateAssetsFile(localURL.Replace("file://",string.Empty),encryptedData,encryptedData.Length);	
					}
					else if (resourceSize > 0 && resourceSize == encryptedData.Length && fileInfo.Exists && fileInfo.Length!=resourceSize)
					{
						ShareMethods.CreateAssetsFile(localURL.Replace("file://",string.Empty),encryptedData,encryptedData.Length);	
					}
					else if(resourceSize <= 0 && !fileInfo.Exists)
					{
						ShareMethods.CreateAssetsFile(localURL.Replace("file://",string.Empty),encryptedData,encryptedData.Length);	
					}
					
					// The original-layout copy is only created, never overwritten.
					if(functionType =="downloadPanoramaAsset"
						 && !string.IsNullOrEmpty(originalLocalURL))
					{
						FileInfo originalFileInfo = new FileInfo(originalLocalURL.Replace("file://",string.Empty));
						if( !originalFileInfo.Exists )
						{
							ShareMethods.CreateAssetsFile(originalLocalURL.Replace("file://",string.Empty),encryptedData,encryptedData.Length);	
						}
					}
					// Decryption runs off the main thread; the asset bundle and texture work in
					// AESFile uses Unity APIs, so it is queued back to the main thread.
					// decryptedData stays null when UrlType asks for no decryption.
					Loom.RunAsync(()=>
						              { 
						              byte[] decryptedData=null;
						              if(UrlType =="1")
						              {
						                  decryptedData=AESEncryption.AESDecrypt(encryptedData,DrawRoomScript.drawRoomScript.shareMathD.key_3D) ;
						              }
						              else if(UrlType =="2")
						              {
						                  if(url.ToLower().Contains(".unity3d"))
						                  {
						                      decryptedData=AESEncryption.AESDecrypt(encryptedData,DrawRoomScript.drawRoomScript.shareMathD.key_3D) ;
						                  }
						              }
						              Loom.QueueOnMainThread(()=>
						                                     {
						                  
						                  StartCoroutine(AESFile(UrlType,encryptedData,keyUrl,url,downloadResult,functionType,userInfoDic, callBack,downloadDic,decryptedData));
						              });
						              });   
					}
				}
				else
				{
					//下载出现错误.
					callBack (downloadDic,isSuccess);
				}
				// Runs right after the download, while the decrypt and load steps queued above may
				// still be pending.
				CUserInterface.fnGetMemoryToIOS ();
				DownloadManage.downloadManage.addDownloadTimerStr("end downloadByURL url = "+url+" timer = "+ShareMethods.GetCurTime());
			}
			else
			{
				//下载出现错误.或者没有发现url
				callBack (downloadDic,isSuccess);
			}
			ShareMethods.shareMethods.AddLogStrMessage("downloadByURL file end");
		}

		ShareMethods.shareMethods.AddLogStrMessage("downloadByURL end");
	}
		/// <summary>
		/// Turns the downloaded bytes into a cached asset by UrlType. "1" loads an asset bundle's
		/// main asset into loaderObjectDic, "2" with a .unity3d URL loads a bundle's Texture2D into
		/// textureAssetDic, and other "2" URLs take the texture decoded by DownloadHandlerTexture.
		/// A key already cached counts as success; null decryptedData or any other UrlType leaves
		/// isSuccess false.
		/// </summary>
		private IEnumerator AESFile(string UrlType,byte[] encryptedData,string keyUrl,string url,DownloadResult downloadResult,
		                            string functionType, Dictionary<string,object> userInfoDic,DownloadByDownloadDicEndCallBack callBack,Dictionary<string,object> downloadDic, byte[] decryptedData)
		{
			bool isSuccess=false;
		if(UrlType =="1")
		{	//解密
			if(decryptedData!=null)
			{
				ShareMethods.shareMethods.AddLogStrMessage("downloadByURL Model u3d Begin");
				// An already cached key skips loading and is reported as success.
				if(!ShareMethods.shareMethods.loaderObjectDic.ContainsKey (keyUrl)) 
				{
					AssetBundleCreateRequest request=AssetBundle.LoadFromMemoryAsync(decryptedData);
					yield return request;
					try
					{
						AssetBundle cAssetBundle=request.assetBundle;
						// Checked again because another coroutine may have added the same key
						// while this one waited on the load request.
						if(!ShareMethods.shareMethods.loaderObjectDic.ContainsKey (keyUrl))
							ShareMethods.shareMethods.loaderObjectDic.Add (keyUrl,cAssetBundle.mainAsset);
						// Unload(false) frees the bundle but keeps its loaded main asset, which
						// the cache still references.
						cAssetBundle.Unload(false);
						cAssetBundle = null;
						isSuccess=true;
					}
					catch(Exception e)
					{
						// Any exception here, such as from a null bundle, is logged and leaves
						// isSuccess false, but the callback at the end still runs.
						ShareMethods.shareMethods.AddLogStrMessage("decryptedFileByData model ex ="+e.Message);
					}
					request=null;	
				}
				else
				{
					isSuccess=true;
				}
				ShareMethods.shareMethods.AddLogStrMessage("downloadByURL Model u3d end");
			}
			decryptedData=null;
		}
		else if(UrlType =="2")
		{
			//解密
			if(url.ToLower().Contains(".unity3d"))
			{
				if(decryptedData!=null)
				{
					ShareMethods.shareMethods.AddLogStrMessage("downloadByURL texture u3d Begin");
					if(!ShareMethods.shareMethods.textureAssetDic.ContainsKey (keyUrl)) 
					{
						AssetBundleCreateRequest request=AssetBundle.LoadFromMemoryAsync(decryptedData);
						yield return request;
						try
						{
							AssetBundle cAssetBundle=request.assetBundle;
							// The cast throws if the main asset is not a Texture2D; the catch
							// below turns that into a failure.
							Texture2D tempText =(Texture2D)cAssetBundle.mainAsset;
							if(!ShareMethods.shareMethods.textureAssetDic.ContainsKey (keyUrl))
								ShareMethods.shareMethods.textureAssetDic.Add (keyUrl,tempText);
							cAssetBundle.Unload(false);
							cAssetBundle=null;
							isSuccess=true;
						}
						catch(Exception e)
						{
							ShareMethods.shareMethods.AddLogStrMessage("decryptedFileByData texture ex ="+e.Message);
						}
						request=null;	
					}
					else
					{
						isSuccess=true;
					}
					ShareMethods.shareMethods.AddLogStrMessage("downloadByURL texture u3d end");
				}
				decryptedData=null;
			}
			else// 贴图、图片文件
			{
				try
				{
					ShareMethods.shareMethods.AddLogStrMessage("downloadByURL texture image begin");
					if(!ShareMethods.shareMethods.textureAssetDic.ContainsKey(keyUrl))
					{
						// downloadHandlerTex is set only for URLs ending in an image extension;
						// for other URLs this line throws, and the catch reports a failure.
						Texture2D tex=downloadResult.downloadHandlerTex.texture;
						// For DownloadGuiZaoNiSuCai requests whose URL lacks "_wrapper", a SubTex
						// that is isPuMan, or a URL containing "_ping", makes the texture be
						// resampled to 512 by 512.
						if(functionType =="DownloadGuiZaoNiSuCai" && !downloadResult.unityWebRequest.url.ToLower().Contains("_wrapper")	
							 && userInfoDic.ContainsKey("SubTex"))
						{
							RoomProductSubTexture subTex=userInfoDic["SubTex"] as RoomProductSubTexture;

							if(subTex.isPuMan || downloadResult.unityWebRequest.url.ToLower().Contains("_ping"))
							{
								tex=scaleTexture(tex,512,512,tex.format);
							}
							
						}
						ShareMethods.shareMethods.textureAssetDic.Add(keyUrl,tex);
					}
					isSuccess=true;
					ShareMethods.shareMethods.AddLogStrMessage("downloadByURL texture image end");
				}
				catch(Exception e)
				{
					ShareMethods.shareMethods.AddLogStrMessage("downloadByURL texture image ex ="+e.Message);
				}	
				
			}	
		}
		encryptedData=null;
		// Request objects are disposed here only on Windows, with the texture handler taking
		// priority over the request.
		if (ShareMethods.curDeviceType==MyDeviceType.Windows)
		{	
			if (downloadResult.downloadHandlerTex!=null)
			{	
				downloadResult.downloadHandlerTex.Dispose();
			}
			else if (downloadResult.unityWebRequest!=null)
			{	
				downloadResult.unityWebRequest.Dispose();
			}
		}
		callBack (downloadDic,isSuccess);

	}
		/// <summary>
		/// Maps the function type to a local cache path; unknown types yield an empty string.
		/// "ProDto" must be a ProductModels for downloadModelAssetCallBackTo, and custom textures
		/// reuse the furniture path with its folder segment swapped.
		/// </summary>
		private string getLocalPath(string functionType,string url , Dictionary<string,object> userInfoDic)
		{
			string localURL=null;
			Products pd=null;
			ProductModels proModel=null;
			switch(functionType)
			{
			case "downLoadProductDtoAsset":
			case "downloadTestureAsset2":
				pd=userInfoDic["ProDto"] as Products;	
				if(pd==null)
				{
					localURL=ShareMethods.ReturnChoosePath (url,string.Empty);	
				}
				else
				{
					localURL=ShareMethods.ReturnChoosePath (url,pd.ID);			
				}
				break;
			case "DownloadGuiZaoNiSuCai":
				pd=userInfoDic["ProDto"] as Products;	
				localURL=userInfoDic["localURLStr"] as string;
				break;
			// The URL itself is used as the local path.
			case "downloadLinMoTestureAsset":
				localURL=url;
				break;
			case "downloadModelAssetCallBackTo":
				proModel=userInfoDic["ProDto"] as ProductModels;
				localURL=ShareMethods.ReturnChoosePath (url,proModel.ID);
				break;
			case "downloadPanoramaAsset":
				string FangAnID=userInfoDic["FangAnID"]as string;
				localURL=ShareMethods.ReturnPanoramaChoosePath (url,FangAnID);
				break;
			case "downloadCustomTestureAsset2":
				localURL=ShareMethods.ReturnChoosePath (url,string.Empty);
				localURL=localURL.Replace("/Furnitures/","/CustomerImages/");
				break;
			default:
				localURL=string.Empty;
				break;
			}
			return localURL;
		}
		
		/// <summary>
		/// 下载文件.特意写个类来完成下载,这样方便管理下载多个资源使用
		/// </summary>
		/// <param name="url">URL.</param> 
		private IEnumerator _downloadWithTryCount(string url, int tryCount, int timeoutSeconds,ulong resourceSize,DownloadResult downloadResult)
		{
			// Stops at the first Successed attempt; otherwise every attempt runs, and the last
			// status, Error or RecourseSizeNOTMatch, stays in downloadResult.
			for (int i = 0; i < tryCount; i++) 
			{
				yield return _download_unityWebRequest(url, timeoutSeconds,resourceSize, downloadResult);
				if(downloadResult.Status == DownloadStatus.Successed)
				{
					break;
				}
				else 
				{
					if(i < tryCount -1 && downloadResult.unityWebRequest!=null)
					{
						//释放资源对象
						downloadResult.unityWebRequest.Dispose();
						
					}
				}
			}
		}

		private IEnumerator _download_unityWebRequest(string url, int timeoutSeconds,
			ulong resourceSize,DownloadResult downloadResult)
        {
            string downloadUrl = string.Empty;

            if (url.ToLower().StartsWith("http://") || url.ToLower().StartsWith("https://"))
            {
                downloadUrl = url;
            }
            else
            {
                //下载本地文件
                if (ShareMethods.curDeviceType == MyDeviceType.Windows)
                {
                    downloadUrl = "file://" + url;
                    downloadUrl = downloadUrl.Replace("\\", "/");
                }
                else
                {
                    downloadUrl = url;
                }
            }

            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(downloadUrl);

            UnityEngine.Networking.DownloadHandlerTexture texDl = null;
            // Image extensions get a readable DownloadHandlerTexture, so the texture can later be
            // resampled with GetPixelBilinear; other files keep the buffer handler created by Get.
            if (url.ToLower().EndsWith(".jpg") || // 需要解析的
            url.ToLower().EndsWith(".jpeg") ||
            url.ToLower().EndsWith(".png") ||
            url.ToLower().EndsWith(".bmp") ||
            url.ToLower().EndsWith(".tif") ||
            url.ToLower().EndsWith(".tga") ||
            url.ToLower().EndsWith(".psd"))
            {
                texDl = new UnityEngine.Networking.DownloadHandlerTexture(true);
                www.downloadHandler = texDl;
            }

            www.timeout = timeoutSeconds;
            yield return www.Send();
            if (www.isNetworkError || www.isHttpError)
            {
                downloadResult.Status = DownloadStatus.Error;
                downloadResult.ErrorMessage = "Access URL error.URL=" + url + ",Error:" + www.error;
            }
            else if (www.isDone)
            {
                // A nonzero expected size must equal downloadedBytes exactly, and 0 skips the
                // check; e.g. expecting 5000 bytes and receiving 4096 gives RecourseSizeNOTMatch.
                if (www.downloadedBytes != resourceSize && resourceSize != 0)
                {
                    downloadResult.Status = EvnorenDownload.DownloadStatus.RecourseSizeNOTMatch;
                    downloadResult.ErrorMessage = "Access URL error.URL=" + url + " resourceSize error";
                }
                else
                {
                    downloadResult.Status = EvnorenDownload.DownloadStatus.Successed;
                    downloadResult.unityWebRequest = www;
                    downloadResult.downloadHandlerTex = texDl;
                    allDownloadByteLength += www.downloadedBytes;
                }
            }
            else
            {
                downloadResult.Status = DownloadStatus.Error;
                downloadResult.ErrorMessage = "Access URL error.URL=" + url + ",Error:" + www.error + " responseCode = " + www.responseCode;
            }
            yield break;
        }
		
		/// <summary>
		/// Saves a button image to the product's cache path only when no file exists there, then
		/// disposes the request; "ProDto" must be a Products.
		/// </summary>
		private void downLoadThreeDListImageEndSaveFile(UnityWebRequest _www,Dictionary<string,object> userInfoDic,Dictionary<string,object> downloadDic)
		{
			ShareMethods.shareMethods.AddLogStrMessage("downLoadThreeDListImageEndSaveFile");
			string url=userInfoDic["UrlStr"] as string;
			Products pd=userInfoDic["ProDto"] as Products;
			string localURL=ShareMethods.ReturnChoosePath (url,pd.ID);
			string downloadURL=_www.url;
			{
				FileInfo fileInfo = new FileInfo(localURL.Replace("file://",string.Empty));
				if( fileInfo.Exists ==false)
				{
					byte[] encryptedData=_www.downloadHandler.data;
					ShareMethods.CreateAssetsFile(localURL.Replace("file://",string.Empty),encryptedData,(int)_www.downloadedBytes);	
				}
			}
			_www.Dispose ();
			ShareMethods.shareMethods.AddLogStrMessage("downLoadThreeDListImageEndSaveFile end");
		}
		
		/// <summary>
		/// 缩放贴图
		/// </summary>
		/// <returns>The texture.</returns>
		/// <param name="source">Source.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
	private Texture2D scaleTexture(Texture2D source,int width,int height,TextureFormat format){
		Texture2D result=new Texture2D(width,height,format,false);
		Color[] rpixels = result.GetPixels(0);
		float incX=((float)1/source.width)*((float)source.width/width);
		float incY=((float)1/source.height)*((float)source.height/height);
		for(int px=0; px < rpixels.Length; px++)
		{
			rpixels[px] = source.GetPixelBilinear(incX*((float)px%width),incY*((float)Mathf.Floor((float)(px/(float)width))));
		}
		result.SetPixels(rpixels,0);
		result.Apply();
		return result;
	}
		//		32 KB 15秒
		//		64 kB 25秒
		//		1.05MB 60秒
		//		1MB（1024KB） 60秒
		//		1.4MB 60秒
		//		1.5MB 60秒
		//		6.5MB 60秒
		//		10.9MB 60秒
		//		114MB 包 3375秒
		//		网站最长连接时长300秒，断开连接后无法继续连接，也无法继续下载已下载的
		private int GetTimeoutSeconds(int resourceByteSize)
		{
			if(resourceByteSize==0)
			{
				return 60;
			}
			decimal oneMSecoond = new decimal(1024, 0, 0, false, 2);//10.24
			decimal fileSizeM =resourceByteSize/new decimal(1024)/new decimal(1024);
			int timeout = (int)(oneMSecoond * fileSizeM);
			if (timeout < 15)
				timeout = 15;
			if (timeout > 60)
				timeout = 60;
			
			return timeout;
		}
	} 

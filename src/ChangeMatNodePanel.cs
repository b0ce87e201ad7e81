/*
 * Drives the desktop panel for editing one material slot of a mini model, built on UIBase. It
 * shows the slot's preview and name, and lets the user scale, rotate and offset the texture with
 * sliders paired with numeric input fields. Each slider change rewrites its field and pushes all
 * values through FineTurning. When editing of a field ends, the field parses and clamps its number
 * and sets the slider, which then takes the same path. Open selects the slot by name, fetches
 * details and preview when only the ID is known, and then SettingSetActive slides the panel out
 * and back in. Close hides the panel through the base class only if it was not reopened during the
 * slide.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 布置材质节点界面
/// </summary>
public class ChangeMatNodePanel : UIBase
{
    public Image MatImage;
    public Text MatText;

    public Button ReseetScaleBtn;
    public Slider ScaleHorizonSlider;
    public Slider ScaleVerticleSlder;
    public InputField ScaleHorizonInput;
    public InputField ScaleVerticleInput;
    public Toggle EqualTog;
    /// <summary>
    /// When true, moving either scale slider drags the other to the same value.
    /// </summary>
    private bool isEqual = false;
    private int defaultLength;
    private int defaultWidth;

    public Button ResetRotateBtn;
    public Slider RotateSlider;
    public InputField RotateInput;

    public Button ResetMoveBtn;
    public Slider MoveHorizonSlider;
    public Slider MoveVerticleSlder;
    public InputField MoveHorizonInput;
    public InputField MoveVerticleInput;

    /// <summary>
    /// Registers all control listeners. It should run once, because AddListener adds a listener
    /// again on each call.
    /// </summary>
    public override void Init()
    {
        ReseetScaleBtn.onClick.AddListener(() =>
        {
            ScaleHorizonSlider.value = 1;
            ScaleVerticleSlder.value = 1;
        });
        ScaleHorizonSlider.onValueChanged.AddListener((a) =>
        {
            float v = 0;
            v = ScaleHorizonSlider.value * defaultLength;
            // The matched slider's own listener sets this one to an equal value, which raises no
            // further event, so the mirroring ends after one round.
            if (isEqual)
            {
                ScaleVerticleSlder.value = ScaleHorizonSlider.value;
            }
            // The field shows a truncated whole percent: 1.256 becomes 125.
            ScaleHorizonInput.text = ((int)(ScaleHorizonSlider.value * 100)).ToString();
            FineTurning();
        });
        ScaleVerticleSlder.onValueChanged.AddListener((a) =>
        {
            float v = 0;
            v = ScaleVerticleSlder.value * defaultWidth;
            if (isEqual)
            {
                ScaleHorizonSlider.value = ScaleVerticleSlder.value;
            }
            ScaleVerticleInput.text = ((int)(ScaleVerticleSlder.value * 100)).ToString();
            FineTurning();
        });

        // Text that does not parse becomes 0. The value is clamped to 10–300 and divided by 100,
        // so 5 gives 0.1, 150 gives 1.5 and 450 gives 3. A changed slider value then rewrites the
        // field through the slider's listener.
        ScaleHorizonInput.onEndEdit.AddListener((a) =>
        {
            int outValue = 0;
            int.TryParse(ScaleHorizonInput.text, out outValue);
            this.ScaleHorizonSlider.value = (outValue > 10 ? (outValue <= 300 ? outValue : 300) : 10) / 100f;
        });
        ScaleVerticleInput.onEndEdit.AddListener((a) =>
        {
            int outValue = 0;
            int.TryParse(ScaleVerticleInput.text, out outValue);
            ScaleVerticleSlder.value = (outValue > 10 ? (outValue <= 300 ? outValue : 300) : 10) / 100f;
        });

        // Only records the lock; turning it on does not equalise the sliders until one of them
        // moves next.
        EqualTog.onValueChanged.AddListener((n) =>
        {
            isEqual = n;
        });

        ResetRotateBtn.onClick.AddListener(() =>
        {
            RotateSlider.value = 0;
        });
        RotateSlider.onValueChanged.AddListener((a) =>
        {
            RotateInput.text = ((int)RotateSlider.value).ToString();
            FineTurning();
        });
        RotateInput.onEndEdit.AddListener((a) =>
        {
            int outValue = 0;
            int.TryParse(RotateInput.text, out outValue);
            // Clamped to 0–360 degrees: -20 becomes 0 and 400 becomes 360.
            RotateSlider.value = outValue > 0 ? (outValue <= 360 ? outValue : 360) : 0;
        });

        ResetMoveBtn.onClick.AddListener(() =>
        {
            MoveHorizonSlider.value = 0;
            MoveVerticleSlder.value = 0;
        });
        MoveHorizonSlider.onValueChanged.AddListener((a) =>
        {
            MoveHorizonInput.text = ((int)MoveHorizonSlider.value).ToString();
            FineTurning();
        });
        MoveVerticleSlder.onValueChanged.AddListener((a) =>
        {
            MoveVerticleInput.text = ((int)MoveVerticleSlder.value).ToString();
            FineTurning();
        });
        MoveHorizonInput.onEndEdit.AddListener((a) =>
        {
            int outValue = 0;
            int.TryParse(MoveHorizonInput.text, out outValue);
            // Uses the same 0–360 clamp as rotation, so 500 becomes 360 and a negative entry
            // becomes 0.
            MoveHorizonSlider.value = outValue > 0 ? (outValue <= 360 ? outValue : 360) : 0;
        });
        MoveVerticleInput.onEndEdit.AddListener((a) =>
        {
            int outValue = 0;
            int.TryParse(MoveVerticleInput.text, out outValue);
            MoveVerticleSlder.value = outValue > 0 ? (outValue <= 360 ? outValue : 360) : 0;
        });
    }

    /// <summary>
    /// The slot being edited. Open sets it, a loaded preview or ChangeMatRefresh replaces it, and
    /// Close clears it.
    /// </summary>
    public MiniModelMaterialData CurSelectMat;
    /// <summary>
    /// Raised while SelectSetState writes stored values, so FineTurning ignores the change events
    /// those writes cause.
    /// </summary>
    private bool setState = false;
    /// <summary>
    /// Loads the stored texture transform for CurSelectMat into the sliders and fields. It does
    /// nothing without a current slot or stored data for its name.
    /// </summary>
    public void SelectSetState()
    {
        if (CurSelectMat != null)
        {
            RoomProductMiniModelChangeMat roomProduct = ShareMethods.shareMethods.miniModelChangMaterial.RetrunMaterialCurData(CurSelectMat.materialName);
            if (roomProduct != null)
            {
                setState = true;
                // Switching the lock off first keeps the horizontal write below from overwriting
                // the vertical scale through the mirroring listener.
                EqualTog.isOn = false;
                // Scale is the default size over the current size: a default height of 800 and a
                // current height of 400 gives 2, shown as 200.
                ScaleHorizonSlider.value = (float)roomProduct.deffaultSizeWidth / roomProduct.sizeWidth;
                ScaleHorizonInput.text = ((int)(ScaleHorizonSlider.value * 100)).ToString();
                ScaleVerticleSlder.value = (float)roomProduct.deffaultSizeHeight / roomProduct.sizeHeight;
                ScaleVerticleInput.text = ((int)(ScaleVerticleSlder.value * 100)).ToString();
                RotateSlider.value = (float)roomProduct.TexAngle;
                RotateInput.text = ((int)RotateSlider.value).ToString();
                MoveHorizonSlider.value = (float)roomProduct.texOffsetX;
                MoveHorizonInput.text = ((int)MoveHorizonSlider.value).ToString();
                MoveVerticleSlder.value = (float)roomProduct.texOffsetY;
                MoveVerticleInput.text = ((int)MoveVerticleSlder.value).ToString();
                setState = false;
            }
        }
    }
    /// <summary>
    /// The CurSelectMat check keeps slider events raised after Close from reaching the material
    /// editor.
    /// </summary>
    void FineTurning()
    {
        if (setState || CurSelectMat == null) return;

        // Sends rotation, both offsets and both scales together, so any change reapplies all five.
        ShareMethods.shareMethods.miniModelChangMaterial.SetMatDataWithName(CurSelectMat.materialName, RotateSlider.value, MoveHorizonSlider.value,
                     MoveVerticleSlder.value, new Vector2(ScaleHorizonSlider.value, ScaleVerticleSlder.value));
    }

    /// <summary>
    /// Objects shown only for a material whose MaterialID is not 0.
    /// </summary>
    public List<GameObject> ShowObjs = new List<GameObject>();
    /// <summary>
    /// Set by Open and cleared by Close, so a closing tween that ends after a reopen does not close
    /// the panel.
    /// </summary>
    bool IsOpen = false;
    public List<MiniModelMaterialData> MiniMaterialData = new List<MiniModelMaterialData>();
    /// <summary>
    /// If no slot has the given name, only the base Open runs and CurSelectMat keeps its previous
    /// value.
    /// </summary>
    public override void Open(string matName)
    {
        IsOpen = true;
        base.Open(matName);
        foreach (var item in MiniMaterialData)
        {
            if (item.materialName == matName)
            {
                CurSelectMat = item;
                // A slot with an ID but no name has not been loaded yet. The loading indicator is
                // raised, and SetMatCallBack completes the panel later.
                if (item.MaterialID != 0 && string.IsNullOrEmpty(item.materialChangeName))
                {
                    CUserInterface.fnSetLoading("1");
                    PCController.pcController.personGetMaterials(0, 1, 1, 0, item.MaterialID.ToString(), SetMatCallBack);
                }
                else
                {
                    SettingSetActive(item);
                }
                // The slot is selected on the model right away, even while its details are still
                // loading.
                ShareMethods.shareMethods.miniModelChangMaterial.selectMiniModelSubMaterial(item);
                break;
            }
        }
    }

    /// <summary>
    /// Refreshes the panel. When its local x is not 200, it first slides there and is filled after
    /// that tween; otherwise it is filled at once.
    /// </summary>
    public void SettingSetActive(MiniModelMaterialData node)
    {
        if (transform.GetComponent<RectTransform>().localPosition.x != 200)
        {
            var tweenr = gameObject.transform.GetComponent<RectTransform>().DOAnchorPos3DX(200, 0.2f).SetEase(Ease.OutFlash);
            tweenr.OnComplete(() =>
            {
                setActiveState(node);
            });
        }
        else
        {
            setActiveState(node);
        }
    }

    /// <summary>
    /// Fills the panel for node and slides it to x = -157. MaterialID 0 marks the default material,
    /// which hides the fine-tuning controls and shows the default-material label.
    /// </summary>
    private void setActiveState(MiniModelMaterialData node)
    {
        bool isActive = node.MaterialID != 0;

        if (isActive)
        {
            SelectSetState();
        }

        MatText.text = isActive ? node.materialChangeName : "默认材质";
        // Preview priority is the loaded library image, then the diffuse texture, then a flat fill
        // with the slot's RGB color.
        if (node.MaterialTexture != null)
        {
            Texture2D tex = node.MaterialTexture as Texture2D;
            MatImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            MatImage.color = Color.white;
        }
        else if (node.DiffuseTexture != null)
        {
            Texture2D tex = node.DiffuseTexture as Texture2D;
            MatImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            MatImage.color = Color.white;
        }
        else
        {
            MatImage.sprite = null;
            MatImage.color = node.RGBColor;
        }

        // The panel is 725 tall with the controls shown and 185 for the default material, where
        // only the preview and name remain.
        base.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(426, isActive ? 725 : 185);
        ShowObjs.ForEach(n => n.SetActive(isActive));

        gameObject.transform.GetComponent<RectTransform>().DOAnchorPos3DX(-157, 0.2f).SetEase(Ease.InFlash);
    }

    /// <summary>
    /// Handles the details request from Open. It returns if the panel was destroyed (Unity's null
    /// check) or hidden, and acts only while mini-model material editing is on. On success it names
    /// the slot with the matching ID and starts its preview download; unlike the mobile panel, it
    /// stores no favorite flag.
    /// </summary>
    void SetMatCallBack(bool state, MaterialsReponseResultData data)
    {
        if (this == null || gameObject == null || !gameObject.activeSelf) return;
        if (data != null && EditSculptureFurredCeiling.Instance != null && EditSculptureFurredCeiling.Instance.isEditMiniModelMaterial)
        {
            if (data.IsOperationSuccess && data.Result.Materials.Count == 1)
            {
                // Any count other than 1 goes to the branch below, which lowers the spinner and
                // shows the slot.
                if (data.Result.Materials.Count == 1)
                {
                    MaterialLibraryData materialData = data.Result.Materials[0];
                    foreach (var item in MiniMaterialData)
                    {
                        if (item.MaterialID == materialData.ID)
                        {
                            item.materialChangeName = materialData.Name;
                            StartCoroutine(ChangeMatNodeLoadSprite(materialData.DisplayImageUrl, materialData.ID));
                            break;
                        }
                    }
                }
            }
            else
            {
                CUserInterface.fnSetLoading("0");
                if (CurSelectMat != null)
                {
                    SettingSetActive(CurSelectMat);
                }
            }
        }
    }
    /// <summary>
    /// Downloads the preview. On success the texture goes to the slot with the given ID, and that
    /// slot becomes current. Either way, the indicator is lowered and the current slot, if any, is
    /// redrawn, so a failed download shows the slot without an image.
    /// </summary>
    IEnumerator ChangeMatNodeLoadSprite(string url, int ID)
    {
        // With no URL, no image is fetched; the spinner is lowered and the panel is refreshed.
        if (!string.IsNullOrEmpty(url))
        {

            var www = new WWW(url);

            yield return www;

            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                var texture = www.texture;
                foreach (var item in MiniMaterialData)
                {
                    if (item.MaterialID == ID)
                    {
                        item.MaterialTexture = texture;
                        CurSelectMat = item;
                        break;
                    }
                }
            }

            CUserInterface.fnSetLoading("0");
            if (CurSelectMat != null)
            {
                SettingSetActive(CurSelectMat);
            }
        }
        else
        {
            CUserInterface.fnSetLoading("0");
            if (CurSelectMat != null)
            {
                SettingSetActive(CurSelectMat);
            }
        }
    }

    /// <summary>
    /// Puts a newly chosen library material into the current slot in place, matching the slot by
    /// reference, then refreshes the panel. Nothing happens when no slot is current.
    /// </summary>
    public void ChangeMatRefresh(MaterialLibraryData data, Texture texture)
    {
        if (CurSelectMat != null)
        {
            for (int i = 0; i < MiniMaterialData.Count; i++)
            {
                if (MiniMaterialData[i] == CurSelectMat)
                {
                    MiniMaterialData[i].MaterialID = data.ID;
                    MiniMaterialData[i].materialChangeName = data.Name;
                    MiniMaterialData[i].MaterialTexture = texture;
                    CurSelectMat = MiniMaterialData[i];
                    SettingSetActive(MiniMaterialData[i]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears the selection at once, so FineTurning stops sending. Base Close runs only after the
    /// 0.2 s slide, and only if Open was not called in between.
    /// </summary>
    public override void Close()
    {
        ShareMethods.shareMethods.miniModelChangMaterial.ResetLightState();
        CurSelectMat = null;

        IsOpen = false;
        var tweenr = gameObject.transform.GetComponent<RectTransform>().DOAnchorPos3DX(200, 0.2f).SetEase(Ease.OutFlash);
        tweenr.OnComplete(() =>
        {
            if (!IsOpen)
            {
                base.Close();
            }
        });
    }

    /// <summary>
    /// Empties the slot list, so Open finds nothing until it is filled again. It then asks Unity to
    /// unload unused assets and runs a garbage collection.
    /// </summary>
    public void CleanState()
    {
        MiniMaterialData.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

}

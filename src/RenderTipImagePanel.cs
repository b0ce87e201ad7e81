/*
 * Keeps a tip panel that caches its sprite count when initialised and will not open while the
 * RenderImagePanel window reports SwitchCamera as set.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 渲染的Tip提示。
/// </summary>
public class RenderTipImagePanel : UIBase
{
    public Sprite[] sprite;
    public Image tipImage;
    private int spriteLength = 0;
    public float animSpeed = 10f;
    public override void Init()
    {
        this.spriteLength = sprite.Length;
    }
    public override void Open(string str)
    {
        if (UIBaseManger.GetWindow<RenderImagePanel>().SwitchCamera)
            return;
        base.Open(str);
    }
    public override void Update()
    {
    }
}

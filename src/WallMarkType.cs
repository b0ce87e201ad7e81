namespace GaiaDrawingEnginee.Attachment
{
    /// <summary>
    /// 墙面标记的类型：Symbol 只画符号，ActualSize 按实际尺寸建模
    /// </summary>
    public enum WallMarkType
    {
        Symbol,
        ActualSize
    }
}

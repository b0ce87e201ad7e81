/*
 * Holds the attachment of a default door, window or hole on its 2D object.
 */
using UnityEngine;
using GaiaDrawingEnginee.Attachment;

/// <summary>
/// 默认门窗洞（双面附件）2D物体上记录的附件数据
/// </summary>
public class DoubleFaceAttachmentData : MonoBehaviour
{
    public DoubleFaceAttachment myDoubleFaceAttachment;
}

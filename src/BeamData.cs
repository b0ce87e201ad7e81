/*
 * MonoBehaviour that ties a beam GameObject to its Beam data.
 */
using UnityEngine;
using GaiaDrawingEnginee.Attachment;

/// <summary>
/// 3D房梁物体上记录的房梁数据
/// </summary>
public class BeamData : MonoBehaviour
{
    public Beam myBeam;
}

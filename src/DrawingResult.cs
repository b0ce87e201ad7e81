/*
 * Plain holder filled by DrawingEnginee.Result; its fields reference the engine's live data.
 */
using System.Collections.Generic;

namespace GaiaDrawingEnginee
{
    /// <summary>
    /// 绘图引擎的当前结果：全部房间、正在画的房间与完整数据
    /// </summary>
    public class DrawingResult
    {
        public GaiaRoom CurrentRoom;
        public GaiaDataContext DataContext;
        public List<GaiaRoom> Rooms;
    }
}

/*
 * Plain result holder; SuggestionClosingPoints starts as an empty list, so readers can iterate it
 * without a null check even when IsSuccess is false.
 */
using System.Collections.Generic;

namespace GaiaDrawingEnginee.ActionResults
{
    /// <summary>
    /// 画房间加点的结果。SuggestionClosingPoints 为建议的闭合路径：每条路径依次是要加的拐点，
    /// 最后一个是房间的第一个点
    /// </summary>
    public class AddPointToLineActionResult
    {
        public bool IsSuccess;
        public List<List<GaiaPoint>> SuggestionClosingPoints = new List<List<GaiaPoint>>();
    }
}

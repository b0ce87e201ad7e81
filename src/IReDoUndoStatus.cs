/// <summary>
/// 绘图引擎撤销/重做状态，引擎在栈变化时回调
/// </summary>
public interface IReDoUndoStatus
{
    bool CanUnDo { get; }
    bool CanReDo { get; }
}

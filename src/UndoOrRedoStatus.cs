/// <summary>
/// Direction of an undo/redo step.
/// </summary>
public enum UndoOrRedoStatus
{
    UndoStatus,
    RedoStatus
}

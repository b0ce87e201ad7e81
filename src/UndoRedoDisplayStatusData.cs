/// <summary>
/// Two flags that report whether undo and redo are available.
/// </summary>
public class UndoRedoDisplayStatusData
{
	public bool canUndo
	{
		get;
		set;
	}
	public bool canRedo
	{
		get;
		set;
	}
}

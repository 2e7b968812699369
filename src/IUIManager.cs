/// <summary>
/// A menu window that hands itself to its IUITouchHandler items; each handler casts it back to the
/// window type it belongs to.
/// </summary>
public interface IUIManager {
}

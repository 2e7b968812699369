/// <summary>
/// Binds a touch handler to a BaseObject and a UI manager, and lets it respond to clicks.
/// </summary>
public interface IUITouchHandler {
    void SetSO(BaseObject pSOItem);
    BaseObject GetSO();
    void SetUIManager(IUIManager uiManager);
    IUIManager GetUIManager();
    void RespondToClick();
}

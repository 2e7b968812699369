namespace Alriria.Core.Event {
    /// <summary>
    /// What an ITriggerListener is told when one of its trigger callbacks happens.
    /// </summary>
    public class TriggerEvent {
    }
}

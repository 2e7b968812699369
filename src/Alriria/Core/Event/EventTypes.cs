/*
 * Trigger listener callback and the three trigger phases: enter, stay, exit.
 */
namespace Alriria.Core.Event {
    public interface ITriggerListener {
        void onTriggerEvent(TriggerEvent e);
    }

    public enum TriggerEventType {
        TriggerEnter = 0,
        TriggerStay = 1,
        TriggerExit = 2,
    }
}

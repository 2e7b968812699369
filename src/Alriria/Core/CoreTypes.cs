/*
 * Shared core types: camera scaling modes, plus delegate interfaces through which input, menus and
 * tutorial canvases report touches, menus opening or closing, and clicks.
 */
using UnityEngine;

namespace Alriria.Core {
    public enum CameraScaleMode {
        AspectFit = 0,
        FitHeight = 1,
        FitWidth = 2,
    }

    public interface IInputManagerDelegate {
        void touchStateChanged(TouchInput[] touches);
    }

    public interface IMenuEventDelegate {
        void OnMenuOpened();
        void OnMenuClosed();
    }

    public interface ITutorialCanvasDelegate {
        void TutorialCanvasOnClick(GameObject tutorialCanvas);
    }
}

/*
 * Callback that receives the result panel's GameObject when the panel exits.
 */
using UnityEngine;

public interface ResultPanelDelegate {
    void ResultPanelOnExit(GameObject sender);
}

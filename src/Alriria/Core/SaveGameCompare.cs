using UnityEngine;

namespace Alriria.Core {
    /// <summary>
    /// Shown after login when both a cloud save and a local save (slot 0) exist. The player keeps
    /// one of them; either choice leaves the same save on both sides and closes the login window.
    /// </summary>
    public class SaveGameCompare : MonoBehaviour {
        private const string SAVE_URL = "api/gamesave/perform_save/";

        public ServerLogin serverLogin;
        public TMPro.TextMeshProUGUI onlineSaveTimestampText;
        public TMPro.TextMeshProUGUI localSaveTimestampText;

        private JsonGameData onlineJsonGameData;

        public void setOnlineSaveTimestamp(JsonGameData jsonGameData, string timestamp) {
            onlineJsonGameData = jsonGameData;
            onlineSaveTimestampText.text = timestamp;
        }

        public void setLocalSaveTimestamp(string timestamp) {
            localSaveTimestampText.text = timestamp;
        }

        // Button: keep the cloud save; it replaces local slot 0.
        public void useOnlineSave() {
            onlineJsonGameData.ImportToDatabase();
            GameSessionManager.shared().saveOnSlot(onlineJsonGameData, 0);
            close();
        }

        // Button: keep the local save. It is sent to server slot 0, and the window closes on the
        // reply, so the slot check that runs when the login window closes reads the uploaded save.
        public void useLocalSave() {
            HttpClient.shared().OnRequestCompleted += OnSaveReplied;
            HttpClient.shared().OnRequestError += OnSaveReplied;

            SaveGameApiClient client = new SaveGameApiClient();
            client.Save(GameManager.platformType, GameSessionManager.shared().loadOnSlot(0).ExportToJsonString(), 0);
        }

        void OnSaveReplied(string url, string response) {
            if (!url.Contains(SAVE_URL)) {
                return;
            }

            HttpClient.shared().OnRequestCompleted -= OnSaveReplied;
            HttpClient.shared().OnRequestError -= OnSaveReplied;
            close();
        }

        private void close() {
            gameObject.SetActive(false);
            serverLogin.hideWindow();
        }
    }
}

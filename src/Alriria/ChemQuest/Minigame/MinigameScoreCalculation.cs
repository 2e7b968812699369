/*
 * Shows a minigame result screen. Start reads ScoreManager's total, and Update counts the
 * displayed score up to it at 50 points per second, filling the bar and the percentage text. Once
 * the count arrives, the first reward whose threshold is met is shown. OnGUI draws the stored
 * minigameGrade as a label, and nextLevel clears the scores and ends the scene.
 */
using UnityEngine;

using Alriria.Core;
using Alriria.Core.Data;
using Alriria.Core.Utility;

namespace Alriria.ChemQuest.Minigame
{
    [System.Serializable]
    public class MinigameReward
    {
        public float minimumScore;
        public string item;
        public int qty;
    }
    
    public class MinigameScoreCalculation : MonoBehaviour
    {
        public UnityEngine.UI.Image progressBar;
        public UnityEngine.UI.Text progressText;
        public UnityEngine.UI.Text rewardText;
        public MinigameReward[] reward;

        private float targetScore;
        private float currentScore;

        void Start () {
            // The int cast truncates, so 87.9 becomes 87.
            this.targetScore = (int) Singleton<ScoreManager>.shared().getTotalScore();
        }

        void OnGUI () {
            GUI.Label(new Rect(10, 400, 100, 100), DataManager.defaultManager.getInt("minigameGrade") + string.Empty);
        }

        void Update () {
            this.currentScore = GameUtility.changeTowards(this.currentScore, this.targetScore, 50f, Time.deltaTime);
            // Treats the score as a percentage: 75 fills three quarters of the bar.
            this.progressBar.fillAmount = this.currentScore / 100;
            this.progressText.text = (int) this.currentScore + " %";

            if (this.currentScore == targetScore) {
                // The first reward that qualifies wins, so entries need the highest minimumScore
                // first. With thresholds [80, 50, 0], a score of 65 selects the second. If none
                // qualify, the text is left unchanged.
                for (int i = 0; i < this.reward.Length; i++) {
                    if (this.targetScore >= this.reward[i].minimumScore) {
                        this.rewardText.text = "You get " + this.reward[i].qty + " " + this.reward[i].item 
                                                + (this.reward[i].qty > 1 ? "s" : string.Empty);
                        break;
                    }
                }
            }
        }

        public void nextLevel () {
            // Clears the collected scores before leaving so the next minigame starts from an empty
            // list.
            Singleton<ScoreManager>.shared().resetScore();
            FindObjectOfType<ScreenFader>().endScene();
        }
    }
}

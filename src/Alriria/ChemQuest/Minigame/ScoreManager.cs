/*
 * Collects weighted score parts for the current minigame, combines them into a total, and turns
 * that total into a grade index stored through DataManager. As a shared singleton, the list
 * persists until resetScore is called.
 */
using UnityEngine;
using System.Collections.Generic;

using Alriria.Core;
using Alriria.Core.Data;

namespace Alriria.ChemQuest.Minigame
{
    public class ScoreComponent
    {
        public ObscuredFloat score;
        public ObscuredFloat weight;

        public ScoreComponent (ObscuredFloat score, ObscuredFloat weight) {
            this.score = score;
            this.weight = weight;
        }
    }

    public class ScoreManager : Singleton<ScoreManager>
    {
        public List<ScoreComponent> scoreList;

        public ScoreManager () {
            this.scoreList = new List<ScoreComponent>();
        }

        public void resetScore () {
            this.scoreList.Clear();
        }

        public void addScore (ObscuredFloat score, ObscuredFloat weight) {
            this.scoreList.Add(new ScoreComponent(score, weight));
        }

        /// <summary>
        /// When totalWeightIsOne is true, it returns the weighted sum as is. When false, it divides
        /// by the summed weights. For parts (80, weight 2) and (50, weight 1), the sum is 210 and
        /// the average is 70. An empty list returns 0 before any division.
        /// </summary>
        public ObscuredFloat getTotalScore (bool totalWeightIsOne = true) {
            if (this.scoreList.Count == 0) {
                return 0;
            }

            ObscuredFloat total = 0;
            var totalWeight = (ObscuredFloat) 0;
            for (int i = 0; i < this.scoreList.Count; i++) {
                total += this.scoreList[i].score * this.scoreList[i].weight;
                totalWeight += this.scoreList[i].weight;
            }

            if (totalWeightIsOne) {
                return total;
            } else {
                return total / totalWeight;
            }
        }

        public void saveGrade (string key, bool totalWeightIsOne, params float[] minimumScore) {
            var total = this.getTotalScore(totalWeightIsOne);

            ObscuredInt grade = -1;
            // The grade is the index of the first threshold the total meets, so thresholds go from
            // highest to lowest. With (90, 75, 50), a total of 80 gives grade 1; below every
            // threshold gives −1.
            for (int i = 0; i < minimumScore.Length; i++) {
                if (total >= minimumScore[i]) {
                    grade = i;
                    break;
                }
            }

            DataManager.defaultManager.setInt(key, grade);
        }
    }
}

/*
 * Fills one leaderboard row with rank, name and score. The top three ranks show a gold, silver or
 * bronze medal in place of the number, and the player's own row gets a highlight box.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower {
    // 리스트 아이템

    // 랭크
    public class DtLstItem_Rank : JListItem_base {
        /// <summary>
        /// Keeps the one-based rank that Init received.
        /// </summary>
        public int RankIndex;
        public Text Rank;
        public Text ID;
        public Text Score;

        public GameObject MyBoxMark;
        public GameObject GoldMedal;
        public GameObject SilverMedal;
        public GameObject BronzeMedal;

        /// <summary>
        /// The rank number is one-based. An empty name marks the player's own entry; any other name
        /// switches the mark off, so reused items don't keep it.
        /// </summary>
        public void Init(int rank, string name, int score) {
            RankIndex = rank;
            Rank.text = rank.ToString();
            ID.text = name.ToString();
            Score.text = score.ToString();

            SetViewRankIndex(rank);
            if (name == "") {
                MyBoxMark.SetActive(true);
            } else {
                MyBoxMark.SetActive(false);
            }
        }
        /// <summary>
        /// Hides the number by zeroing its text alpha rather than deactivating it, so the layout
        /// stays the same. Ranks 1 to 3 each show one medal with alpha 0; any other value,
        /// including 0 or a negative number, shows no medal and alpha 1. For example, rank 2
        /// enables only SilverMedal. Because items are reused, every branch sets all three medals
        /// and the alpha.
        /// </summary>
        public void SetViewRankIndex(int index) {
            var c = Rank.color;
            if (index == 1) {
                GoldMedal.SetActive(true);
                SilverMedal.SetActive(false);
                BronzeMedal.SetActive(false);
                c.a = 0;
            } else if (index == 2) {
                GoldMedal.SetActive(false);
                SilverMedal.SetActive(true);
                BronzeMedal.SetActive(false);
                c.a = 0;
            } else if (index == 3) {
                GoldMedal.SetActive(false);
                SilverMedal.SetActive(false);
                BronzeMedal.SetActive(true);
                c.a = 0;
            } else {
                GoldMedal.SetActive(false);
                SilverMedal.SetActive(false);
                BronzeMedal.SetActive(false);
                c.a = 1;
            }
            Rank.color = c;
        }
    }
}

/*
 * Ranking window that rebuilds its list on every Init. It destroys the rows made by the previous
 * call, fills in the caller's own rank, name and score, then instantiates generated rows under
 * ContentGo. Rows are kept in RankLst so the next Init can remove them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zensator.DinoTower
{
    public class DtWindow_Rank : JWindow_base
    {
        [System.Serializable]
        public class NSetting
        {
            public GameObject ScrollViewGo;
            public GameObject ContentGo;
            public GameObject LstItem;

            public Text MyRank;
            public Text MyName;
            public Text MyScore;
        }

        [System.Serializable]
        public class NLastResultData
        {
     
        }

        public NSetting Setting = new NSetting();
        public NLastResultData LastResultData = new NLastResultData();
        public List<DtLstItem_Rank> RankLst = new List<DtLstItem_Rank>();

        public void Init(int rank  , string name , int score)
        {
            // Null entries are skipped because Unity reports a destroyed object as null, for
            // example a row removed along with its parent.
            foreach( var item in RankLst)
            {
                if (item != null)
                    Destroy(item.gameObject);
            }
            // The list is emptied only after every row has been destroyed, so no reference to a
            // destroyed row remains.
            RankLst.Clear();
            initLastResultData();
            initMyInfo(rank, name, score);
            initRankLst();
        }
        
        private void initMyInfo(int rank, string name, int score)
        {
            // 이름
            Setting.MyRank.text = rank.ToString();
            Setting.MyName.text = name;
            Setting.MyScore.text = score.ToString();
        }
        private void initRankLst()
        {
            // The loop runs for i from 1 to 49, so it makes 49 rows. Row 1 gets a fixed score of
            // 999999. Every other row i scores 51 - i: row 2 scores 49 and row 49 scores 2, so
            // scores fall as rank rises.
            int m_maxLst = 50;
            for (int i = 1; i < m_maxLst; i++)
            {
                var m_itemObj = Instantiate(Setting.LstItem, Setting.ContentGo.transform);
                var m_item = m_itemObj.GetComponent<DtLstItem_Rank>();
                if (i == 1)
                {
                    m_item.Init(1, "ZENSATOR_Star", 999999);
                }
                else
                {
                    m_item.Init(i, "ZENSATOR_" + i.ToString(), m_maxLst + 1 - i);
                }

                RankLst.Add(m_item);
            }
        }
        private void initLastResultData()
        {
        }

        public void OnClick_Close()
        {
            Close();
        }
        public void OnClick_Replay()
        {
            Close();
        }
        public void OnClick_FindMyRank()
        {
            JLogger.ColorWrite(eLogColor.BLUE, "나의 랭킹 찾기. ");
            string m_rank = Setting.MyRank.text;
            string m_name = Setting.MyName.text;
            string m_score = Setting.MyScore.text;
            // A row matches only when its ID, Rank and Score texts all equal the caller's
            // displayed values exactly, compared as strings.
            RankLst.Find(d => d.ID.text == m_name && d.Rank.text == m_rank && d.Score.text == m_score);
        }
    }

}//end of namespace Zensator.DinoTower

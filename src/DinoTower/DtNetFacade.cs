/*
 * Static entry points for account, stage progress, skill card, skill slot, defender upgrade and
 * stage ranking requests, grouped by region. Every method returns void and reports through an
 * Action<eNetResult> callback. All but LoginUser and TrafficTest also take a requestLimitCount
 * that defaults to 5. Every body is empty, so a call returns at once and never invokes its
 * callback.
 */
using System;
using UnityEngine;

namespace Zensator.DinoTower
{
    public static class DtNetFacade
    {
        #region 계정 부분

        /// <summary>
        /// Takes the id, password, nickname and email for a new account.
        /// </summary>
        public static void RegisterUser(
            string userId, string password, string nickName, string email,
            Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }
        /// <summary>
        /// The only request that takes a callback but no requestLimitCount parameter.
        /// </summary>
        public static void LoginUser(
            string userId, string password,
            Action<eNetResult> fun)
        {
        }
        
        public static void UpdateUser_baseInfo(Action<eNetResult> fun, int requestLimitCount = 5)
        {
        }
        #endregion

        #region 스테이지진행상태(stages)
        /// <summary>
        /// Sends a stage id with its eStageState and an array of eQuestState values.
        /// </summary>
        public static void Stages_add(
            int stageId, eStageState state, eQuestState[] questStates,
            Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }

        /// <summary>
        /// Takes the same parameters as Stages_add.
        /// </summary>
        public static void Stages_addOrUpdate(
            int stageId, eStageState state, eQuestState[] questStates,
            Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }
        #endregion

        #region 스킬카드(skillCards)
        public static void SkillCard_add(
            int skill_id,
            Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }

        public static void SkillCard_remove(
            int skill_id,
            Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }

        public static void SkillCard_updateLevel(
            int skill_id, int newLevel, Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }
        #endregion

        #region 스킬슬롯(skillSlot)
        /// <summary>
        /// Takes an eSkillSlot and a skill id.
        /// </summary>
        public static void SkillSlot_changeSlot(eSkillSlot slotType,
            int skill_id, Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }
        #endregion

        #region 습격자 업그레이드상태(defenderUpgrades)
        public static void DefenderUpgrade_add(int defender_id, int level,
            Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }

        public static void DefenderUpgrade_addOrUpdate(int defender_id, int newLevel,
            Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }
        #endregion

        #region 스테이지랭킹(rankingStages)    
        /// <summary>
        /// The only private member; code outside this class reaches rankings through
        /// RankingStage_update and RankingStage_getList.
        /// </summary>
        private static void rankingStage_add(int stage, int score, float time,
             Action<eNetResult> fun,
             int requestLimitCount = 5)
        {
        }

        /// <summary>
        /// Takes a stage, an integer score and a float time.
        /// </summary>
        public static void RankingStage_update(int stage, int score, float time,
            Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }

        public static void RankingStage_getList(int stage,
            Action<eNetResult> fun,
            int requestLimitCount = 5)
        {
        }
        #endregion
     
        /// <summary>
        /// Takes no parameters and no callback.
        /// </summary>
        public static void TrafficTest()
        {
        }
    }
}

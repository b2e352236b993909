/*
 * Drives a stage's attacker waves. StartStage collects the stage's attackers, takes the highest
 * wave number as the last wave, and moves from -1 to wave 0 without a ready countdown. Each
 * unpaused frame, updateReadyWave runs the countdown before a wave, and updateCurrnetWave spawns
 * that wave's attackers one at a time. When every attacker in the wave is spawned and the death
 * count reaches the wave size, the next wave is prepared with its countdown on. Spawning runs only
 * while UpdateCurrentWave is true, and setNextWaveData clears that flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ICSharpCode.SharpZipLib.Zip;
using Zensator;

namespace Zensator.DinoTower
{
    public class DtStageWave : DtObject
    {
        // 3개의 구조체
        [System.Serializable]
        public class NSetting
        {
            public DtDataInfo_StageAttacker[] StageAllAttackers;
            public List<DtDataInfo_StageAttacker> CurWaveAttackers = new List<DtDataInfo_StageAttacker>();
        }
        [System.Serializable]
        public class NWaveTimmer
        {
            public float NextAttackerTimer;
            public float NextWaveTimer;

            /// <summary>
            /// This is the countdown length in seconds before a wave; it is also passed to the
            /// on-screen count notice.
            /// </summary>
            public float NextWaveStartTime = 60;
            public float NextAttackerAddTime = 2.0f;
        }
        [System.Serializable]
        public class NWaveState
        {
            public int CurrentWave;
            public int LastWave;

            public bool UpdateReadyWave;
            public bool UpdateCurrentWave;
            public bool ActiveCountProduction;

            public int NextAttackerIndex;
            /// <summary>
            /// This class only resets this count to 0 at each wave; the wave advances when it
            /// reaches CurrentWaveAttackerCount.
            /// </summary>
            public int CurrentWaveAttackerDeathCount;
            public int CurrentWaveAttackerCount;
        }

        // 스테이지 정보, 타이머, 진행 상태
        public NSetting WSetting = new NSetting();
        public NWaveTimmer WTimer = new NWaveTimmer();
        public NWaveState WState = new NWaveState();

        // 마지막 웨이브의 어태커가 다 죽었는지
        public bool IsAllDeathAttaker => IsLastWave
            && WState.CurrentWaveAttackerDeathCount >= WState.CurrentWaveAttackerCount; // 해당 웨이브 다 죽음
        // 마지막 챕터의 웨이브 검사
        public bool IsLastWave => WState.CurrentWave == WState.LastWave;

        public int CurrentWaveIndex => WState.CurrentWave;
        /// <summary>
        /// This counts straight from the full stage list, not from CurWaveAttackers.
        /// </summary>
        public int CurrentWaveMaxMonsterCount => WSetting.StageAllAttackers.Where(a => a.Wave == WState.CurrentWave).ToList().Count;

        public virtual void Update()
        {
            if (DtDataCenter.Pause) { return; }
            updateReadyWave();
            updateCurrnetWave();
        }
        public void StartStage(int stage, int level)
        {
            // 현재 씬에 사용될 어태커들을 Collect.
            WSetting.StageAllAttackers = DtDataInfoManager.CollectStageAttacker(stage, level);
            // With no attackers, LastWave keeps its previous value.
            if (WSetting.StageAllAttackers.Length > 0)
            {
                WState.LastWave = WSetting.StageAllAttackers.Select(a => a.Wave).Max();
            }

            // Starting at -1 lets setNextWaveData's increment land on wave 0.
            WState.CurrentWave = -1;
            setNextWaveData(false);
        }
        public void EndStage()
        {
            WSetting.StageAllAttackers = null;
            WSetting.CurWaveAttackers.Clear();
            DtLogger.Write_NOTICE("스테이지 어태커 클리어");
        }
        
        // ---
        private void setNextWaveData(bool directReady = true)
        {
            WState.CurrentWave++;
            WSetting.CurWaveAttackers = null;

            // 해당 웨이브에서 소환되는 어태커 리스트 조회
            WSetting.CurWaveAttackers = WSetting.StageAllAttackers.Where(d => d.Wave == WState.CurrentWave).ToList();

            WState.NextAttackerIndex = 0;
            WState.CurrentWaveAttackerCount = WSetting.CurWaveAttackers.Count;
            WState.CurrentWaveAttackerDeathCount = 0;

            WTimer.NextWaveTimer = WTimer.NextWaveStartTime;
            WTimer.NextAttackerTimer = 0;

            // StartStage passes false, so the first wave has no ready countdown; later waves pass
            // true.
            WState.UpdateReadyWave = directReady;
            WState.UpdateCurrentWave = false;
            WState.ActiveCountProduction = true;
        }
        private void updateReadyWave()
        {
            if (!WState.UpdateReadyWave) { return; }

            // 카운팅 시작.
            if (WState.ActiveCountProduction)
            {
                // The notice is started once per wave; clearing ActiveCountProduction stops it
                // from restarting every frame.
                base.StopCoroutine(JSingleton<DtWindowManager>.Instance.InGame.Production.StartCountNotice(WTimer.NextWaveStartTime));
                base.StartCoroutine(JSingleton<DtWindowManager>.Instance.InGame.Production.StartCountNotice(WTimer.NextWaveStartTime));
                WState.ActiveCountProduction = false; // 1회성
            }

            // With the default 60, the wait ends on the first frame after 60 seconds of
            // accumulated deltaTime. Ending the wait does not itself start spawning.
            WTimer.NextWaveTimer -= Time.deltaTime;
            // 시간 지나면 대기 종료
            if (WTimer.NextWaveTimer < 0)
            {
                WState.UpdateReadyWave = false;
            }
        }
        private void updateCurrnetWave()
        {
            if (!WState.UpdateCurrentWave) { return; }

            // 어태커 생성 유지
            if (WSetting.CurWaveAttackers.Count > WState.NextAttackerIndex)
            {
                // The timer starts at 0, so the first frame only drops it below zero and the first
                // attacker spawns on the next frame. After that, attackers are at least
                // NextAttackerAddTime apart.
                if (WTimer.NextAttackerTimer < 0) // 생성 시간이 지남
                {
                    var nextWS = WSetting.CurWaveAttackers[WState.NextAttackerIndex];
                    DtActorFactory.MakeAttacker(nextWS);
                    DtLogger.Write_NOTICE($"몬스터 생성 - {WState.CurrentWave + 1}웨이브 {WState.NextAttackerIndex}번째 몬스터 {nextWS.DataInfo_Attacker.Name}");

                    WTimer.NextAttackerTimer = WTimer.NextAttackerAddTime; // reset : 2초마다 어태커 생성
                    WState.NextAttackerIndex++;
                }
                else
                {
                    WTimer.NextAttackerTimer -= Time.deltaTime;
                }
            }
            else // 현재 웨이브의 대상자 전부 생성됨
            {
                // 현재 웨이브에서 던져진 놈들이 다 죽은 경우
                if (!IsLastWave && WState.CurrentWaveAttackerDeathCount >= WState.CurrentWaveAttackerCount)
                {
                    setNextWaveData(true); // 다음 웨이브 준비
                }
            }
        }
    }
}

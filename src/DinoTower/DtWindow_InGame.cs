/*
 * In-game HUD window. Each time it is enabled, it finds its six child pages (inactive ones
 * included), sets which start visible and initialises three of them plus Pause. It then refreshes
 * the top bar every frame. NProduction holds the wave banner effect. ResetWaveProduction arms the
 * banner, and StartWaveProductions then plays it once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace Zensator.DinoTower
{
    public class DtWindow_InGame : JWindow_base
    {
        [System.Serializable]
        public class NProduction
        {
            public RectTransform Root;
            public Image Warnning;
            public Image Collect;
            public Image Wrong;
            public Image Frame_Red;
            public Image Frame_Blue;
            public GameObject InputLockPage;
            public bool StartWaveProduction;    // False
            public bool IsWaveDirecting;
            public Image Wave;
            public Text Wave_Text;

            public Vector2 OXPosition = new Vector2(0f, 5f);
            public Vector4 OXSize = new Vector4(380f, 80f, 380f,130f);
            public Vector4 Pick4FrameData=new Vector4(0.3f,5.0f,420f,115f);
            public Vector4 OXFrameData=new Vector4(0f,4.0f,420f,155f);


            public void ResetWaveProduction()
            {
                // Both flags are raised together. StartWaveProduction lets the next
                // StartWaveProductions call run once, and IsWaveDirecting stays true until the
                // last fade-out finishes.
                StartWaveProduction = true;
                IsWaveDirecting = true;
               
               Wave.gameObject.SetActive(true);
               Wave_Text.gameObject.SetActive(true);
                // Alpha is zeroed on copies because Color is a struct: assigning to Wave.color.a
                // directly would not compile.
                Color waveC = Wave.color;
                Color waveTextC = Wave_Text.color;
                waveC.a = 0f;
                waveTextC.a = 0f;
                Wave.color = waveC;
                Wave_Text.color = waveTextC;
                // The text is the stage label followed by the indices as stored, with no offset
                // added. For example, StageIndex 2 and level 3 show as 2 - 3.
                Wave_Text.text = "스테이지 "+ DtDataCenter.CurrentStage.StageIndex.ToString() + " - "+ DtDataCenter.CurrentStage.StageLevelIndex.ToString();
            }

            public void StartWaveProductions()
            {
                // The guard makes the effect play once per reset. The flag is cleared before the
                // tweens start, so a second call returns immediately.
                if (StartWaveProduction == false)
                    return;
                StartWaveProduction = false;

               
           // Timeline: both fade in over 1 s. They then pulse between alpha 1 and 0.2 for four
           // yoyo loops of 0.85 s each, which takes 3.4 s and ends at 1 because the count is even.
           // Finally they fade out over 1.5 s, about 5.9 s in all.
           Sequence  m_seq = DOTween.Sequence();
                m_seq.Join(Wave.DOFade(1f, 1f).SetEase(Ease.InOutCubic));
                m_seq.Join(Wave_Text.DOFade(1f, 1f).SetEase(Ease.InOutCubic));

                m_seq.OnComplete(() =>
                {
                  Sequence  m_sub = DOTween.Sequence();
                    m_sub.Join(Wave.DOFade(0.2f, 0.85f).SetEase(Ease.InOutCubic));
                    m_sub.Join(Wave_Text.DOFade(0.2f, 0.85f).SetEase(Ease.InOutCubic));
                    m_sub.SetLoops(4, LoopType.Yoyo);
                    m_sub.onComplete += () =>
                    {
                     Sequence  outSque = DOTween.Sequence();
                        outSque.Join(Wave.DOFade(0f, 1.5f).SetEase(Ease.InOutCubic));
                        outSque.Join(Wave_Text.DOFade(0f, 1.5f).SetEase(Ease.InOutCubic));
                        outSque.OnComplete(() =>
                        {
                            // Only the banner image is deactivated; the text stays active at alpha
                            // 0. ResetWaveProduction activates both again.
                            Wave.gameObject.SetActive(false);
                            IsWaveDirecting = false;
                        });
                    };
                });

            }
        }

        public DtPage_InGame_TopBar TopBar;
        public DtPage_InGame_Quest Quest;
        public DtPage_InGame_Production Production;
        public DtPage_InGame_Hint Hint;
        public DtPage_InGame_Pause Pause;
        public DtPage_InGame_GameInfo GameInfo;

        /// <summary>
        /// Runs every frame while the window is active. It relies on TopBar having been assigned by
        /// initPage during OnEnable.
        /// </summary>
        public void Update()
        {
            TopBar.UpdateTopBar();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            initPage();
        }

        private void initPage()
        {
            // Pages are found with includeInactive set to true because some start disabled. The
            // lookup repeats on every enable, replacing any references assigned in the inspector.
            TopBar = this.GetComponentInChildren<DtPage_InGame_TopBar>(true);
            Quest = this.GetComponentInChildren<DtPage_InGame_Quest>(true);
            Production = this.GetComponentInChildren<DtPage_InGame_Production>(true);
            Hint = this.GetComponentInChildren<DtPage_InGame_Hint>(true);
            Pause = this.GetComponentInChildren<DtPage_InGame_Pause>(true);
            GameInfo = this.GetComponentInChildren<DtPage_InGame_GameInfo>(true);

            TopBar.gameObject.SetActive(true);
            Quest.gameObject.SetActive(true);
            Production.gameObject.SetActive(true);
            // Hint, Pause and GameInfo start hidden. If Hint was active, hiding it runs its
            // OnDisable, which calls Resume on the in-game scene.
            Hint.gameObject.SetActive(false);
            Pause.gameObject.SetActive(false);
            GameInfo.gameObject.SetActive(false);

            TopBar.Initialize(this);
            Quest.Initialize(this);
            Production.Initialize(this);
            
            // Pause receives the stage and level from DtDataCenter.CurrentStage, which the lobby's
            // stage and level selection set before this scene was loaded.
            Pause.Initialize(this, DtDataCenter.CurrentStage.StageIndex, DtDataCenter.CurrentStage.StageLevelIndex);

        }

    }

}//end of namespace Zensator.DinoTower

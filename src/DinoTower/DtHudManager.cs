/*
 * Scene singleton that spawns HUD elements over actors: health bars, damage numbers and score
 * numbers. Each Create method instantiates its prefab under the matching root, calls the element's
 * Init and records the element in a list. Awake publishes Instance, which the elements read for
 * the camera and the canvas.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zensator.DinoTower
{
    public class DtHudManager : MonoBehaviour
    {
        public static DtHudManager Instance;

        public Camera MainCamera;

        public Canvas GameCanvas;

        public RectTransform Root_HealthBar;
        public RectTransform Root_DamageFont;
        public RectTransform Root_ScoreFont;

        public GameObject HealthBar;
        public GameObject DamageFont;
        public GameObject AddScoreFont;

        public List<DtDamageFont> Lst_DamageFont = new List<DtDamageFont>();
        /// <summary>
        /// Health bars remove themselves from this list when their target is gone; the damage and
        /// score lists are only added to here.
        /// </summary>
        public List<DtHealthBar> Lst_HealthBar = new List<DtHealthBar>();
        public List<DtScoreFont> Lst_ScoreFont = new List<DtScoreFont>();

        public void Awake()
        {
            DtHudManager.Instance = this;
        }

        public void CreateHealthBar(DtActor target)
        {
            DtHealthBar hb = GameObject.Instantiate(HealthBar, Root_HealthBar).GetComponent<DtHealthBar>();
            hb.Init(target, Root_HealthBar);
            this.Lst_HealthBar.Add(hb);
        }

    

        public void CreateDamageFont(DtActor target, int damage)
        {
            DtDamageFont df = GameObject.Instantiate(DamageFont, Root_DamageFont).GetComponent<DtDamageFont>();

            df.Init(Root_DamageFont, target, damage.ToString());

            this.Lst_DamageFont.Add(df);
        }

        public void CreateScoreFont(DtActor target, string score)
        {
            DtScoreFont df = GameObject.Instantiate(AddScoreFont, Root_ScoreFont).GetComponent<DtScoreFont>();

            df.Init(Root_ScoreFont, target, score);

            this.Lst_ScoreFont.Add(df);
        }
    }
}

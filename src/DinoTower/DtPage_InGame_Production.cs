/*
 * Plays in-game announcements. StartCountNotice counts down from maxtime with digit sprites and,
 * on reaching 0, starts SetGameStartNotice with the wave number. That coroutine slides a banner
 * in, retypes its text and finally sets the wave state's UpdateCurrentWave flag. Both coroutines
 * are paced by DOTween completion callbacks that share local variables through closures.
 * ResetProduction calls StopCoroutine with each name, kills the notice tweens and destroys the
 * spawned digit objects.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using DG.Tweening;



namespace Zensator.DinoTower
{
	public class DtPage_InGame_Production : MonoBehaviour
	{
		public class NProduction
		{
			/// <summary>
			/// These are the banner's anchored Y at the start and the Y it slides to.
			/// </summary>
			public float NoticeTexHeight_Start = 670f;
			public float NoticeTexHeight_Ori = 130f;
		}

		protected DtWindow_InGame InGame;

		public NProduction Production = new NProduction();

		public Image Img_Warnning;
		public Image Img_GameStartNotice;
		public Text Text_GameStartNotice;

		public RectTransform CountLetterRoot;
		public GameObject ChildLetter;

		public void Initialize(DtWindow_InGame inGame)
		{
			this.InGame = inGame;

			this.Img_Warnning.gameObject.SetActive(false);
			this.Img_GameStartNotice.gameObject.SetActive(false);
			this.Text_GameStartNotice.text = "";
			this.CountLetterRoot.gameObject.SetActive(false);
		}

		public void ResetProduction()
		{
			StopCoroutine("SetGameStartNotice");
			StopCoroutine("StartCountNotice");
			// The start notice runs on tweens of its image and text, so those are killed too.
			DOTween.Kill(this.Img_GameStartNotice.gameObject.GetComponent<RectTransform>());
			DOTween.Kill(this.Text_GameStartNotice);

			// Destroy is deferred until the end of the frame, so childCount and the child indices
			// stay stable during this loop.
			for(int i = 0; i < this.CountLetterRoot.childCount; i++)
			{
				GameObject oneGo = this.CountLetterRoot.GetChild(i).gameObject;

				DOTween.Kill(oneGo);

				Destroy(oneGo);
			}
		}

		public IEnumerator SetGameStartNotice(string strValue)
		{
			this.Text_GameStartNotice.text = strValue;
			this.Img_GameStartNotice.gameObject.SetActive(true);
		
			RectTransform rt = this.Img_GameStartNotice.gameObject.GetComponent<RectTransform>();
			rt.anchoredPosition = new Vector2(0, this.Production.NoticeTexHeight_Start);

			// The chain runs as follows: slide in for 0.3 s and play a sound. After 1.5 s, erase
			// the text over 0.1 s and type the start message over 0.3 s. After 1 s, punch for 0.5
			// s, then hide the banner and set UpdateCurrentWave.
			rt.DOAnchorPos(new Vector2(0, this.Production.NoticeTexHeight_Ori), 0.3f).SetEase(Ease.InOutExpo).OnComplete(()=>
			{
				JSoundManager.Instance.PlayEffectSync("Effect_StartWave");

				this.Text_GameStartNotice.DOText("", 0.1f, true).OnComplete(()=>
				{
					this.Text_GameStartNotice.DOText("시 작 !", 0.3f, true).OnComplete(()=>
					{
						rt.DOPunchAnchorPos(new Vector2(0, 10), 0.5f, 25).SetEase(Ease.InOutExpo).OnComplete(()=>
						{
							this.Img_GameStartNotice.gameObject.SetActive(false);

							DtScene_InGame.Instance.StageManagers.Wave.WState.UpdateCurrentWave = true;
						}).SetDelay(1f);
					});
				}).SetDelay(1.5f);
			});
			// All the work happens in tween callbacks, so the coroutine ends at once.
			yield break;
		}

		public IEnumerator StartCountNotice(float maxtime)
		{
			bool activefunc = true;
			bool goTween = true;
			// This counts down in whole seconds and is decremented inside the last digit's tween
			// callback.
			float lastCheckTime = maxtime;

			this.CountLetterRoot.gameObject.SetActive(true);

			while(activefunc)
			{
				// goTween lets one number be spawned at a time. Only the end of that number's 1 s
				// fade re-arms it, so each value stays on screen for about a second.
				if(goTween && lastCheckTime > 0)
				{
					goTween = false;

					JSoundManager.Instance.PlayEffectSync("Effect_AlramTick");

					int count = 0;
					int limitCount = 0;
					// Each decimal digit gets its own letter object. For example, 12.7 truncates
					// to "12", which spawns a '1' and a '2'.
					string strTime = ((int)lastCheckTime).ToString();

					limitCount = strTime.Length;
					count = 0;

					foreach(char value in strTime)
					{
						GameObject go = Instantiate(this.ChildLetter, this.CountLetterRoot);

						Sprite sp = CheckLetter(value.ToString());

						DtUIFontLetter comLetter = go.GetComponent<DtUIFontLetter>();

						comLetter.Letter.sprite = sp;
						comLetter.Shadow.sprite = sp;

						RectTransform rt = go.GetComponent<RectTransform>();
						CanvasGroup cg = rt.gameObject.GetComponent<CanvasGroup>();

						Sequence seq = DG.Tweening.DOTween.Sequence();						

						// Only the last digit's callback decrements the time and re-arms the loop,
						// so a multi-digit number steps down once.
						if(count == limitCount - 1)
						{
							seq.Join(cg.DOFade(0, 1)).Join(rt.DOScale(Vector3.zero, 1)).
								SetEase(Ease.InBack).OnComplete(()=>
							{
								Destroy(go);
								lastCheckTime -= 1;

								goTween = true;
							});
						}
						else
						{
							seq.Join(cg.DOFade(0, 1)).Join(rt.DOScale(Vector3.zero, 1)).
								SetEase(Ease.InBack).OnComplete(()=>
							{
								Destroy(go);
							});
						}

						count++;
					}
				}

				// For maxtime 3, the values 3, 2 and 1 are shown, and then 0 starts the wave
				// notice.
				if(lastCheckTime == 0)
				{
					// The label uses CurrentWave + 1, so CurrentWave 0 shows 1.
					int wave = DtScene_InGame.Instance.StageManagers.Wave.WState.CurrentWave + 1;

					StartCoroutine(SetGameStartNotice(string.Format("{0} 웨이브", wave)));

					yield break;
				}

				yield return null;
			}
			yield return null;
		}

		/// <summary>
		/// Maps "+", "-" and "0" to "9" onto sprite names under one Resources folder. Any other
		/// letter gets no file name appended.
		/// </summary>
		public Sprite CheckLetter(string letter)
		{
			string path = "04. Sprite/NumberFont/00. Red/";		
			string value = "";

			if(letter == "+")
			{
				value = "+";
			}
			else if(letter == "-")
			{
				value = "-";
			}
			else if(letter == "0")
			{
				value = "0";
			}
			else if(letter == "1")
			{
				value = "1";
			}
			else if(letter == "2")
			{
				value = "2";
			}
			else if(letter == "3")
			{
				value = "3";
			}
			else if(letter == "4")
			{
				value = "4";
			}
			else if(letter == "5")
			{
				value = "5";
			}
			else if(letter == "6")
			{
				value = "6";
			}
			else if(letter == "7")
			{
				value = "7";
			}
			else if(letter == "8")
			{
				value = "8";
			}
			else if(letter == "9")
			{
				value = "9";
			}

			// Resources.Load returns null when no sprite exists at the path.
			return Resources.Load<Sprite>(path + value);
		}
	}
}

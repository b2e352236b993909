/*
 * Runs a paged help overlay. Initialze collects child images named "Page…" into Pictures by the
 * number in each name and hides them all. It then either plays an opening wipe on page 0 with page
 * 1 shown, or jumps straight to page 2. The navigation buttons move only between index 2 and the
 * last slot. OnClick_Skip reuses Pictures[0] as a closing wipe before resuming the scene. Both
 * wipes set the global DOTween.timeScale to 1, and the opening one sets it back to 0 when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Zensator.DinoTower
{
	public class DtPage_InGame_GameInfo : MonoBehaviour
	{		
		public Image[] Pictures = new Image[7];

		public GameObject PicturesRoot;

		public DtGameInfoButton SkipButton;

		public int PageIndex;

		public void Initialze(bool gameStart = true)
		{
			DtLogger.Write_NOTICE("튜토리얼 / 도움말 초기화");

			this.PicturesRoot = this.gameObject.transform.Find("Pictures").gameObject;
			// Passing true includes inactive children, so pages hidden by an earlier call are
			// still found.
			Image[] setImg = this.PicturesRoot.GetComponentsInChildren<Image>(true);

			foreach(Image img in setImg)
			{
				string name = img.gameObject.name;

				if(name.Contains("Page"))
				{
					// The digits after "Page" pick the slot: "Page3" goes to Pictures[3]. With the
					// default array of 7, the slots run from 0 to 6.
					int index = name.Replace("Page", "").ToInt();
					this.Pictures[index] = img;
					this.Pictures[index].gameObject.SetActive(false);
				}
			}

			this.SkipButton = this.gameObject.GetComponentInChildren<DtGameInfoButton>(true);
			this.SkipButton.HoverImage.gameObject.SetActive(true);

			if(gameStart)
			{
				this.PageIndex = 0;

				Image img = this.Pictures[0];
				img.gameObject.SetActive(true);
				img.fillAmount = 1;
				this.Pictures[1].gameObject.SetActive(true);
				this.Pictures[1].gameObject.transform.GetChild(0).gameObject.SetActive(true);

				// Tweens need a non-zero global scale to play the wipe. The completion sets the
				// scale to 0, which halts every DOTween tween until something raises it again.
				DOTween.timeScale = 1;

				this.Pictures[0].DOFillAmount(0, 0.5f).OnComplete(() => 
				{
					img.gameObject.SetActive(false);

					DOTween.timeScale = 0;
				});
			}
			else
			{
				// A help opening that is not the game start skips the intro and shows the first
				// navigable page.
				this.PageIndex = 2;
				this.Pictures[2].gameObject.SetActive(true);
			}
		}

		public void OnClick_Skip()
		{
			Image img = this.Pictures[0];
			img.gameObject.SetActive(true);
			img.fillAmount = 0;

			DOTween.timeScale = 1;

			this.Pictures[0].DOFillAmount(1, 0.5f).OnComplete(() => 
			{
				DtScene_InGame.Instance.Resume();
				this.PageIndex = 2;
				this.gameObject.SetActive(false);
			});
		}
		
		public void OnClick_NextTalkButton()
		{
			this.PageIndex = 2;
			this.Pictures[1].gameObject.SetActive(false);
			this.Pictures[2].gameObject.SetActive(true);
		}

		public void OnClick_NextButton(bool left)
		{
			if(left)
			{
				// Going left from page 2 does nothing, so navigation never reaches pages 0 or 1.
				if(PageIndex <= 2)
				{
					PageIndex = 2;
					return;
				}

				this.Pictures[PageIndex].gameObject.SetActive(false);
				this.PageIndex -= 1;
				this.Pictures[PageIndex].gameObject.SetActive(true);
			}
			else
			{
				// With 7 slots, going right from page 6 stays on page 6.
				if(PageIndex >= this.Pictures.Length - 1)
				{
					PageIndex = this.Pictures.Length - 1;
					return;
				}

				this.Pictures[PageIndex].gameObject.SetActive(false);
				this.PageIndex += 1;
				this.Pictures[PageIndex].gameObject.SetActive(true);
			}
		}
	}
}

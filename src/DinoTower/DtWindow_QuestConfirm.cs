/*
 * Lets the player flip through the quests they answered wrongly. On enable, the window closes
 * itself if MyWrongQuestKey is empty. Otherwise it looks up each key's quest, dropping repeated
 * entries, and sets Page2 as the front page on quest 0 and Page1 as the back page. The next and
 * back buttons wrap CurrentQuestIndex over QuestDatas and load that quest into the back page. They
 * then flip both pages and swap the CurrentPage and BackPage references, so the two objects
 * alternate roles.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

namespace Zensator.DinoTower
{
	public class DtWindow_QuestConfirm : JWindow_base
	{
		public GameObject Root_FrontPage;
		public GameObject Root_BackPage;

		public DtLstItem_QustConfirm Page1;
		public DtLstItem_QustConfirm Page2;

		public List<int> MyWrongQuestKey = new List<int>();

		public List<DtDataInfo_QuestTable> QuestDatas = new List<DtDataInfo_QuestTable>();

		public int CurrentQuestIndex;

		public DtLstItem_QustConfirm CurrentPage;

		public DtLstItem_QustConfirm BackPage;

		public override void OnEnable()
		{
			base.OnEnable();

			if(this.MyWrongQuestKey.Count == 0)
			{
				this.gameObject.SetActive(false);
				return;
			}

			// The list is rebuilt on each enable, so keys set since the last opening are used.
			this.QuestDatas.Clear();

			foreach(int key in this.MyWrongQuestKey)
			{
				DtDataInfo_QuestTable questTableData = DtDataInfoManager.FindQusetTableData(key);

				// Contains compares by equality, so two keys that map to the same entry give one
				// page. The pages are still passed MyWrongQuestKey.Count.
				if(!this.QuestDatas.Contains(questTableData))
				{
					this.QuestDatas.Add(questTableData);
				}
			}

			init();
		}

		public void init()
		{
			this.Page1.gameObject.SetActive(true);
			this.Page2.gameObject.SetActive(true);

			// 넘겨줄 QustConfirm 컴포넌트를 호스팅할 GamObject지정
			this.Page1.MyRT.SetParent(this.Root_BackPage.GetComponent<RectTransform>());
			this.Page2.MyRT.SetParent(this.Root_FrontPage.GetComponent<RectTransform>());

			this.CurrentQuestIndex = 0;

			this.BackPage = this.Page1;
			this.CurrentPage = this.Page2;

			this.CurrentPage.Init_Page(true , this.MyWrongQuestKey.Count, 0, QuestDatas[0]);
			this.BackPage.Init_Page(false , this.MyWrongQuestKey.Count, -1, null);
		}

		public void OnClick_Back()
		{
			DOTween.KillAll(false);
			JSingleton<DtWindowManager>.Instance.CloseUI(eUIType.Window_QuestConfirm);
		}

		public void OnClick_BackQuest()
		{
			// The click is ignored with a single key, or while CurrentPage.IsProduction and
			// BackPage.IsBackPage are both set.
			if(this.MyWrongQuestKey.Count == 1 || (this.CurrentPage.IsProduction && this.BackPage.IsBackPage) )
				return;

			this.CurrentPage.IsProduction = true;
			this.BackPage.IsProduction = true;

			this.CurrentQuestIndex--;

			// The index wraps: going back from 0 with 5 quests gives 4.
			if(this.CurrentQuestIndex < 0)
				this.CurrentQuestIndex = this.QuestDatas.Count - 1;

			JLogger.ColorWrite(eLogColor.YELLOW, "인덱스 몇? {0}", this.CurrentQuestIndex);

			this.BackPage.Data = QuestDatas[CurrentQuestIndex];
			this.BackPage.NoteIndex = CurrentQuestIndex;

			this.CurrentPage.ChangeBackPage();
			this.BackPage.ChangeFrontPage();

			// The references are swapped after the flip, so the page that just came to the front
			// is treated as current on the next click.
			DtLstItem_QustConfirm temp = this.CurrentPage;

			this.CurrentPage = this.BackPage;
			this.BackPage = temp;
		}

		public void OnClick_NextQuest()
		{
			if(this.MyWrongQuestKey.Count == 1 || (this.CurrentPage.IsProduction && this.BackPage.IsBackPage) )
				return;
			
			this.CurrentPage.IsProduction = true;
			this.BackPage.IsProduction = true;
						
			this.CurrentQuestIndex++;

			// The index wraps: going forward from 4 with 5 quests gives 0.
			if(this.CurrentQuestIndex > this.QuestDatas.Count - 1)
				this.CurrentQuestIndex = 0;

			JLogger.ColorWrite(eLogColor.YELLOW, "인덱스 몇? {0}", this.CurrentQuestIndex);

			this.BackPage.Data = QuestDatas[CurrentQuestIndex];

			this.BackPage.NoteIndex = CurrentQuestIndex;
			this.CurrentPage.ChangeBackPage();
			this.BackPage.ChangeFrontPage();
						
			DtLstItem_QustConfirm temp = this.CurrentPage;

			this.CurrentPage = this.BackPage;
			this.BackPage = temp;
		}
	}
}

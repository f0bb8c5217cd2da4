/*
 * Pairs tab objects with pages and keeps one page shown. Init attaches a click handler to each tab
 * and activates only the first page. Clicks go to the private SwitchTo, which activates the chosen
 * page, deactivates the rest and closes any WindowPage on them. SwitchTo by index does the same
 * without closing WindowPages, and calls OnSelect again when the index is already current.
 */
using UnityEngine;
using System;
namespace Valmevia
{
	class Tab:MonoBehaviour {
		[Serializable]
		public struct TabPage{
			public GameObject tab;
			public GameObject page;
		}



        public TabPage[] tabAndPage;
       # region Var

        public int CurTabIndex { get; private set; }
        private bool inited;

        public GameObject CurTab
        {
            get
            {
                return tabAndPage[CurTabIndex].tab;
            }
        }

        public GameObject CurPage
        {
            get
            {
                return tabAndPage[CurTabIndex].page;
            }
        }


        /// <summary>
        /// Called with the page and CurTabIndex just before a selected page is activated.
        /// </summary>
        public Action<GameObject,int> OnSelect;

        # endregion

        # region Method


        /// <summary>
        /// Wires the click handlers and shows only page 0, once; later calls keep the current tab.
        /// </summary>
        public void Init() {
            if (inited)
                return;
            for (int i = 0; i < tabAndPage.Length; i++) {
				// Copied per pass so each handler keeps its own pair rather than reading the
				// shared loop variable.
				TabPage tabPage = tabAndPage [i];
				EventTriggerListener.Get (tabAndPage [i].tab).onClick=(GameObject go)=>{ SwitchTo (tabPage); };
				Select (tabAndPage [i],i==0);

			}
            CurTabIndex = 0;
            inited = true;
		}

        private void SwitchTo(TabPage tabPage)
        {
            // Struct Equals compares the tab and page references of both entries.
            if (tabPage.Equals(tabAndPage[CurTabIndex]))
                return;

            for (int i = 0; i < tabAndPage.Length; i++)
            {
                TabPage tabTemp = tabAndPage[i];
				WindowPage windowPage = tabTemp.page.GetComponent<WindowPage>();

				if (tabPage.Equals (tabTemp)) {
					// CurTabIndex is set before Select so OnSelect receives the new index.
					CurTabIndex = i;
					Select (tabTemp, true);

				} else {
					Select (tabTemp, false);
					if (windowPage != null)
						windowPage.Close ();
				}
			}
		}

        public void SwitchTo(int index)
        {
            if (index < 0 || index >= tabAndPage.Length)
                return;

            TabPage tabPage = tabAndPage[index];

            if (CurTabIndex == index)
            {
                if (OnSelect != null)
                    OnSelect(tabPage.page,CurTabIndex);
                return;
            }
            for (int i = 0; i < tabAndPage.Length; i++)
            {
                TabPage tabTemp = tabAndPage[i];

                if (tabPage.Equals(tabTemp))
                {
                    CurTabIndex = i;
                    Select(tabTemp, true);

                }
                else
                {
                    Select(tabTemp, false);
                }
            }
        }
        private void Select(TabPage tabPage, bool selected) {
			
			if (selected) {
                if (OnSelect != null)
                {
                    OnSelect(tabPage.page,CurTabIndex );
                }
                tabPage.page.SetActive (true);
			} else {

				tabPage.page.SetActive (false);
			}
		}


        #endregion
    }
}

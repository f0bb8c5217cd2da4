/*
 * Decides when a story conversation should open in the current maze. Conversation rows are used in
 * table order: currConversationIndex marks the last one shown and is saved to PlayerPrefs. Each
 * trigger (maze start, monster kill count, boss death) searches forward for the next matching row
 * in the player's current chapter and maze. A match advances the index and opens
 * ConversationWindow with a state value for the trigger that fired.
 */
using Valmevia;
using UnityEngine;

namespace Valmevia
{
    public class ConversationManager : MonoSingleton<ConversationManager>
    {
        public ConversationWindow conversationWindow;

        private int numberOfKill;

        public int NumberOfKill
        {
            get { return numberOfKill; }
            set { numberOfKill = value; }
        }

        private int CurrConversationIndex;
        /// <summary>
        /// Setting the index also saves it, except for negative values such as the -1 used when
        /// nothing is saved; those are kept only in memory.
        /// </summary>
        public int currConversationIndex
        {
            get { return CurrConversationIndex; }
            set
            {
                CurrConversationIndex = value;
                if (CurrConversationIndex >= 0)
                    PlayerPrefs.SetInt("conversationIndex", CurrConversationIndex);
            }
        }

        public int tempConversationIndex = 0;
        int chapter, maze;
        int currChapter, currMaze;
        MazeAttribute mazeAttribute;
        Cloud.ConversationStruct conversationStruct;

        protected override void OnAwake()
        {
            base.OnAwake();

            if (Cloud.OpenDatabase.ConversationData.Count == 0)
                Cloud.OpenDatabase.OpenConversationDatabase();

            // With no saved index the search starts from row 0, because every Find method begins
            // at currConversationIndex + 1.
            if (PlayerPrefs.HasKey("conversationIndex") == false)
            {
                currConversationIndex = -1;
                Debug.Log("**** here Nokey" + currConversationIndex);
            }

            else
            {
                Debug.Log("**** here key index: " + PlayerPrefs.GetInt("conversationIndex"));
                currConversationIndex = PlayerPrefs.GetInt("conversationIndex");
            }

            UpdateMazeAttribute(currConversationIndex);
        }

        /// <summary>
        /// Loads the player's current chapter and maze, then parses row i's mazeID in the form
        /// "chapter,maze": "2,3" gives chapter 2, maze 3. A negative i leaves every field
        /// unchanged. The Find loops call this for each row, so these shared fields end up holding
        /// the last row examined.
        /// </summary>
        private void UpdateMazeAttribute(int i)
        {
            if (i < 0)
                return;

            mazeAttribute = MainManager.Instance.MazeAttribute;
            currChapter = System.Convert.ToInt32(mazeAttribute.chapterID);
            currMaze = System.Convert.ToInt32(mazeAttribute.mazeID);
            conversationStruct = Cloud.OpenDatabase.ConversationData[i];
            chapter = System.Convert.ToInt32(conversationStruct.mazeID.Split(',')[0]);
            maze = System.Convert.ToInt32(conversationStruct.mazeID.Split(',')[1]);
        }

        public void KillMonster()
        {
            if (FindKillMonster())
            {
                // The window is opened before state is set. State 2 goes with a kill-count row, 1
                // with a maze start and 3 with a boss death.
                WindowManager.Instance.OpenWindow(WindowID.ConversationWindow);
                conversationWindow.state = 2;
            }
        }

        public void StartMaze()
        {
            if (FindMaze())
            {
                MainManager.Instance.CloseClick();
                WindowManager.Instance.OpenWindow(WindowID.ConversationWindow);
                conversationWindow.state = 1;
            }
        }

        public void BossDie()
        {
            if (FindBossDie())
            {
                WindowManager.Instance.OpenWindow(WindowID.ConversationWindow);
                conversationWindow.state = 3;
            }
        }

        public bool FindBossDie()
        {
            for (int i = currConversationIndex + 1; i < Cloud.OpenDatabase.ConversationData.Count; i++)
            {
                UpdateMazeAttribute(i);

                if (chapter == currChapter && maze == currMaze && conversationStruct.condition == "3")
                {
                    currConversationIndex = i;
                    return true;
                }
            }
            return false;
        }

        public bool FindKillMonster()
        {
            for (int i = currConversationIndex + 1; i < Cloud.OpenDatabase.ConversationData.Count; i++)
            {
                UpdateMazeAttribute(i);

                // The kill count is matched as text, so a row value of "10" matches only when
                // numberOfKill is exactly 10.
                if (chapter == currChapter && maze == currMaze && conversationStruct.condition == "2" && conversationStruct.value == numberOfKill.ToString())
                {
                    currConversationIndex = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the other searches, only the row directly after the current index can match, so
        /// maze-start rows must follow one another in table order. tempConversationIndex keeps the
        /// index from before the search.
        /// </summary>
        public bool FindMaze()
        {
            tempConversationIndex = currConversationIndex;

            for (int i = currConversationIndex + 1; i < Cloud.OpenDatabase.ConversationData.Count; i++)
            {
                UpdateMazeAttribute(i);

                if (i == currConversationIndex + 1 && chapter == currChapter && maze == currMaze && conversationStruct.condition == "1")
                {
                    currConversationIndex = i;
                    return true;
                }
            }
            return false;
        }
    }
}

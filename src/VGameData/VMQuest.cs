/*
 * Holds quest state as a singleton: a list of QuestInfo entries, one selected quest, and checks
 * against them by quest id. DoneRequestList fills the list, ResetQusetList empties it, and
 * IsPrecessingQuest and IsJoinAbleToQuest read it.
 */
using System;
using System.Collections.Generic;
using HFramework;
namespace VGameData
{
    /// <summary>
    /// One quest entry; filterId holds the codes that IsJoinAbleToQuest switches on, with cases for
    /// 0 and 1.
    /// </summary>
    internal class QuestInfo
    {
        public int aID;
        public List<int> filterId = new List<int>();
        public long spendTime;
        public bool processing;

    }
    internal class VMQuest : Singleton<VMQuest>
    {
        List<QuestInfo> questStore = new List<QuestInfo>();
        QuestInfo selectQuest;
        int investLv;
        DateTime investStartTime;
        DateTime investEndTime;

        public VMQuest()
        {
        }

        public void LoadQuestInfo()
        {


        }

        public void SelectQuest(int aID)
        {

        }

        /// <summary>
        /// Returns false when no quest is selected or the unit is null; otherwise ret keeps its
        /// initial true through the filter loop.
        /// </summary>
        public bool IsJoinAbleToQuest(VPlayerUnit pUnit)
        {
            if (selectQuest == null)
            {
                return false;
            }
            if (pUnit == null)
            {
                return false;
            }
            bool ret = true;

            for (int ii = 0; ii < selectQuest.filterId.Count; ii++)
            {
                switch (selectQuest.filterId[ii])
                {
                    case 0://job
                        {
                            
                        }
                        break;
                    case 1://unitDegree
                        {
                           
                        }
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Linear search that skips null entries and matches on aID only while processing is true;
        /// a null list is replaced by an empty one, giving false.
        /// </summary>
        public bool IsPrecessingQuest(int aID)
        {
            if (questStore == null)
            {
                questStore = new List<QuestInfo>();
            }
            for (int ii = 0; ii < questStore.Count; ii++)
            {
                if (questStore[ii] != null && questStore[ii].aID == aID && questStore[ii].processing == true )
                {
                    return true;
                }
            }
            return false;
        }

        void ResetQusetList()
        {
            questStore.Clear();
        }

        void DoneRequestList()
        {
            // Appends three entries with aID 0, 1 and 2, no filters and processing false. The list
            // is not cleared first, so a second call leaves duplicate ids.
            for (int ii = 0; ii < 3; ii++)
            {
                QuestInfo add = new QuestInfo();
                add.aID = ii;
                add.filterId = new List<int>();
                add.processing = false;
                add.spendTime = 0;
                this.questStore.Add(add);
            }
        }

        public void DoInvest(int investType)
        {
           
        }

        public bool IsAbleInvest()
        {
            return true;
        }
    }
}

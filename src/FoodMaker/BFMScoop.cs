/*
 * Turns dragging into a scoop-and-pour cycle. During a swipe, touching the scoop area arms a
 * scoop, and a later touch of the pour area completes it. Each step broadcasts an event whose id
 * has the 1-based cycle number appended. After m_maxCount pours the done event fires, and later
 * swipes change nothing here.
 */
using Caviezel.UI;
using UnityEngine;
using Caviezel.Pretend;

namespace Dravatia.FoodMaker
{
    public class BFMScoop : PtdDraggable
    {
        public RectTransform m_myArea;
        public RectTransform m_scoopArea;
        public RectTransform m_pourArea;
        public BaseSenderEv m_scoopEv;
        public BaseSenderEv m_pourEv;
        public BaseSenderEv m_endDragEv;
        public BaseSenderEv m_doneEv;

        public int m_maxCount;

        /// <summary>
        /// This flag keeps its value between drags, so a scoop taken in one drag can be poured in
        /// the next.
        /// </summary>
        private bool m_isScooping;
        private int m_counter;

        public override void OnSwiping(SwipeEventData ev)
        {
            base.OnSwiping(ev);

            if (m_counter < m_maxCount)
            {
                if (!m_isScooping)
                {
                    if (m_myArea.RectAgainstRoot().Intersects(m_scoopArea.RectAgainstRoot()))
                    {
                        m_isScooping = true;
                        var scoopEv = new BaseSenderEv(m_scoopEv);
                        // The suffix is m_counter + 1, so the first cycle appends "1" and the
                        // third appends "3"; the pour event of the same cycle gets the same
                        // number.
                        scoopEv.m_eventId += (m_counter + 1).ToString();
                        BroadcastEvent(scoopEv);
                    }
                }
                else
                {
                    if (m_myArea.RectAgainstRoot().Intersects(m_pourArea.RectAgainstRoot()))
                    {
                        m_isScooping = false;
                        var pourEv = new BaseSenderEv(m_pourEv);
                        pourEv.m_eventId += (m_counter + 1).ToString();
                        BroadcastEvent(pourEv);
                        m_counter++;
                        if (m_counter >= m_maxCount)
                        {
                            BroadcastEvent(m_doneEv);
                        }
                    }
                }
            }
        }

        public override void OnEndSwipe(SwipeEventData ev)
        {
            base.OnEndSwipe(ev);
            // Fires on every drag end, whatever the scoop state.
            BroadcastEvent(m_endDragEv);
        }
    }
}

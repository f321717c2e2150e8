/*
 * Forwards matching scene events to the shared BFMSystem as ad-counter ticks. While the component
 * is active, the first entry in m_incrementEvs that matches an incoming event calls
 * IncrementAdCounter once and reports the event as handled.
 */
using Caviezel.Pretend;

namespace Dravatia.FoodMaker
{
    public class BFMAdCounter : PtdComponentActive
    {
        public BaseReceiverEv[] m_incrementEvs;

        private BFMSystem m_system;

        public override void InitComponent(Caviezel.Core.ISceneStarter sceneStarter, IGameController gameController)
        {
            base.InitComponent(sceneStarter, gameController);
            m_system = sceneStarter.Engine.GetSystem<BFMSystem>();
        }

        public override bool OnReceiveEvent(BaseSenderEv ev, EventScope scope)
        {
            base.OnReceiveEvent(ev, scope);
            if (IsActive)
            {
                // The loop stops at the first match, so one event adds at most one tick.
                for (int i = 0; i < m_incrementEvs.Length; i++)
                {
                    if (m_incrementEvs[i].Matches(ev, scope, false))
                    {
                        m_system.IncrementAdCounter();
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

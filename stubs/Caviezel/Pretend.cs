// Replacement for the Caviezel framework's pretend-play layer: components, their events, the game controller and the saved state.
using System;
using Caviezel.Core;
using Caviezel.UI;
using UnityEngine;

namespace Caviezel.Pretend
{
    public class PtdSystem : BaseSystem
    {
    }

    public class PtdPersister
    {
        public bool IsAllUnlocked { get; set; }
        public float SoundVolume { get; set; } = 1;
    }

    public enum EventScope
    {
        Scene
    }

    [Serializable]
    public class BaseSenderEv
    {
        public string m_senderId;
        public string m_eventId;

        public BaseSenderEv()
        {
        }

        public BaseSenderEv(BaseSenderEv other) : this(other.m_senderId, other.m_eventId)
        {
        }

        public BaseSenderEv(string senderId, string eventId)
        {
            m_senderId = senderId;
            m_eventId = eventId;
        }
    }

    [Serializable]
    public class BaseReceiverEv
    {
        public string m_senderId;
        public string m_eventId;

        public bool Matches(BaseSenderEv ev, EventScope scope, bool log)
        {
            return ev.m_senderId == m_senderId && ev.m_eventId == m_eventId;
        }
    }

    public interface IGameController
    {
        void BroadcastEvent(BaseSenderEv ev, EventScope scope);
    }

    public interface IUpdateableComponent
    {
        void UpdateComponent(float dt);
    }

    public class PtdComponent : MonoBehaviour
    {
        private IGameController m_gameController;

        public virtual void InitComponent(ISceneStarter sceneStarter, IGameController gameController)
        {
            m_gameController = gameController;
        }

        public virtual bool OnReceiveEvent(BaseSenderEv ev, EventScope scope)
        {
            return false;
        }

        protected void BroadcastEvent(BaseSenderEv ev)
        {
            m_gameController.BroadcastEvent(ev, EventScope.Scene);
        }
    }

    public class PtdComponentActive : PtdComponent
    {
        public bool IsActive { get; set; } = true;
    }

    public class PtdDraggable : PtdComponent
    {
        public virtual void OnSwiping(SwipeEventData ev)
        {
            ((RectTransform)transform).anchoredPosition += ev.delta;
        }

        public virtual void OnEndSwipe(SwipeEventData ev)
        {
        }
    }

    public class PtdGameController : ISceneController, IGameController
    {
        private readonly PtdComponent[] m_components;

        public PtdGameController(params PtdComponent[] components)
        {
            m_components = components;
        }

        public void InitSceneController(ISceneStarter sceneStarter)
        {
            foreach (var component in m_components)
            {
                component.InitComponent(sceneStarter, this);
            }
        }

        public void StartSceneController(ISceneStarter sceneStarter)
        {
        }

        public void UpdateSceneController(float dt)
        {
            foreach (var component in m_components)
            {
                (component as IUpdateableComponent)?.UpdateComponent(dt);
            }
        }

        public void BroadcastEvent(BaseSenderEv ev, EventScope scope)
        {
            foreach (var component in m_components)
            {
                component.OnReceiveEvent(ev, scope);
            }
        }
    }
}

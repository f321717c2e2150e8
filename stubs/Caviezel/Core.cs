// Replacement for the Caviezel framework's core: the engine that holds and starts the systems, and the scene starter.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Caviezel.Core
{
    public interface ISceneStarter
    {
        CavEngine Engine { get; }
    }

    public interface ISceneController
    {
        void InitSceneController(ISceneStarter sceneStarter);
        void StartSceneController(ISceneStarter sceneStarter);
        void UpdateSceneController(float dt);
    }

    public class BaseSystem : MonoBehaviour
    {
        public virtual void StartSystem(CavEngine gameEngine)
        {
        }

        public virtual void OnChangeScene(int index)
        {
        }

        public virtual bool CanOpenScene(string id)
        {
            return true;
        }
    }

    public class CavEngine
    {
        private readonly List<BaseSystem> m_systems;

        public CavEngine(params BaseSystem[] systems)
        {
            m_systems = new List<BaseSystem>(systems);
        }

        public T GetSystem<T>() where T : BaseSystem
        {
            return m_systems.OfType<T>().FirstOrDefault();
        }

        public void StartEngine()
        {
            SceneManager.s_sceneLoaded = ChangeScene;
            foreach (var system in m_systems)
            {
                system.StartSystem(this);
            }
        }

        private void ChangeScene(int index)
        {
            foreach (var system in m_systems)
            {
                system.OnChangeScene(index);
            }
        }
    }

    public class SceneStarter : ISceneStarter
    {
        private readonly ISceneController m_controller;

        public SceneStarter(CavEngine engine, ISceneController controller)
        {
            Engine = engine;
            m_controller = controller;
        }

        public CavEngine Engine { get; }

        public void StartScene()
        {
            m_controller.InitSceneController(this);
            m_controller.StartSceneController(this);
        }

        public void UpdateScene(float dt)
        {
            m_controller.UpdateSceneController(dt);
        }
    }
}

/*
 * Drives the main menu scene. On start it fetches BFMSystem from the engine, shows the store
 * buttons only when that system says ads should show, and keeps the sound-off marker in step with
 * the system's sound flag. Its public methods are button handlers that load the play scene, open
 * the more-games link, or pass sound, restore and remove-ads requests on to BFMSystem.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using Caviezel.Core;


namespace Dravatia.FoodMaker {
	public class BFMMenu : MonoBehaviour, ISceneController
	{
		//More Games button
		public string MoreAndroid1 = "https://play.google.com/store/apps/details?id=com.example.moregames&hl=en";
		public string MoreIOS1 = "https://itunes.apple.com/us/app/more-games/id000000000?mt=8";

        public GameObject m_soundOffBtn;
        public GameObject[] m_storeBtns;
        public string m_defaultPlayScene;

        private BFMSystem m_system;

        public void InitSceneController(ISceneStarter sceneStarter)
        {
        }

        /// <summary>
        /// m_system is set here and not in InitSceneController, so every button handler depends on
        /// this having run first.
        /// </summary>
        public void StartSceneController(ISceneStarter sceneStarter)
        {
            m_system = sceneStarter.Engine.GetSystem<BFMSystem>();
            var shouldShowAds = m_system.ShouldShowAds();
            for(int i = 0; i < m_storeBtns.Length; i++)
            {
                m_storeBtns[i].SetActive(shouldShowAds);
            }
            RenderSoundBtn();
        }

        public void UpdateSceneController(float dt)
        {
        }

        public void ToGame()
        {
            SceneManager.LoadScene(m_defaultPlayScene);
        }

        public void OnMoreGames1()
        {
            Application.OpenURL(MoreAndroid1);
        }

        public void ToggleSound()
        {
            m_system.IsSoundOn = !m_system.IsSoundOn;
            RenderSoundBtn();
        }

        public void RestorePurchase()
        {
            m_system.RestorePurchase();
        }

        public void RemoveAds()
        {
            m_system.RemoveAds();
        }

        private void RenderSoundBtn()
        {
            m_soundOffBtn.SetActive(!m_system.IsSoundOn);
        }
    }
}

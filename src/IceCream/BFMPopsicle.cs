/*
 * Builds a layered popsicle fill from colored bars. Flavor events pick a color number, pressing
 * the panel starts growing a bar of that color, and each update while pressed stretches the newest
 * bar upward. Changing color between presses stacks a new bar on top of the previous one, while
 * keeping the same color continues growing the last bar. The top of the fill is tracked in
 * m_lastFillPosition: past the lock height the panel can no longer be released, and at the target
 * height a done event fires and growth stops.
 */
using Caviezel;
using Caviezel.Pretend;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dravatia.IceCream
{
    public class BFMPopsicle : PtdComponentActive, IUpdateableComponent
    {
        public Sprite m_pixelSprite;

        /// <summary>
        /// Bars in creation order. m_lastIndex tracks the last one, since both start empty at -1
        /// and grow together in CreateNewColorFill.
        /// </summary>
        private List<Image> m_colorFillImages;
        /// <summary>
        /// Starts at -1, so the first press creates a bar whether the color is the default 0 or a
        /// positive flavor number.
        /// </summary>
        private int m_lastColor = -1;
        private int m_lastIndex = -1;
        /// <summary>
        /// Top edge of the fill; the next bar is placed here.
        /// </summary>
        private float m_lastFillPosition;
        private int m_selectedColor;
        private int m_panelPressed = 0;
        private bool m_isLock;

        /// <summary>
        /// The fill starts at -282 and grows 70 units per second of held press, so it reaches the
        /// lock height of 210 after about 7.0 s and the target of 250 after about 7.6 s.
        /// </summary>
        private const float m_firstFillImagePosition = -282;
        private const float m_fillWidth = 564;
        private const float m_fillIncrement = 70;
        private const float m_mixOffset = 0;
        private const float m_fillYTarget = 250;
        private const float m_fillYLock = 210;


        public override void InitComponent(Caviezel.Core.ISceneStarter sceneStarter, IGameController gameController)
        {
            base.InitComponent(sceneStarter, gameController);
            m_colorFillImages = new List<Image>();
            m_lastFillPosition = m_firstFillImagePosition;
        }

        public override bool OnReceiveEvent(BaseSenderEv ev, EventScope scope)
        {
            base.OnReceiveEvent(ev, scope);
            if (IsActive)
            {
                //ev_panel
                if (ev.m_senderId == "icepanel")
                {
                    if(ev.m_eventId == "ev_panel_press")
                    {
                        PanelPressed();
                    }
                    else if(ev.m_eventId == "ev_panel_release")
                    {
                        PanelUnpressed();
                    }
                }
                else if(ev.m_senderId.Contains("flavor") && ev.m_eventId.Contains("flavor") && ev.m_senderId != "buttonflavor")
                {
                    // Skips the six-character "flavor" prefix, so "flavor12" gives 12. If the rest
                    // isn't numeric, TryParse sets m_selectedColor to 0, which SetColor maps to
                    // the default.
                    int.TryParse(ev.m_eventId.Substring(6, ev.m_eventId.Length - 6), out m_selectedColor);
                }
                // Any event is reported as handled while the component is active, matched or not.
                return true;
            }
            return false;
        }

        public void UpdateComponent(float dt)
        {
            if(m_panelPressed == 1)
            {
                // Only the newest bar grows; earlier bars keep the height they had when the color
                // changed.
                var image = m_colorFillImages[m_lastIndex];
                // The growth is scaled by dt, so it does not depend on frame rate: at dt 0.02 the
                // bar grows 1.4 units.
                var increment = m_fillIncrement * dt;
                var newHeight = image.rectTransform.Height() + increment;
                image.rectTransform.SetSize(new Vector2(image.rectTransform.Width(), newHeight));
                // The bar's pivot is at its bottom, so y plus height is its top edge.
                m_lastFillPosition = image.rectTransform.Y() + image.rectTransform.Height();
                image.rectTransform.AddPosX(0.000001f);

                // Lock is checked before done. Between 210 and 250 the lock event is broadcast on
                // each update. Once 250 is reached, both events fire in the same update and growth
                // stops.
                CheckLock();
                CheckDone();
            }
        }

        private void PanelPressed()
        {
            m_panelPressed = 1;
            // With the same color there is no new bar, and the last one keeps growing from its
            // current height.
            if (m_selectedColor != m_lastColor)
            {
                m_lastColor = m_selectedColor;
                CreateNewColorFill();
            }
        }

        private void PanelUnpressed()
        {
            // Once locked, the press can't be released, so the fill keeps growing until CheckDone
            // clears m_panelPressed.
            if (m_isLock)
            {
                return;
            }
            m_panelPressed = 0;
        }

        private void CreateNewColorFill()
        {
            m_lastIndex++;
            var fill = new GameObject("fill");
            var image = fill.AddComponent<Image>();
            image.sprite = m_pixelSprite;
            image.rectTransform.SetParent(gameObject.transform);
            // The bottom-center pivot anchors the bar's base at m_lastFillPosition, so height
            // changes extend it upward only.
            image.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
            image.rectTransform.SetPos(new Vector2(0, m_lastFillPosition));
            image.rectTransform.SetSize(new Vector2(m_fillWidth, 0.0001f));
            image.rectTransform.SetScale(new Vector3(1f, 1f, 1f));

            SetColor(image);
            m_colorFillImages.Add(image);
        }

        private void SetColor(Image image)
        {
            // Maps the flavor number to a fixed tint, all with the same alpha of 220. Numbers
            // outside the listed cases, including 0, use the default.
            switch(m_selectedColor)
            {
                case 1:
                    image.color = new Color32(133, 67, 48, 220);
                    break;

                case 2:
                    image.color = new Color32(242, 169, 201, 220);
                    break;

                case 3:
                    image.color = new Color32(29, 40, 159, 220);
                    break;

                case 4:
                    image.color = new Color32(85, 171, 237, 220);
                    break;

                case 5:
                    image.color = new Color32(250, 114, 151, 220);
                    break;

                case 6:
                    image.color = new Color32(68, 35, 25, 220);
                    break;

                case 7:
                    image.color = new Color32(197, 119, 2, 220);
                    break;

                case 8:
                    image.color = new Color32(220, 206, 124, 220);
                    break;

                case 9:
                    image.color = new Color32(200, 124, 33, 220);
                    break;

                case 10:
                    image.color = new Color32(221, 255, 100, 220);
                    break;

                case 11:
                    image.color = new Color32(137, 196, 136, 220);
                    break;

                case 12:
                    image.color = new Color32(255, 196, 60, 220);
                    break;

                case 13:
                    image.color = new Color32(255, 209, 136, 220);
                    break;

                case 14:
                    image.color = new Color32(0, 0, 0, 220);
                    break;

                case 15:
                    image.color = new Color32(170, 20, 112, 220);
                    break;

                case 16:
                    image.color = new Color32(172, 242, 150, 220);
                    break;

                case 17:
                    image.color = new Color32(255, 227, 122, 220);
                    break;

                case 18:
                    image.color = new Color32(211, 211, 211, 220);
                    break;

                case 19:
                    image.color = new Color32(179, 95, 250, 220);
                    break;

                case 20:
                    image.color = new Color32(255, 255, 0, 220);
                    break;

                case 21:
                    image.color = new Color32(248, 240, 202, 220);
                    break;

                default:
                    image.color = new Color32(255, 255, 255, 220);
                    break;
            }
        }

        private void CheckLock()
        {
            if(m_lastFillPosition >= m_fillYLock)
            {
                BroadcastEvent(new BaseSenderEv("selectedshape", "ev_fill_lock"));
                m_isLock = true;
            }
        }

        private void CheckDone()
        {
            if (m_lastFillPosition >= m_fillYTarget)
            {
                BroadcastEvent(new BaseSenderEv("selectedshape", "ev_fill_done"));
                m_panelPressed = 0;
            }
        }
    }
}

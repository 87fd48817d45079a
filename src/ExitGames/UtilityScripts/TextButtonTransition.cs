/*
 * Gives a Text element a hover effect: its colour switches to HoverColor when the pointer enters
 * and back to NormalColor when it leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ExitGames.UtilityScripts
{
    [RequireComponent(typeof(Text))]
    public class TextButtonTransition : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Text _text;
        public Color NormalColor = Color.white;
        public Color HoverColor = Color.black;

        public void Awake()
        {
            // Cached once here; RequireComponent guarantees a Text exists on this object.
            this._text = GetComponent<Text>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this._text.color = HoverColor;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this._text.color = NormalColor;
        }
    }
}

using System;
using System.Collections.Generic;
using BRARIVEL.FaceGuess.Systems;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class RewardView : MonoBehaviour
    {
        public List<Action> onHideActions = new List<Action>();

        [SerializeField]
        private HeroPreview _heroPreview;
        [SerializeField]
        private Text _diamondsLabel;
        [SerializeField]
        private RectTransform _reward;

        private const float PopTime = 0.3f;

        // No Awake: GameController.Awake may open the popup before this object has woken.
        // The bool flags are kept for the callers' signatures and have no effect.
        public void ShowUnlockedHero(Hero hero, Vector2 position, float scale, bool flag)
        {
            gameObject.SetActive(true);
            _diamondsLabel.gameObject.SetActive(false);
            _heroPreview.gameObject.SetActive(true);
            _heroPreview.Apply(hero);
            Pop(position, scale);
        }

        public void ShowDiamonds(int amount, Vector2 position, float scale, bool flagA, bool flagB)
        {
            gameObject.SetActive(true);
            _heroPreview.gameObject.SetActive(false);
            _diamondsLabel.gameObject.SetActive(true);
            _diamondsLabel.text = "+" + amount;
            Pop(position, scale);
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            // Copied first: an action may add new ones for the next hide.
            var actions = new List<Action>(onHideActions);
            onHideActions.Clear();
            foreach (var action in actions)
            {
                action();
            }
        }

        private void Pop(Vector2 position, float scale)
        {
            _reward.DOKill(false);
            _reward.anchoredPosition = position;
            _reward.localScale = Vector3.zero;
            _reward.DOScale(scale, PopTime);
        }
    }
}

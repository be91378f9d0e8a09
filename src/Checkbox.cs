/*
 * Draws a two-state toggle: the checked flag picks the image's sprite and which of two optional
 * text objects is active. A pointer click flips the flag and raises a bool event for listeners,
 * while setting IsChecked from code redraws without raising that event.
 */
using System;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PELNEZA
{
    public class Checkbox : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _targetImage;
        [SerializeField] private Sprite _checkSprite;
        [SerializeField] private Sprite _uncheckedSprite;
        [SerializeField] private GameObject _checkedTextObject;
        [SerializeField] private GameObject _uncheckedTextObject;
        [SerializeField] private CheckboxEvent _checkboxEvent;
        
        /// <summary>
        /// Defaults to false; Awake draws whatever value the flag holds at that point.
        /// </summary>
        private bool _isChecked;

        private void Awake()
        {
            UpdateLook();
        }

        private void UpdateLook()
        {
            _targetImage.sprite = _isChecked ? _checkSprite : _uncheckedSprite;

            if (_checkedTextObject != null)
            {
                _checkedTextObject.SetActive(_isChecked);
            }

            if (_uncheckedTextObject != null)
            {
                _uncheckedTextObject.SetActive(!_isChecked);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            IsChecked = !IsChecked;
            // The setter has already redrawn, so listeners get the new state: clicking an
            // unchecked box sends true.
            _checkboxEvent.Invoke(_isChecked);
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // Assigning the current value returns early, so re-syncing from settings skips
                // redundant redraws.
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;
                UpdateLook();
            }
        }

        [Serializable]
        public class CheckboxEvent : UnityEvent<bool>
        {
        }
    }
}
